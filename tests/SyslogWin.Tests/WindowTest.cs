using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the user data folder and UDP port 514.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrareMex.Syslog.SyslogWin.Tests {
  /// <summary>
  /// Starts the main window as Program.Main does, with no settings and no user data left from an
  /// earlier test, and closes every window it started.
  /// </summary>
  public abstract class WindowTest : IDisposable {
    private readonly List<SyslogWin> windows = new List<SyslogWin>();

    protected WindowTest() {
      Registry.CurrentUser.DeleteSubKeyTree(@"Software\Priroza\SyslogWin", false);
      Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Priroza\SyslogWin", false);
      if (Directory.Exists(Program.GetUserDataPath())) Directory.Delete(Program.GetUserDataPath(), true);
    }

    protected SyslogWin Start() {
      Program.g_Settings = new Settings();
      SyslogWin window = new SyslogWin();
      this.windows.Add(window);
      window.Show();
      return window;
    }

    protected static void WaitFor(Func<bool> condition) {
      Stopwatch watch = Stopwatch.StartNew();
      while (!condition() && watch.ElapsedMilliseconds < 5000) {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      Assert.True(condition());
    }

    protected static string[] Values(ListBox listBox) {
      return listBox.Items.Cast<line>().Select(l => l.value).ToArray();
    }

    /// <summary>
    /// Types the pattern into the search box and presses Enter.
    /// </summary>
    protected static void Search(SyslogWin window, string pattern) {
      window.comboBoxSearch.Text = pattern;
      Raise(window.comboBoxSearch.ComboBox, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    protected static void Raise(Control control, string method, EventArgs e) {
      typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }

    /// <summary>
    /// The item with this text on the window's menu or tool strip, at any depth.
    /// </summary>
    protected static ToolStripItem Item(SyslogWin window, string text) {
      return window.Controls.OfType<ToolStrip>().SelectMany(strip => Items(strip.Items)).First(item => item.Text == text);
    }

    protected static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items) {
      foreach (ToolStripItem item in items) {
        yield return item;
        ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
        if (dropDown == null) continue;
        foreach (ToolStripItem child in Items(dropDown.DropDownItems)) yield return child;
      }
    }

    public void Dispose() {
      foreach (SyslogWin window in this.windows) {
        if (!window.IsDisposed) window.Close();
      }
    }
  }
}
