/*
 * Collects syslog text lines, either from a UDP socket on port 514 or from a file, shows them all
 * in the upper list, and copies the ones that match the current search into the lower list with
 * highlight colours. Datagrams are split into lines on a socket thread and handed to the UI thread
 * through BeginInvoke, where addLines wraps each line and colorize tests it against the current
 * search. applySearch rebuilds the lower list from every line whenever the pattern or an option
 * changes. Selecting a line decodes it into the details box, and the frames of matching lines can
 * be exported to an EyeSDN trace. Options are read from Program.g_Settings on Load and saved when
 * the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace BrareMex.Syslog.SyslogWin {
  /// <summary>
  /// The main window: the upper pane holds all lines, received on UDP port 514 or read from a file,
  /// the lower pane the lines that match the search, the details box the decoded selected line.
  /// </summary>
  public partial class SyslogWin : Form {
    // A frame is a run of at least three space-separated two-digit hex bytes.
    private static readonly Regex frameRegex = new Regex(@"(?<!\S)[0-9A-Fa-f]{2}(?: [0-9A-Fa-f]{2}){2,}(?!\S)");
    /// <summary>
    /// Captures hh, mm, ss and an optional fraction, with no digit allowed just before the hours;
    /// for example "x 12:34:56.78" gives the groups 12, 34, 56 and 78.
    /// </summary>
    private static readonly Regex timeRegex = new Regex(@"(?<!\d)(\d{2}):(\d{2}):(\d{2})(?:\.(\d+))?");
    /// <summary>
    /// Export treats a line as transmitted when it contains the whole word Tx, and as received
    /// otherwise.
    /// </summary>
    private static readonly Regex txRegex = new Regex(@"\bTx\b");

    /// <summary>
    /// Set only once the socket is bound and the first receive has started, so it stays null when
    /// port 514 can't be used.
    /// </summary>
    private StateObject receiveState;
    /// <summary>
    /// Null until Load calls applySearch; colorize, the default-search button and the option
    /// handlers all dereference it.
    /// </summary>
    private regexColorizeEntry search;
    /// <summary>
    /// The line last selected in either list, kept so that the decode options can redisplay it
    /// without a new selection.
    /// </summary>
    private line detailsLine;
    private Color highlightForeColor = Color.Black;
    private Color highlightBackColor = Color.Yellow;
    /// <summary>
    /// Shared by every line that doesn't match; only the brushes of matching lines come from the
    /// search.
    /// </summary>
    private SolidBrush foregroundBrush;
    private SolidBrush backgroundBrush;
    internal RecentSearches recentSearches = new RecentSearches();
    internal RegExFilterList regExFilterList = new RegExFilterList();

    public SyslogWin() {
      InitializeComponent();
      // Built after InitializeComponent because they take the upper list's colours.
      this.foregroundBrush = new SolidBrush(this.listBoxAll.ForeColor);
      this.backgroundBrush = new SolidBrush(this.listBoxAll.BackColor);
    }

    private void SyslogWin_Load(object sender, EventArgs e) {
      Settings settings = Program.g_Settings;
      // The geometry is stored as "x,y,width,height" in the invariant culture; any other number of
      // fields leaves the default start position.
      string[] geometry = settings.WindowGeometry.Split(',');
      if (geometry.Length == 4) {
        int[] bounds = Array.ConvertAll(geometry, value => int.Parse(value, CultureInfo.InvariantCulture));
        this.StartPosition = FormStartPosition.Manual;
        this.Bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
      }
      // The ratio is the height of the upper pane to the height of the lower pane.
      double ratio = settings.SplitterRatio;
      // Turns the stored ratio back into a distance, for example height 421, splitter width 4 and
      // ratio 1.5 give 417 * 1.5 / 2.5 = 250.2, so 250, leaving 167 below.
      this.splitContainer.SplitterDistance = (int)((this.splitContainer.Height - this.splitContainer.SplitterWidth) * ratio / (1 + ratio));
      this.applyFont();

      this.caseSensitiveToolStripMenuItem.Checked = settings.SearchCaseSensitive;
      this.forceRegExToolStripMenuItem.Checked = settings.ForceRegExUsage;
      this.showOnlyMatchingToolStripMenuItem.Checked = settings.ShowOnlyMatchingContextMenuItems;
      this.decodeQ931ToolStripMenuItem.Checked = settings.DecodeQ931;
      this.decodeJsonToolStripMenuItem.Checked = settings.DecodeJson;

      // Filters and recent searches are loaded before the search box is filled, and the favourite
      // entry, if any, wins over the default pattern from settings.
      this.regExFilterList.load();
      this.recentSearches.load();
      this.fillSearchBox();
      SearchEntry entry = this.recentSearches.GetDefaultSearchEntry();
      this.comboBoxSearch.Text = entry != null ? entry.Pattern : settings.comboBoxSearchDefault;
      // applySearch rather than searchFor, so that the startup pattern is not recorded as a new
      // recent search.
      this.applySearch(this.comboBoxSearch.Text);

      // Started last so that the search exists before the first received line is colorized.
      this.startReceiving();
    }

    private void SyslogWin_FormClosed(object sender, FormClosedEventArgs e) {
      // Closing the socket makes the pending receive end with ObjectDisposedException, which the
      // callback catches to stop the loop.
      if (this.receiveState != null) this.receiveState.socket.Close();
      Settings settings = Program.g_Settings;
      // When the window is maximised or minimised, RestoreBounds holds its normal bounds, so the
      // next start opens a normal window.
      Rectangle bounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
      settings.WindowGeometry = String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", bounds.X, bounds.Y, bounds.Width, bounds.Height);
      // Stored as upper-pane height over lower-pane height, which is the inverse of the formula
      // used in Load.
      settings.SplitterRatio = (double)this.splitContainer.SplitterDistance / this.splitContainer.Panel2.Height;
      settings.Save();
    }

    #region receive and open

    private void startReceiving() {
      StateObject state = new StateObject();
      try {
        // Listens on every local IPv4 address; ep is filled in with each sender's address.
        state.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        state.ipEndPoint = new IPEndPoint(IPAddress.Any, 514);
        state.socket.Bind(state.ipEndPoint);
        state.ep = new IPEndPoint(IPAddress.Any, 0);
        state.socket.BeginReceiveFrom(state.buffer, 0, StateObject.BUFFER_SIZE, SocketFlags.None, ref state.ep, this.receiveCallback, state);
        // Assigned only after the first receive is pending, so the close handler closes only a
        // socket that is in use.
        this.receiveState = state;
      } catch (Exception ex) {
        state.socket.Close();
        // After this the window still works with opened files, just without live input.
        MessageBox.Show(this, "Can't receive syslog messages on UDP port 514: " + ex.Message, this.Text);
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread, so it must not touch controls directly.
    /// </summary>
    private void receiveCallback(IAsyncResult ar) {
      StateObject state = (StateObject)ar.AsyncState;
      try {
        int count = state.socket.EndReceiveFrom(ar, ref state.ep);
        // Any text cut off at the end of the previous full buffer is prefixed here. Splitting on
        // both CR and LF turns "a\r\nb" into "a", "" and "b".
        string[] parts = (state.rest + Encoding.UTF8.GetString(state.buffer, 0, count)).Split('\r', '\n');
        int end = parts.Length;
        // Cleared so that text is carried over only after a read that filled the buffer.
        state.rest = null;
        // The last part of a full buffer may be cut; it is completed by the next read.
        if (count == StateObject.BUFFER_SIZE) state.rest = parts[--end];
        List<string> values = new List<string>();
        for (int i = 0; i < end; i++) {
          // Empty parts from CRLF pairs and blank lines are dropped.
          if (parts[i].Length > 0) values.Add(parts[i]);
        }
        // Marshals the lines to the UI thread without waiting, so the socket can be re-armed at
        // once.
        this.BeginInvoke(new Action<IEnumerable<string>>(this.addLines), values);
        // Re-arming after each datagram keeps the receive loop going until the socket is closed.
        state.socket.BeginReceiveFrom(state.buffer, 0, StateObject.BUFFER_SIZE, SocketFlags.None, ref state.ep, this.receiveCallback, state);
      } catch (ObjectDisposedException) {
        // The window closed the socket.
      }
    }

    /// <summary>
    /// Redrawing of both lists is suspended because colorize may add a copy of each line to the
    /// lower list.
    /// </summary>
    internal void addLines(IEnumerable<string> values) {
      this.listBoxAll.BeginUpdate();
      this.listBoxMatches.BeginUpdate();
      foreach (string value in values) {
        // Items.Count before the Add is the index the line will get; it is kept as the reference
        // that a double click in the lower list jumps to.
        line l = new line(this.listBoxAll.ForeColor, this.foregroundBrush, this.listBoxAll.BackColor, this.backgroundBrush, value, this.listBoxAll.Items.Count, 0);
        this.listBoxAll.Items.Add(l);
        this.colorize(l);
      }
      this.listBoxMatches.EndUpdate();
      this.listBoxAll.EndUpdate();
      // Scrolls the upper list so the newest lines stay in view.
      this.listBoxAll.TopIndex = this.listBoxAll.Items.Count - 1;
    }

    private void openToolStripMenuItem_Click(object sender, EventArgs e) {
      if (this.openFileDialog.ShowDialog(this) == DialogResult.OK) this.openFile(this.openFileDialog.FileName);
    }

    internal void openFile(string path) {
      string[] values;
      try {
        // The whole file is read first; if that fails, a message is shown and both lists are left
        // unchanged.
        values = File.ReadAllLines(path);
      } catch (Exception ex) {
        MessageBox.Show(this, ex.Message, this.Text);
        return;
      }
      // An opened file replaces the lists rather than adding to them, which keeps the references
      // of the lower list valid; received lines are appended after it.
      this.listBoxAll.Items.Clear();
      this.listBoxMatches.Items.Clear();
      this.addLines(values);
      // The opened path moves to the front of the recent list, with no duplicate, and the list is
      // stored joined by '|'.
      List<string> recentFiles = new List<string>(this.recentFiles());
      recentFiles.Remove(path);
      recentFiles.Insert(0, path);
      Program.g_Settings.RecentFiles = String.Join("|", recentFiles);
    }

    private string[] recentFiles() {
      // Empty entries are removed, so an empty setting yields no paths.
      return Program.g_Settings.RecentFiles.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
      ToolStripItemCollection items = this.fileToolStripMenuItem.DropDownItems;
      while (items[items.Count - 1] != this.recentFilesSeparator) items.RemoveAt(items.Count - 1);
      string[] recentFiles = this.recentFiles();
      this.recentFilesSeparator.Visible = recentFiles.Length > 0;
      // Each item's text is the path itself, which the click handler opens.
      foreach (string path in recentFiles) items.Add(path, null, this.recentFileToolStripMenuItem_Click);
    }

    private void recentFileToolStripMenuItem_Click(object sender, EventArgs e) {
      this.openFile(((ToolStripItem)sender).Text);
    }

    #endregion

    #region search

    private void comboBoxSearch_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode != Keys.Enter) return;
      // Keeps the Enter key from reaching the combo box itself.
      e.SuppressKeyPress = true;
      this.searchFor(this.comboBoxSearch.Text);
    }

    private void comboBoxSearch_SelectedIndexChanged(object sender, EventArgs e) {
      // SelectedItem is a SearchEntry only when an entry is picked from the drop-down list, not
      // while text is typed.
      SearchEntry entry = this.comboBoxSearch.SelectedItem as SearchEntry;
      if (entry != null) this.searchFor(entry.Pattern);
    }

    /// <summary>
    /// Applies a pattern given by the user and keeps it in the recent searches.
    /// </summary>
    internal void searchFor(string pattern) {
      this.applySearch(pattern);
      this.recordSearch(pattern);
    }

    private void recordSearch(string pattern) {
      // Empty patterns and ones already recorded are not added, so an existing entry keeps its
      // place in the list.
      if (pattern.Length == 0 || this.recentSearches.GetSearchEntry(pattern) != null) return;
      this.recentSearches.SearchList.Insert(0, new SearchEntry(pattern));
      this.recentSearches.save();
      this.fillSearchBox();
      // Refilling the items clears the text, so the pattern is put back.
      this.comboBoxSearch.Text = pattern;
    }

    private void fillSearchBox() {
      this.comboBoxSearch.Items.Clear();
      this.comboBoxSearch.Items.AddRange(this.recentSearches.SearchList.ToArray());
    }

    private void setDefaultSearchButton_Click(object sender, EventArgs e) {
      // Records the current pattern first so it has an entry; with an empty pattern there is no
      // entry, current is null, and every favourite mark is cleared.
      this.recordSearch(this.search.searchString);
      SearchEntry current = this.recentSearches.GetSearchEntry(this.search.searchString);
      foreach (SearchEntry entry in this.recentSearches.SearchList) entry.Favorite = entry == current;
      this.recentSearches.save();
    }

    internal void applySearch(string pattern) {
      Settings settings = Program.g_Settings;
      // Built anew each time, so that the current highlight colours and both search options take
      // effect.
      this.search = new regexColorizeEntry(this.highlightForeColor, this.highlightBackColor, pattern, settings.SearchCaseSensitive, settings.ForceRegExUsage);
      this.listBoxMatches.BeginUpdate();
      this.listBoxMatches.Items.Clear();
      // Every line is recoloured, and the lower list is rebuilt from the lines that now match.
      foreach (line l in this.listBoxAll.Items) this.colorize(l);
      this.listBoxMatches.EndUpdate();
      // The upper list's items are unchanged, so only a repaint shows the new colours.
      this.listBoxAll.Invalidate();
    }

    /// <summary>
    /// Gives the line the search's colours when it matches, and lists it in the lower pane.
    /// </summary>
    private void colorize(line l) {
      // A line is highlighted when the search is not ignored and its match result differs from
      // invert, so an inverted search highlights the lines that do not match. The copy in the
      // lower list keeps the upper-list index and the search's text offset.
      if (!this.search.ignore && this.search.isMatching(l.value) != this.search.invert) {
        l.foregroundColor = this.search.foregroundColor;
        l.foregroundBrush = this.search.foregroundBrush;
        l.backgroundColor = this.search.backgroundColor;
        l.backgroundBrush = this.search.backgroundBrush;
        this.listBoxMatches.Items.Add(new line(this.search.foregroundColor, this.search.foregroundBrush, this.search.backgroundColor,
          this.search.backgroundBrush, l.value, l.reference, this.search.offset));
      } else {
        l.foregroundColor = this.listBoxAll.ForeColor;
        l.foregroundBrush = this.foregroundBrush;
        l.backgroundColor = this.listBoxAll.BackColor;
        l.backgroundBrush = this.backgroundBrush;
      }
    }

    private void listBox_DrawItem(object sender, DrawItemEventArgs e) {
      // Index is -1 when an empty list is drawn.
      if (e.Index < 0) return;
      line l = (line)((ListBox)sender).Items[e.Index];
      bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
      // Selected items use the system highlight colours instead of the line's own; offset shifts
      // the text right by that many pixels.
      e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : l.backgroundBrush, e.Bounds);
      e.Graphics.DrawString(l.value, e.Font, selected ? SystemBrushes.HighlightText : l.foregroundBrush, e.Bounds.X + l.offset, e.Bounds.Y);
    }

    private void listBoxMatches_DoubleClick(object sender, EventArgs e) {
      line l = this.listBoxMatches.SelectedItem as line;
      // The reference is the line's index in the upper list, so a double click selects the same
      // line there.
      if (l != null) this.listBoxAll.SelectedIndex = l.reference;
    }

    #endregion

    #region context menu

    private void listBox_MouseDown(object sender, MouseEventArgs e) {
      // A right click selects the item under the pointer, so the context menu acts on that line;
      // -1 means no item was hit.
      if (e.Button != MouseButtons.Right) return;
      ListBox listBox = (ListBox)sender;
      int index = listBox.IndexFromPoint(e.Location);
      if (index >= 0) listBox.SelectedIndex = index;
    }

    private void contextMenuStripLine_Opening(object sender, CancelEventArgs e) {
      ToolStripItemCollection items = this.contextMenuStripLine.Items;
      while (items[0] != this.editContextMenuSeparator) items.RemoveAt(0);
      // SourceControl is whichever of the two lists opened the menu.
      line l = ((ListBox)this.contextMenuStripLine.SourceControl).SelectedItem as line;
      if (l == null) return;
      int index = 0;
      foreach (RegExFilter filter in this.regExFilterList.FilterList) {
        bool matching = filter.IsMatch(l.value);
        // Filters that don't match the line are hidden when the option is set and disabled
        // otherwise; they are inserted in filter order above the separator.
        if (!matching && Program.g_Settings.ShowOnlyMatchingContextMenuItems) continue;
        ToolStripItem item = new ToolStripMenuItem(filter.Caption, null, (s, a) => this.applyFilter(filter, l.value));
        item.Enabled = matching;
        items.Insert(index++, item);
      }
    }

    internal void applyFilter(RegExFilter filter, string value) {
      // The filter's replacement is applied to the whole line and the result is prefixed with "+";
      // for example search "^.*user=(\w+).*$" with replace "user=$1" turns "a user=bob b" into
      // "+user=bob".
      string pattern = "+" + Regex.Replace(value, filter.Search, filter.Replace);
      this.comboBoxSearch.Text = pattern;
      this.searchFor(pattern);
    }

    private void editContextMenuToolStripMenuItem_Click(object sender, EventArgs e) {
      this.regExFilterList.editExternally();
    }

    #endregion

    #region details and export

    private void listBox_SelectedIndexChanged(object sender, EventArgs e) {
      this.detailsLine = ((ListBox)sender).SelectedItem as line;
      this.showDetails();
    }

    private void showDetails() {
      // Clears the details when nothing is selected.
      this.textBoxDetails.Text = this.detailsLine == null ? "" : decode(this.detailsLine.value);
    }

    internal static string decode(string value) {
      StringBuilder text = new StringBuilder();
      // Only the first hex frame in the line is decoded; ShowDecoded is told whether the decoded
      // text starts with "UI".
      Match frame = frameRegex.Match(value);
      if (Program.g_Settings.DecodeQ931 && frame.Success) {
        Decoder decoder = new Decoder();
        string decoded = decoder.Decode(frame.Value);
        text.AppendLine(decoded);
        foreach (string element in decoder.ShowDecoded(frame.Value, decoded.StartsWith("UI"))) text.AppendLine(element);
      }
      // The JSON candidate runs from the first '{' to the last '}', so "id {"a":1} x" gives
      // {"a":1}.
      int start = value.IndexOf('{');
      int end = value.LastIndexOf('}');
      if (Program.g_Settings.DecodeJson && start >= 0 && end > start) {
        try {
          // The JSON reader turns the text into XML nodes, and the JSON writer with indenting on
          // writes them back as indented JSON.
          using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(value.Substring(start, end - start + 1)), XmlDictionaryReaderQuotas.Max))
          using (MemoryStream stream = new MemoryStream()) {
            // The writer is disposed before the stream is read so that all of its output is
            // flushed.
            using (XmlDictionaryWriter writer = JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, false, true)) {
              writer.WriteNode(reader, true);
            }
            text.AppendLine(Encoding.UTF8.GetString(stream.ToArray()));
          }
        } catch (XmlException) {
          // Not JSON: nothing to show.
        }
      }
      return text.ToString();
    }

    private void exportToolStripMenuItem_Click(object sender, EventArgs e) {
      if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK) this.exportFrames(this.saveFileDialog.FileName);
    }

    /// <summary>
    /// Writes the frame of each line in the lower pane as a D-channel record of an EyeSDN trace.
    /// </summary>
    internal void exportFrames(string fileName) {
      // Only lines in the lower list are exported, and lines without a frame are skipped.
      eyesdnDump dump = new eyesdnDump(fileName);
      foreach (line l in this.listBoxMatches.Items) {
        Match frame = frameRegex.Match(l.value);
        if (!frame.Success) continue;
        // "08 01 05" becomes the bytes 0x08, 0x01 and 0x05.
        string[] pairs = frame.Value.Split(' ');
        byte[] bytes = new byte[pairs.Length];
        for (int i = 0; i < pairs.Length; i++) bytes[i] = byte.Parse(pairs[i], NumberStyles.HexNumber);
        ulong secs = 0;
        int usecs = 0;
        Match time = timeRegex.Match(l.value);
        if (time.Success) {
          // Seconds since midnight, for example 12:34:56 gives 12*3600 + 34*60 + 56 = 45296; a
          // line with no time is written with 0.
          secs = ulong.Parse(time.Groups[1].Value) * 3600 + ulong.Parse(time.Groups[2].Value) * 60 + ulong.Parse(time.Groups[3].Value);
          // The fraction is padded and cut to six digits, so ".5" gives 500000 microseconds and
          // ".1234567" gives 123456.
          if (time.Groups[4].Success) usecs = int.Parse((time.Groups[4].Value + "00000").Substring(0, 6));
        }
        dump.dump(0, secs, usecs, !txRegex.IsMatch(l.value), bytes.Length, bytes);
      }
      dump.close();
    }

    #endregion

    #region options

    private void applyFont() {
      Font font = new Font(Program.g_Settings.fontFamily, Program.g_Settings.fontSize);
      // The item height first: a new font repaints the list at once.
      this.listBoxAll.ItemHeight = this.listBoxMatches.ItemHeight = font.Height;
      this.listBoxAll.Font = this.listBoxMatches.Font = font;
    }

    private void caseSensitiveToolStripMenuItem_Click(object sender, EventArgs e) {
      Program.g_Settings.SearchCaseSensitive = this.caseSensitiveToolStripMenuItem.Checked;
      // Re-runs the same pattern with the new option, without recording it again.
      this.applySearch(this.search.searchString);
    }

    private void forceRegExToolStripMenuItem_Click(object sender, EventArgs e) {
      Program.g_Settings.ForceRegExUsage = this.forceRegExToolStripMenuItem.Checked;
      this.applySearch(this.search.searchString);
    }

    private void showOnlyMatchingToolStripMenuItem_Click(object sender, EventArgs e) {
      // Takes effect the next time the context menu opens.
      Program.g_Settings.ShowOnlyMatchingContextMenuItems = this.showOnlyMatchingToolStripMenuItem.Checked;
    }

    private void decodeQ931ToolStripMenuItem_Click(object sender, EventArgs e) {
      Program.g_Settings.DecodeQ931 = this.decodeQ931ToolStripMenuItem.Checked;
      // Redecodes the selected line with the new option.
      this.showDetails();
    }

    private void decodeJsonToolStripMenuItem_Click(object sender, EventArgs e) {
      Program.g_Settings.DecodeJson = this.decodeJsonToolStripMenuItem.Checked;
      this.showDetails();
    }

    private void fontToolStripMenuItem_Click(object sender, EventArgs e) {
      this.fontDialog.Font = this.listBoxAll.Font;
      if (this.fontDialog.ShowDialog(this) != DialogResult.OK) return;
      Program.g_Settings.fontFamily = this.fontDialog.Font.FontFamily.Name;
      Program.g_Settings.fontSize = this.fontDialog.Font.Size;
      this.applyFont();
    }

    private void highlightColourToolStripMenuItem_Click(object sender, EventArgs e) {
      Settings settings = Program.g_Settings;
      this.colorDialog.Color = this.highlightBackColor;
      // The dialog's sixteen custom colours are kept in separate settings and copied in and out in
      // order.
      this.colorDialog.CustomColors = new int[] {
        settings.Color1, settings.Color2, settings.Color3, settings.Color4, settings.Color5, settings.Color6, settings.Color7, settings.Color8,
        settings.Color9, settings.Color10, settings.Color11, settings.Color12, settings.Color13, settings.Color14, settings.Color15, settings.Color16 };
      if (this.colorDialog.ShowDialog(this) != DialogResult.OK) return;
      int[] colors = this.colorDialog.CustomColors;
      settings.Color1 = colors[0];
      settings.Color2 = colors[1];
      settings.Color3 = colors[2];
      settings.Color4 = colors[3];
      settings.Color5 = colors[4];
      settings.Color6 = colors[5];
      settings.Color7 = colors[6];
      settings.Color8 = colors[7];
      settings.Color9 = colors[8];
      settings.Color10 = colors[9];
      settings.Color11 = colors[10];
      settings.Color12 = colors[11];
      settings.Color13 = colors[12];
      settings.Color14 = colors[13];
      settings.Color15 = colors[14];
      settings.Color16 = colors[15];
      // Only the highlight background is chosen here; the highlight foreground keeps its initial
      // black. Re-applying the search recolours every line.
      this.highlightBackColor = this.colorDialog.Color;
      this.applySearch(this.search.searchString);
    }

    #endregion
  }
}
