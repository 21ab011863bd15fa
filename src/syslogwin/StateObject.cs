/*
 * Holds two plain data classes. StateObject keeps a 4096-byte receive buffer together with a
 * socket, two endpoint fields and a string field named rest, and has no behaviour of its own.
 * regexColorizeEntry turns one search string into a colour rule. Its constructor reads a leading +
 * or - to choose plain substring search, a regular expression or an inverted one, builds brushes
 * from the two colours, and marks the entry ignored when the string is empty or does not compile.
 * isMatching then tests a line against whichever search the constructor chose.
 */
using System;
using System.Net;
using System.Net.Sockets;


namespace syslogwin {
    /// <summary>
    /// All fields are public, and the buffer is allocated once for each instance.
    /// </summary>
    public class StateObject {
        // Buffer size for receive operation.
        public const int BUFFER_SIZE = 4096;

        // Receive buffer.
        public byte[] buffer = new byte[BUFFER_SIZE];

        public string rest;
        public Socket socket;
        public IPEndPoint ipEndPoint;
        public EndPoint ep;
    }


    // colorize descriptor
    public class regexColorizeEntry {
        public System.Drawing.Color foregroundColor;
        public System.Drawing.Color backgroundColor;
        public string searchString;
        public System.Text.RegularExpressions.Regex regex;
        public bool useStringSearch;
        public bool invert;
        public bool ignore;
        /// <summary>
        /// Built once from the constructor's colours. Assigning new colours to the fields later
        /// does not change these brushes.
        /// </summary>
        public System.Drawing.SolidBrush foregroundBrush;
        public System.Drawing.SolidBrush backgroundBrush;
        /// <summary>
        /// Read at construction to pick the regex options, and by isMatching for the substring
        /// test.
        /// </summary>
        public bool caseSensitive = true;
        /// <summary>
        /// Stays 3 unless the search string has the +NN+ form, which sets it to NN.
        /// </summary>
        public int offset = 3;

        /// <summary>
        /// The branches are tried in order. A string of only + and digits, such as "+42", is
        /// searched as literal text, while "+05+ERR" becomes the expression ERR with offset 5. Any
        /// other leading + makes the rest a regex, a leading - makes the rest a regex with invert
        /// set, forceRegEx makes the whole string one, and anything else is a plain substring.
        /// </summary>
        public regexColorizeEntry(System.Drawing.Color foregroundColor, System.Drawing.Color backgroundColor, string searchString, bool cs = true, bool forceRegEx = false) {
            this.foregroundColor = foregroundColor;
            this.backgroundColor = backgroundColor;
            this.searchString = searchString;
            this.caseSensitive = cs;
            this.foregroundBrush = new System.Drawing.SolidBrush(foregroundColor);
            this.backgroundBrush = new System.Drawing.SolidBrush(backgroundColor);

            System.Text.RegularExpressions.Regex decimalPattern = new System.Text.RegularExpressions.Regex(@"^\+[0-9]+$", System.Text.RegularExpressions.RegexOptions.Compiled);

            // Without this branch an empty search would reach the substring case, where IndexOf
            // finds it at position 0 in every line.
            if (searchString.Length == 0) {
                ignore = true;
            }
            else if (decimalPattern.IsMatch(searchString)) {
                invert = false;
                useStringSearch = true;
            }
            else if ((searchString.Length > 3) && (searchString[0] == '+') && Char.IsDigit(searchString[1]) && Char.IsDigit(searchString[2]) && (searchString[3] == '+')) {
                useStringSearch = false;
                invert = false;
                try {
                    if (caseSensitive) regex = new System.Text.RegularExpressions.Regex(searchString.Substring(4), System.Text.RegularExpressions.RegexOptions.Compiled);
                    else regex = new System.Text.RegularExpressions.Regex(searchString.Substring(4), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    String decstr = searchString.Substring(1, 2);
                    // Runs after the regex is built, so a number that cannot be converted still
                    // marks the entry ignored even when the expression is valid.
                    this.offset = Convert.ToInt32(decstr);
                }
                catch {
                    // A pattern that does not compile disables the entry instead of throwing out
                    // of the constructor.
                    ignore = true;
                }
            }
            else if ((searchString.Length > 1) && (searchString[0] == '+')) {
                useStringSearch = false;
                invert = false;
                try {
                    if (caseSensitive) regex = new System.Text.RegularExpressions.Regex(searchString.Substring(1), System.Text.RegularExpressions.RegexOptions.Compiled);
                    else regex = new System.Text.RegularExpressions.Regex(searchString.Substring(1), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch {
                    ignore = true;
                }
            }
            else if ((searchString.Length > 1) && (searchString[0] == '-')) {
                useStringSearch = false;
                // isMatching returns the raw regex result and never reads invert.
                invert = true;
                try {
                    if (caseSensitive) regex = new System.Text.RegularExpressions.Regex(searchString.Substring(1), System.Text.RegularExpressions.RegexOptions.Compiled);
                    else regex = new System.Text.RegularExpressions.Regex(searchString.Substring(1), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch {
                    ignore = true;
                }
            }
            else if (forceRegEx) {
                useStringSearch = false;
                invert = false;
                try {
                    if (caseSensitive) regex = new System.Text.RegularExpressions.Regex(searchString, System.Text.RegularExpressions.RegexOptions.Compiled);
                    else regex = new System.Text.RegularExpressions.Regex(searchString, System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch {
                    ignore = true;
                }
            }
            else {
                invert = false;
                useStringSearch = true;
            }
        }

        /// <summary>
        /// Returns false for an ignored entry. Otherwise it runs the regex, or a substring test
        /// that ignores case under the current culture when caseSensitive is false.
        /// </summary>
        public bool isMatching(string value) {
            bool matching = false;

            if (!ignore) {
                if (useStringSearch) {
                    if (caseSensitive) {
                        if (value.IndexOf(searchString) >= 0) matching = true;
                    }
                    else {
                        if (value.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            matching = true;
                    }
                }
                else {
                    if (regex != null) matching = regex.IsMatch(value);
                    else System.Diagnostics.Trace.WriteLine("Regular Expression missing!");

                }
            }
            return matching;
        }
    }
}
