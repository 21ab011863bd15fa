/*
 * Tests the main window end to end: geometry saved on close and restored at start, syslog
 * datagrams received over UDP and split into lines, and files opened from disk and from the
 * recent-files menu.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace BrareMex.Syslog.SyslogWin.Tests {
  public class WindowTests : WindowTest {
    /// <summary>
    /// Sends one datagram per call to the local port the window receives on.
    /// </summary>
    private static void Send(string text) {
      using (UdpClient client = new UdpClient()) {
        byte[] datagram = Encoding.UTF8.GetBytes(text);
        client.Send(datagram, datagram.Length, "127.0.0.1", 514);
      }
    }

    [Fact]
    public void WindowGeometryAndSplitAreStoredOnCloseAndRestoredAtStart() {
      SyslogWin window = this.Start();
      window.Bounds = new Rectangle(40, 50, 700, 500);
      window.splitContainer.SplitterDistance = 100;
      window.Close();

      window = this.Start();
      Assert.Equal(new Rectangle(40, 50, 700, 500), window.Bounds);
      // Allows one pixel of drift in the restored splitter position.
      Assert.InRange(window.splitContainer.SplitterDistance, 99, 101);
    }

    [Fact]
    public void EachLineOfADatagramShowsInTheUpperPane() {
      SyslogWin window = this.Start();
      // Both CRLF and LF end a line, and the empty line between them is dropped.
      Send("<13>first\r\n\r\nsecond\n");
      WaitFor(() => window.listBoxAll.Items.Count == 2);
      Assert.Equal(new[] { "<13>first", "second" }, Values(window.listBoxAll));
    }

    [Fact]
    public void LineCutAtTheEndOfAFullBufferIsCompletedByTheNextDatagram() {
      SyslogWin window = this.Start();
      // The suffix "\ncut line begins " is 17 characters long. The first datagram therefore fills
      // exactly StateObject.BUFFER_SIZE bytes, and its last line must wait for the next datagram.
      string full = new string('a', StateObject.BUFFER_SIZE - 17);
      Send(full + "\ncut line begins ");
      Send("and ends\n");
      WaitFor(() => window.listBoxAll.Items.Count == 2);
      Assert.Equal(new[] { full, "cut line begins and ends" }, Values(window.listBoxAll));
    }

    [Fact]
    public void OpenedFileReplacesTheLinesAndIsReopenedFromTheRecentFiles() {
      string first = Path.GetTempFileName();
      string second = Path.GetTempFileName();
      File.WriteAllLines(first, new[] { "one", "two" });
      File.WriteAllLines(second, new[] { "three" });
      SyslogWin window = this.Start();
      window.addLines(new[] { "received" });

      window.openFile(first);
      Assert.Equal(new[] { "one", "two" }, Values(window.listBoxAll));
      window.openFile(second);
      window.openFile(first);
      // Opening the first file again moves it to the front instead of adding it twice.
      Assert.Equal(first + "|" + second, Program.g_Settings.RecentFiles);

      window.fileToolStripMenuItem.ShowDropDown();
      // The last File menu item is the older recent entry, so clicking it reopens the second file.
      window.fileToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().Last().PerformClick();
      Assert.Equal(new[] { "three" }, Values(window.listBoxAll));
    }
  }
}
