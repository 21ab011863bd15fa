/*
 * Tests that settings persist in the registry and that a value absent under the user key is read
 * from the machine key.
 */
using Microsoft.Win32;
using Xunit;

namespace BrareMex.Syslog.SyslogWin.Tests {
  public class SettingsTests : WindowTest {
    [Fact]
    public void SavedSettingComesBackFromTheRegistryOnReload() {
      Settings settings = new Settings();
      settings.fontSize = 11;
      // Reload replaces the in-memory 5 with the 11 that Save wrote.
      settings.Save();
      settings.fontSize = 5;
      settings.Reload();
      Assert.Equal(11, settings.fontSize);
    }

    [Fact]
    public void EntryMissingInTheUserKeyComesFromTheMachineKey() {
      Registry.CurrentUser.CreateSubKey(@"Software\Priroza\SyslogWin").SetValue("fontFamily", "Mono");
      Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Priroza\SyslogWin").SetValue("comboBoxSearchDefault", "+machine");
      Settings settings = new Settings();
      Assert.Equal("Mono", settings.fontFamily);
      Assert.Equal("+machine", settings.comboBoxSearchDefault);
    }
  }
}
