/*
 * Tests the context menu of the upper pane. Its filter items turn the selected line into a search,
 * and items that don't fit the line are disabled or hidden. The items are read from
 * contextmenu.json in the user data folder, and a file that can't be parsed falls back to the
 * built-in resource. Menus are opened by sending the list box its context-menu message directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BrareMex.Syslog.SyslogWin.Tests {
  public class ContextMenuTests : WindowTest {
    /// <summary>
    /// Selects the row first because the enabled state of the items follows the selected line. The
    /// item list is copied before Close so the test can still click items afterwards.
    /// </summary>
    private static ToolStripItem[] OpenMenu(SyslogWin window, int index) {
      window.listBoxAll.SelectedIndex = index;
      // WM_CONTEXTMENU, as a right click or the menu key sends it.
      Message message = Message.Create(window.listBoxAll.Handle, 0x7B, window.listBoxAll.Handle, (IntPtr)(-1));
      typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window.listBoxAll, new object[] { message });
      ToolStripItem[] items = window.contextMenuStripLine.Items.Cast<ToolStripItem>().ToArray();
      window.contextMenuStripLine.Close();
      return items;
    }

    [Fact]
    public void FilterTurnsTheLineIntoASearchForItsCall() {
      SyslogWin window = this.Start();
      window.addLines(new[] { "1 sip_isdn:1a2 SIPCMD INVITE", "2 sip_isdn:3b4 SIPCMD INVITE", "3 sip_isdn:1a2 SIPMSG 180", "4 sip_isdn:1a2 SIPCMD BYE" });

      ToolStripItem[] items = OpenMenu(window, 0);
      Assert.False(items.First(item => item.Text == "Filter Call ISDN Commands").Enabled);
      items.First(item => item.Text == "Filter Call SIP Commands").PerformClick();

      // The search is built from the first line's call id. Row 2 (another call) and row 3 (SIPMSG,
      // not SIPCMD) therefore drop out of the lower pane.
      Assert.Equal("+sip_isdn:1a2 .*SIPCMD", window.comboBoxSearch.Text);
      Assert.Equal(new[] { "1 sip_isdn:1a2 SIPCMD INVITE", "4 sip_isdn:1a2 SIPCMD BYE" }, Values(window.listBoxMatches));
      Assert.NotNull(window.recentSearches.GetSearchEntry("+sip_isdn:1a2 .*SIPCMD"));

      // With this option set, items that don't fit the line are left out of the menu instead of
      // shown disabled.
      Item(window, "Show only matching context menu items").PerformClick();
      items = OpenMenu(window, 0);
      Assert.DoesNotContain(items, item => item.Text == "Filter Call ISDN Commands");
      Assert.True(items.Where(item => item.Text.StartsWith("Filter")).All(item => item.Enabled));

      items.First(item => item.Text == "Edit context menu...").PerformClick();
      string json = File.ReadAllText(Path.Combine(Program.GetUserDataPath(), "contextmenu.json"));
      Assert.Equal(Program.SerializeJSon(window.regExFilterList.FilterList), json);
    }

    [Fact]
    public void ContextMenuFileInTheUserDataFolderIsUsedAndABrokenOneFallsBackToTheResource() {
      string path = Path.Combine(Program.GetUserDataPath(true), "contextmenu.json");
      // A user file with a single filter replaces the whole resource list.
      File.WriteAllText(path, "[{\"Caption\":\"Mine\",\"Match\":\"x\",\"Replace\":\"$1\",\"Search\":\"(x)\"}]");
      RegExFilterList list = new RegExFilterList();
      list.load();
      Assert.Equal(new[] { "Mine" }, list.FilterList.Select(filter => filter.Caption));

      // A cut-off JSON file makes load fall back to the resource list, and that list must
      // serialize back to the resource text exactly.
      File.WriteAllText(path, "[{\"Caption\":");
      list.load();
      Assert.Equal(12, list.FilterList.Count);
      Assert.Equal("Filter Call SIP Commands", list.FilterList[0].Caption);
      Assert.Equal(Properties.Resources.contextmenu_json, Program.SerializeJSon(list.FilterList));
    }
  }
}
