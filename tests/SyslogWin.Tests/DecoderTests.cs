/*
 * Tests how a selected log line is decoded into the details pane, as a Q.931 frame or as indented
 * JSON. It also covers exporting the lower pane's frames as an EyeSDN trace and what the two
 * decoders print for single frames. The window tests switch decoding on through the menu. The
 * frame-level tests build fresh global settings with DecodeQ931 set before calling
 * SyslogWin.decode.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BrareMex.Syslog.SyslogWin.Tests {
  public class DecoderTests : WindowTest {
    private const string Setup = "12:00:01.250 ISDN[1] Rx 02 01 0A 02 08 01 01 05 A1 04 03 80 90 A3 18 01 83 70 04 81 31 32 33";
    private const string CallProceeding = "12:00:01.500 ISDN[1] Tx 00 01 02 0C 08 01 81 02 18 01 89";

    /// <summary>
    /// Empty entries are dropped, so a trailing line break or a blank line in the details text does
    /// not count as a line.
    /// </summary>
    private static string[] Lines(string text) {
      return text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void SelectedLineShowsItsDecodedQ931Frame() {
      SyslogWin window = this.Start();
      window.addLines(new[] { Setup });
      Item(window, "Decode Q.931").PerformClick();
      // The row is selected only after decoding is switched on, and the details pane follows the
      // selection.
      window.listBoxAll.SelectedIndex = 0;
      Assert.Equal(new[] { " I(05/01) <01> SETUP", "Sending Complete", "Bearer capability: Speech", "Channel Identification: Any Channel", "Called party number: Unknown \"123\"" },
        Lines(window.textBoxDetails.Text));
    }

    [Fact]
    public void SelectedLineShowsItsJsonIndented() {
      SyslogWin window = this.Start();
      // The second line holds braces but is not valid JSON, so selecting it leaves the details
      // pane empty.
      window.addLines(new[] { "12:00:02.000 API {\"call\":{\"id\":7,\"to\":\"123\"}} done", "API {not json}" });
      Item(window, "Decode JSON").PerformClick();
      window.listBoxAll.SelectedIndex = 0;
      string[] lines = Lines(window.textBoxDetails.Text);
      // Trimmed lines check the content, and the assert after this one checks that nested lines
      // are indented.
      Assert.Equal(new[] { "{", "\"call\": {", "\"id\": 7,", "\"to\": \"123\"", "}", "}" }, lines.Select(l => l.Trim()));
      Assert.StartsWith(" ", lines[1]);
      window.listBoxAll.SelectedIndex = 1;
      Assert.Equal("", window.textBoxDetails.Text);
    }

    [Fact]
    public void ExportWritesTheFramesOfTheLowerPaneAsAnEyeSdnTrace() {
      SyslogWin window = this.Start();
      // The middle line carries no hex bytes, and +ISDN keeps all three lines in the lower pane.
      // The file written from them must match the expected bytes as a whole.
      window.addLines(new[] { Setup, "12:00:01.400 ISDN[1] state changed", CallProceeding });
      Search(window, "+ISDN");
      string path = Path.GetTempFileName();
      window.exportFrames(path);
      byte[] expected = new byte[] { 0x45, 0x79, 0x65, 0x53, 0x44, 0x4E,
        0xFF, 0x03, 0xD0, 0x90, 0x00, 0x00, 0x00, 0xA8, 0xC1, 0x00, 0x00, 0x00, 0x17,
        0x02, 0x01, 0x0A, 0x02, 0x08, 0x01, 0x01, 0x05, 0xA1, 0x04, 0x03, 0x80, 0x90, 0xA3, 0x18, 0x01, 0x83, 0x70, 0x04, 0x81, 0x31, 0x32, 0x33,
        0xFF, 0x07, 0xA1, 0x20, 0x00, 0x00, 0x00, 0xA8, 0xC1, 0x00, 0x01, 0x00, 0x0B,
        0x00, 0x01, 0x02, 0x0C, 0x08, 0x01, 0x81, 0x02, 0x18, 0x01, 0x89 };
      Assert.Equal(expected, File.ReadAllBytes(path));
    }

    [Fact]
    public void EyeSdnDumpEscapesFFAndFEInTheHeaderAndTheFrame() {
      string path = Path.GetTempFileName();
      eyesdnDump dump = new eyesdnDump(path);
      // The output is compared byte for byte, header and frame together.
      dump.dump(2, 0xFF, 0, false, 3, new byte[] { 0xFF, 0xFE, 0x01 });
      dump.close();
      Assert.Equal(new byte[] { 0x45, 0x79, 0x65, 0x53, 0x44, 0x4E,
        0xFF, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFE, 0xFD, 0x02, 0x01, 0x00, 0x03,
        0xFE, 0xFD, 0xFE, 0xFC, 0x01 }, File.ReadAllBytes(path));
    }

    [Theory]
    [InlineData("02 01 01 03", "RR[01]")]
    [InlineData("02 01 7F", "SABME")]
    [InlineData("02 01 FB", "?? Frame")]
    [InlineData("02 01 0A 02 08 01 81 0F", " I(05/01) <01> CONNECT ACKNOWLEDGE")]
    [InlineData("02 01 0A 02 08 02 80 01 5A ", " I(05/01) <0001> RELEASE COMPLETE")]
    [InlineData("02 01 0A 02 08 01 81 5A 08 02 82 91", " I(05/01) <01> RELEASE COMPLETE|Cause: User busy, Location: Public network serving local user")]
    [InlineData("02 01 0A 02 08 01 81 5A 08 02 80 A2", " I(05/01) <01> RELEASE COMPLETE|Cause: No circuit/channel available")]
    [InlineData("02 01 0A 02 08 01 81 45 08 03 02 84 91", " I(05/01) <01> DISCONNECT|Cause: User busy, Location: Public network serving local user")]
    [InlineData("02 01 0A 02 08 01 01 05 96 9E B0 BF", " I(05/01) <01> SETUP|Locking Shift to Codeset 6|Non Locking Shift to Codeset 6|Congestion level: Receiver Ready|Congestion level: Receiver no Ready")]
    [InlineData("02 01 0A 02 08 01 01 05 6C 05 01 80 34 35 36 74 05 00 00 8F 37 38",
      " I(05/01) <01> SETUP|Calling party number: Unknown, User-provided \"456\"|Redirecting number: Unknown, User-provided, Redirecting Reason: CF unconditional \"78\"")]
    [InlineData("02 01 0A 02 08 01 01 05 70 09 81 31", " I(05/01) <01> SETUP|Called party number: Unknown|Packet Incomplete !")]
    [InlineData("02 01 0A 02 08 01 01 05 04 03", " I(05/01) <01> SETUP| |Packet Incomplete !")]
    public void DecoderNamesFramesMessagesAndElements(string frame, string expected) {
      // Each row gets fresh settings reloaded from the registry the base class cleared, so rows
      // don't depend on settings left by earlier tests.
      Program.g_Settings = new Settings();
      Program.g_Settings.Reload();
      Program.g_Settings.DecodeQ931 = true;
      // decode takes the line text with its direction prefix. Each '|' in the expected value marks
      // a line of the result, and frames cut short end with a "Packet Incomplete !" line.
      Assert.Equal(expected.Split('|'), Lines(SyslogWin.decode("Rx " + frame)));
    }

    [Theory]
    [InlineData("02 01 0A 02 08 01 81 5A 08 02 82 91", "Cause: User busy, Location: Public network serving local user")]
    [InlineData("02 01 0A 02 08 01 01 05 96 9E ", "Locking Shift to Codeset 6|Non Locking Shift to Codeset 6")]
    [InlineData("02 01 0A 02 08 01 01 05 04 03 ", " |Packet Incomplete !")]
    [InlineData("02 01 0A 02 08 01 81 0F", "")]
    public void OtherVersionsDecoderListsTheElements(string frame, string expected) {
      // Called with false, this decoder yields only the element lines, without the frame header
      // line, so a frame with no elements gives nothing. RemoveEmptyEntries still keeps the
      // single-space entry.
      Assert.Equal(expected.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), new syslogwin.Decoder().ShowDecoded(frame, false).Cast<string>());
    }

    [Fact]
    public void UnnumberedInformationFrameIsDecodedFromItsShorterHeader() {
      Program.g_Settings = new Settings();
      Program.g_Settings.Reload();
      Program.g_Settings.DecodeQ931 = true;
      string[] lines = Lines(SyslogWin.decode("Rx 02 FF 03 08 01 01 05 A1"));
      Assert.StartsWith("UI", lines[0]);
      Assert.EndsWith("<01> SETUP", lines[0]);
      Assert.Equal(new[] { "Sending Complete" }, lines.Skip(1));
    }
  }
}
