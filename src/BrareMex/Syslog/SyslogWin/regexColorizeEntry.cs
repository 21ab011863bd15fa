/*
 * Turns one search string into a colouring rule and tests lines against it. The constructor reads
 * the prefix to choose the mode: an empty string marks the entry ignored, "+" followed only by
 * digits is a plain text search, "+NN+pattern" is a regular expression with a two-digit offset,
 * "+pattern" a regular expression and "-pattern" an inverted one. Anything else is a regular
 * expression only when forceRegEx is set, and plain text otherwise. A pattern that fails to
 * compile marks the entry ignored. isMatching applies the chosen mode and returns the raw match
 * without consulting invert.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace BrareMex.Syslog.SyslogWin {
  public class regexColorizeEntry {
    public Color foregroundColor;
    public Color backgroundColor;
    public String searchString;
    public Regex regex;
    public bool useStringSearch;
    public bool invert;
    public bool ignore;
    public bool caseSensitive = true;
    public SolidBrush foregroundBrush;
    public SolidBrush backgroundBrush;
    /// <summary>
    /// Stays 3 unless the "+NN+" form supplies another value.
    /// </summary>
    public int offset = 3;

    public regexColorizeEntry(Color foregroundColor, Color backgroundColor, String searchString, bool cs = true, bool forceRegEx = false) {
      this.foregroundColor = foregroundColor;
      this.backgroundColor = backgroundColor;
      this.searchString = searchString;
      this.caseSensitive = cs;
      this.foregroundBrush = new SolidBrush(foregroundColor);
      this.backgroundBrush = new SolidBrush(backgroundColor);

      var regexOffsetTest = new Regex(@"^\+[0-9]+$", RegexOptions.Compiled);

      if (searchString.Length == 0) {
        this.ignore = true;
        return;
      }

      // Checked before the "+NN+" form so that text such as "+42" is searched literally, plus sign
      // included, instead of as the pattern "42".
      if (regexOffsetTest.IsMatch(searchString.Substring(0, (searchString.Length > 8192 ? 8192 : searchString.Length)))) {
        this.invert = false;
        this.useStringSearch = true;
        return;
      }

      // Example: "+12+ERROR" compiles "ERROR" and sets offset to 12; "+05+" compiles an empty
      // pattern, which matches every line.
      if (searchString.Length > 3 && searchString[0] == '+' && Char.IsDigit(searchString[1]) && Char.IsDigit(searchString[2]) && searchString[3] == '+') {
        this.useStringSearch = false;
        this.invert = false;
        try {
          if (this.caseSensitive) {
            this.regex = new Regex(searchString.Substring(4, (searchString.Length > 8192 ? 8192 : searchString.Length - 4)), RegexOptions.Compiled);
          } else {
            this.regex = new Regex(searchString.Substring(4, (searchString.Length > 8192 ? 8192 : searchString.Length - 4)), RegexOptions.IgnoreCase | RegexOptions.Compiled);
          }
          string offs = searchString.Substring(1, 2);

          // Parsed after the regex, so if the pattern fails to compile, the catch marks the entry
          // ignored and offset stays 3.
          this.offset = System.Convert.ToInt32(offs);
        } catch {
          this.ignore = true;
        }
        return;
      }

      // A lone "+" or "-" has length 1 and skips these branches, falling through to the forceRegEx
      // or plain-text cases.
      if (searchString.Length > 1 && searchString[0] == '+') {
        this.useStringSearch = false;
        this.invert = false;
        try {
          if (caseSensitive) {
            this.regex = new Regex(searchString.Substring(1, (searchString.Length > 8192 ? 8192 : searchString.Length - 1)), RegexOptions.Compiled);
          } else {
            this.regex = new Regex(searchString.Substring(1, (searchString.Length > 8192 ? 8192 : searchString.Length - 1)), RegexOptions.IgnoreCase | RegexOptions.Compiled);
          }
        } catch {
          this.ignore = true;
        }
        return;
      }

      if (searchString.Length > 1 && searchString[0] == '-') {
        this.useStringSearch = false;
        this.invert = true;
        try {
          if (caseSensitive) {
            this.regex = new Regex(searchString.Substring(1, (searchString.Length > 8192 ? 8192 : searchString.Length - 1)), RegexOptions.Compiled);
          } else {
            this.regex = new Regex(searchString.Substring(1, (searchString.Length > 8192 ? 8192 : searchString.Length - 1)), RegexOptions.IgnoreCase | RegexOptions.Compiled);
          }
        } catch {
          this.ignore = true;
        }
        return;
      }

      // With forceRegEx, a lone "+" fails to compile and the entry becomes ignored; without it,
      // the text is searched literally.
      if (forceRegEx) {
        this.useStringSearch = false;
        this.invert = false;
        try {
          if (caseSensitive) {
            this.regex = new Regex(searchString.Substring(0, (searchString.Length > 8192 ? 8192 : searchString.Length)), RegexOptions.Compiled);
          } else {
            this.regex = new Regex(searchString.Substring(0, (searchString.Length > 8192 ? 8192 : searchString.Length)), RegexOptions.IgnoreCase | RegexOptions.Compiled);
          }
        } catch {
          this.ignore = true;
        }
        return;
      }

      this.invert = false;
      this.useStringSearch = true;
    }

    public bool isMatching(String value) {
      bool match = false;

      if (!this.ignore) {
        if (this.useStringSearch) {
          // Plain-text search uses culture-sensitive IndexOf when case-sensitive, and
          // CurrentCultureIgnoreCase otherwise.
          if (this.caseSensitive) {
            if (value.IndexOf(this.searchString) >= 0) {
              match = true;
            }
          } else if (value.IndexOf(this.searchString, StringComparison.CurrentCultureIgnoreCase) >= 0) {
            match = true;
          }
        } else if (this.regex != null) {
          // Only the first 8192 characters of the line are tested, so a match beyond that point is
          // not found.
          match = this.regex.IsMatch(value.Substring(0, (value.Length > 8192 ? 8192 : value.Length)));
        } else {
          Trace.WriteLine("Regular Expression missing!");
        }
      }
      return match;
    }
  }
}
