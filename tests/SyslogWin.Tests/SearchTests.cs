/*
 * Tests searching. A '+' pattern lists the matching lines in the lower pane and colors them in the
 * upper one, while '-' lists the lines that don't match. Lines added after a search are filtered
 * too. The case option, the saved default search and the parsing of a pattern into match, invert
 * and offset are also checked.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace BrareMex.Syslog.SyslogWin.Tests {
  public class SearchTests : WindowTest {
    [Fact]
    public void SearchHighlightsAndListsExactlyTheMatchingLines() {
      SyslogWin window = this.Start();
      window.addLines(new[] { "a SIPCMD invite", "b SIPMSG trying", "c ISDN setup" });

      Search(window, "+SIP.*CMD");
      Assert.Equal(new[] { "a SIPCMD invite" }, Values(window.listBoxMatches));
      line lower = (line)window.listBoxMatches.Items[0];
      // reference is the line's index in the upper pane. Offset 3 is what a pattern without a
      // number gives, as the theory rows below show.
      Assert.Equal(0, lower.reference);
      Assert.Equal(3, lower.offset);
      Assert.Equal(Color.Yellow, lower.backgroundColor);
      Assert.Equal(new[] { Color.Yellow, window.listBoxAll.BackColor, window.listBoxAll.BackColor },
        window.listBoxAll.Items.Cast<line>().Select(l => l.backgroundColor));

      // The inverted search keeps only the ISDN line, and the line added afterwards passes the
      // same filter. Double-clicking it, the second match, selects row 3 of the upper pane.
      Search(window, "-SIP");
      window.addLines(new[] { "d other" });
      Assert.Equal(new[] { "c ISDN setup", "d other" }, Values(window.listBoxMatches));
      window.listBoxMatches.SelectedIndex = 1;
      Raise(window.listBoxMatches, "OnDoubleClick", System.EventArgs.Empty);
      Assert.Equal(3, window.listBoxAll.SelectedIndex);

      // An unbalanced parenthesis is not a valid expression, and both forms leave the lower pane
      // empty without throwing.
      Search(window, "+(");
      Assert.Empty(window.listBoxMatches.Items);
      Search(window, "-(");
      Assert.Empty(window.listBoxMatches.Items);
    }

    [Fact]
    public void CaseSensitiveOptionAppliesAtOnce() {
      SyslogWin window = this.Start();
      window.addLines(new[] { "SIPCMD" });
      Search(window, "sipcmd");
      Assert.Single(window.listBoxMatches.Items);
      Item(window, "Case sensitive search").PerformClick();
      Assert.True(Program.g_Settings.SearchCaseSensitive);
      Assert.Empty(window.listBoxMatches.Items);
    }

    [Fact]
    public void DefaultSearchComesBackAfterARestart() {
      SyslogWin window = this.Start();
      Assert.Equal(Program.g_Settings.comboBoxSearchDefault, window.comboBoxSearch.Text);
      Search(window, "+first");
      Item(window, "Set as default search").PerformClick();
      Search(window, "+SIP.*CMD");
      Item(window, "Set as default search").PerformClick();
      window.Close();

      window = this.Start();
      // The combo lists both saved searches newest first, and the newest one becomes the search
      // text after the restart.
      Assert.Equal(new[] { "+SIP.*CMD", "+first" }, window.comboBoxSearch.Items.Cast<SearchEntry>().Select(entry => entry.Pattern));
      Assert.Equal("+SIP.*CMD", window.comboBoxSearch.Text);
      window.addLines(new[] { "SIPCMD", "other" });
      Assert.Equal(new[] { "SIPCMD" }, Values(window.listBoxMatches));
    }

    [Theory]
    [InlineData("SIPCMD", false, false, "a sipcmd b", true, false, 3)]
    [InlineData("SIPCMD", true, false, "a sipcmd b", false, false, 3)]
    [InlineData("+42", true, false, "x+42y", true, false, 3)]
    [InlineData("+12+SIP.*CMD", true, false, "SIP x CMD", true, false, 12)]
    [InlineData("+SIP.*CMD", true, false, "SIP x CMD", true, false, 3)]
    [InlineData("-SIP", true, false, "SIP x", true, true, 3)]
    [InlineData("SIP.*CMD", true, true, "SIP x CMD", true, false, 3)]
    [InlineData("SIP.*CMD", true, false, "SIP x CMD", false, false, 3)]
    [InlineData("+(", true, false, "(", false, false, 3)]
    [InlineData("", true, false, "anything", false, false, 3)]
    public void SearchSyntaxSetsMatchInvertAndOffset(string pattern, bool caseSensitive, bool forceRegEx, string value, bool matching, bool invert, int offset) {
      // Without a '+' or '-' prefix and without forceRegEx, the pattern is plain text, so SIP.*CMD
      // misses. '+12+' sets offset 12 while '+42' keeps 3, and an empty pattern matches nothing.
      regexColorizeEntry entry = new regexColorizeEntry(Color.Black, Color.Yellow, pattern, caseSensitive, forceRegEx);
      Assert.Equal(matching, entry.isMatching(value));
      Assert.Equal(invert, entry.invert);
      Assert.Equal(offset, entry.offset);
    }
  }
}
