using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BrareMex.Syslog.SyslogWin.Properties;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrareMex.Syslog.SyslogWin {
  /// <summary>
  /// RegExFilter is a part of a context menu. It contains the patern when the right menu commands has to be available,
  /// the caption to be shown and the search and replace strings to be applied when the context menu entry is performed.
  /// </summary>
  public class RegExFilter {
    /// <summary>
    /// Each string is kept in step with its compiled Regex by the property setters.
    /// </summary>
    private string match;
    private string search;
    private string replace;
    private Regex rxMatch;
    private Regex rxSearch;
    private Regex rxReplace;

    /// <summary>
    /// Compiles on assignment, so an invalid pattern throws from the setter and a null value throws
    /// ArgumentNullException.
    /// </summary>
    public string Match {
      get { return match; }
      set {
        this.match = value;
        this.rxMatch = new Regex(this.match, RegexOptions.Compiled);
      }
    }
    public string Caption { get; set; }

    public string Search {
      get { return search; }
      set {
        this.search = value;
        this.rxSearch = new Regex(this.search, RegexOptions.Compiled);
      }
    }

    /// <summary>
    /// Replace is compiled like the others, so the replacement text must also be a valid regex
    /// pattern.
    /// </summary>
    public string Replace {
      get { return replace; }
      set {
        this.replace = value;
        this.rxReplace = new Regex(this.replace, RegexOptions.Compiled);
      }
    }

    /// <summary>
    /// Only the first 8192 characters are tested; a 10000-character line is checked against
    /// characters 0 to 8191. Match must have been assigned first.
    /// </summary>
    public bool IsMatch(string line) {
      return this.rxMatch.IsMatch(line.Substring(0, (line.Length > 8192 ? 8192 : line.Length)));
    }
  }

  /// <summary>
  /// This is the container of the context menu filters.
  /// </summary>
  public class RegExFilterList {
    public String FilePath { get; set; }
    public List<RegExFilter> FilterList { get; set; }

    public RegExFilterList() {
      this.FilterList = new List<RegExFilter>();
    }

    /// <summary>
    /// Unlike RecentSearches, this falls back to the built-in list when no file is found.
    /// </summary>
    public void load() {
      this.FilterList.Clear();
      if ((this.FilePath = this.getFilePath()) != null) {
        this.loadFromFile(FilePath);
      } else {
        this.loadDefaultList();
      }
    }

    /// <summary>
    /// Saving first means the user data file normally exists before it is opened. The list is
    /// reloaded from that path as soon as Program.StartFile returns.
    /// </summary>
    public void editExternally() {
      this.save();
      String filename = "contextmenu.json";
      try {
        String path = Path.Combine(Program.GetUserDataPath(false), filename);
        Program.StartFile(path);
        // loadFromFile has already replaced the list with the resource or the defaults when it
        // returns false.
        if (!this.loadFromFile(path)) MessageBox.Show("Can't create context menu from file " + path);
      } catch (Exception ex) {
        MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Same fallback as RecentSearches.save: user data path first, then application data path, and
    /// the first error is shown only if both fail.
    /// </summary>
    public void save() {
      Trace.Write(Program.SerializeJSon(this.FilterList));

      String filename = "contextmenu.json";
      try {
        using (StreamWriter writer = File.CreateText(Path.Combine(Program.GetUserDataPath(true), filename))) {
          writer.Write(Program.SerializeJSon(this.FilterList));
          writer.Close();
        }
      } catch (Exception ex) {
        try {
          using (StreamWriter writer = File.CreateText(Path.Combine(Program.GetApplicationDataPath(true), filename))) {
            writer.Write(Program.SerializeJSon(this.FilterList));
            writer.Close();
          }
        } catch {
          MessageBox.Show(ex.Message);
        }
      }
    }

    /// <summary>
    /// Appends to FilterList and never clears it.
    /// </summary>
    private void loadDefaultList() {
      RegExFilter regExFilter;
      //
      // We generate some default entries
      //

      // Entry to filter all SIP Commands
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call SIP Commands";
      regExFilter.Match = "sip_isdn:";
      // Group 1 captures the "sip_isdn:" token up to the next space, and Replace reuses it as $1.
      // With Regex.Replace, a line holding "sip_isdn:7f " gives "sip_isdn:7f .*SIPCMD".
      regExFilter.Search = @".*(sip_isdn:[^ ]*).*";
      regExFilter.Replace = @"$1 .*SIPCMD";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Messages
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call SIP Messages";
      regExFilter.Match = "sip_isdn:";
      regExFilter.Search = @".*(sip_isdn:[^ ]*).*";
      regExFilter.Replace = @"$1 .*SIPMSG";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Commands
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call DirectSIP Commands";
      regExFilter.Match = "fsip.*SIPCMD";
      regExFilter.Search = @".* fsip.* INFO...(.*).SIPCMD.*";
      regExFilter.Replace = @" $1 .*SIPCMD";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Commands from Messages
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call DirectSIP Commands from Message";
      regExFilter.Match = "fsip.*SIPMSG";
      regExFilter.Search = @".*fsip.*DEBUG..(.*).SIPMSG.*";
      regExFilter.Replace = @" $1 .*SIPCMD";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Messages
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call DirectSIP Messages";
      regExFilter.Match = "fsip.*SIPMSG";
      regExFilter.Search = @".*fsip.*DEBUG...(.*).SIPMSG.*";
      regExFilter.Replace = @"$1 .*SIPMSG";
      this.FilterList.Add(regExFilter);

      // Entry to filter all fax Messages
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter DirectSIP Fax";
      regExFilter.Match = @"fipMedia.*(FAX|T38)";
      regExFilter.Search = @".*fipMedia.(.*).(FAX|T38).*";
      regExFilter.Replace = @"fipMedia.$1.(FAX|T38)";
      this.FilterList.Add(regExFilter);

      // Entry to filter all fax T30 Messages
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter DirectSIP Fax T.30";
      regExFilter.Match = @"fipMedia.*(FAX|T38)";
      regExFilter.Search = @".*fipMedia.(.*).(FAX|T38).*";
      regExFilter.Replace = @"fipMedia.$1.(FAX|T38).*[TR]x ";
      this.FilterList.Add(regExFilter);

      // Entry to filter all fax T30 commands
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter DirectSIP Fax T.30 Commands";
      regExFilter.Match = @"fipMedia.*(FAX|T38)";
      regExFilter.Search = @".*fipMedia.(.*).(FAX|T38).*";
      regExFilter.Replace = @"fipMedia.$1.(FAX|T38).*- [TR]x ";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Commands + B-Channel
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call SIP Commands + B-Channel";
      regExFilter.Match = "sip_isdn:";
      regExFilter.Search = @".*(sip_isdn:[^ ]*).*";
      regExFilter.Replace = @"$1 .*(SIPCMD|BCHANNEL)";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Commands + B-Channel + State Machine
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call SIP Commands + B-Channel + State Machine";
      regExFilter.Match = "sip_isdn:";
      regExFilter.Search = @".*(sip_isdn:[^ ]*).*";
      regExFilter.Replace = @"$1 .*(SIPCMD|BCHANNEL|<<<|>>>)";
      this.FilterList.Add(regExFilter);

      // Entry to filter all SIP Commands + State Machine
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call SIP Commands + State Machine";
      regExFilter.Match = "sip_isdn:";
      regExFilter.Search = @".*(sip_isdn:[^ ]*).*";
      regExFilter.Replace = @"$1 .*(SIPCMD|<<<|>>>)";
      this.FilterList.Add(regExFilter);

      // Entry to filter all ISDN Commands
      regExFilter = new RegExFilter();
      regExFilter.Caption = "Filter Call ISDN Commands";
      regExFilter.Match = @"L3D.*<.*>";
      // Three groups: the ISDN/isdn tag, the number in brackets, and the text between angle
      // brackets. Replace writes the brackets as \[ \] so the result still matches them literally.
      regExFilter.Search = @".* (ISDN|isdn)\[(\d+)\].*L3D.*<(.*)>.*";
      regExFilter.Replace = @"$1\[$2\].*L3D.*<$3>";
      this.FilterList.Add(regExFilter);

    }

    /// <summary>
    /// Returns null only when none of the four locations holds the file.
    /// </summary>
    private String getFilePath() {
      String filename = "contextmenu.json";

      // 1.) Check if there is a context menu json in the user data directory
      String path = Path.Combine(Program.GetUserDataPath(false), filename);
      if (!this.FindFile(path)) {
        // 2.) Check if there is a context menu json in Applicationdata directory
        path = Path.Combine(Program.GetApplicationDataPath(false), filename);
        if (!this.FindFile(path)) {
          // 3.) Check if there is a context menu json in the Applicationpath directory
          path = Path.Combine(Program.GetApplicationPath(), filename);
          if (!this.FindFile(path)) {
            // 4.) Last try to check if there is a context menu json in the working directory
            path = filename;
            if (!this.FindFile(path)) return null;
          }
        }
      }
      return path;
    }

    /// <summary>
    /// Returns true only when the file itself was read and parsed. On failure the embedded resource
    /// is tried, then the built-in defaults.
    /// </summary>
    private bool loadFromFile(string filePath) {
      bool result = true;
      try {
        using (var reader = new StreamReader(filePath))
          this.FilterList = Program.DeserializeJSon<List<RegExFilter>>(reader.ReadToEnd());
      } catch {
        result = false;
        try {
          this.FilterList = Program.DeserializeJSon<List<RegExFilter>>(Resources.contextmenu_json);
        } catch {
          this.loadDefaultList();
        }
      }
      return result;
    }

    /// <summary>
    /// The result only reports whether the file exists. A relative path is checked against the
    /// working directory.
    /// </summary>
    protected bool FindFile(string path) {
      var fi = new FileInfo(path);

      if (!fi.Exists) return false;

      if (!Path.IsPathRooted(path)) {
        path = Path.Combine(fi.FullName, path);
      }
      return true;
    }
  }
}
