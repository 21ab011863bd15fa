/*
 * Supplies typed application settings stored in the Windows registry, with one shared instance
 * reached through Default. Every property getter goes through the two-argument indexer: the first
 * read calls Load, which only clears the cache and marks it loaded, and each name is then read
 * once through LoadSimple and cached, default included. Setters change only the cache and raise
 * the change events once loading has happened. Save copies every cached entry, including values
 * that were only read or defaulted, to the current-user key, so machine-wide values become
 * per-user values after the first save.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;

namespace BrareMex.Syslog.SyslogWin
{
  /// <summary>
  /// Reading and writing of the setting entries is a bit tricky.
  /// 1) First we try to read the entries from the user key (HKEY_CURRENT_USER\Software\Priroza\SyslogWin)
  /// 2) This fails we try to read the entries from the local machine key (HKEY_LOCAL_MACHINE\SOFTWARE\Priroza\SyslogWin)
  /// 3) This fails we try to read the entries from the 32 bit local machine key (HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Priroza\SyslogWin)
  /// 4) This fails we take the default value of the entry.
  /// The entries are always written to the user key.
  /// </summary>
  internal sealed class Settings
  {
    // The delgates
    internal delegate void PropertyChangedDelegate(object sender, System.ComponentModel.PropertyChangedEventArgs e);
    internal event PropertyChangedDelegate PropertyChanged;

    internal delegate void SettingChangingDelegate(object sender, System.Configuration.SettingChangingEventArgs e);
    internal event SettingChangingDelegate SettingChanging;

    internal delegate void SettingsLoadedDelegate(object sender, System.Configuration.SettingsLoadedEventArgs e);
    internal event SettingsLoadedDelegate SettingsLoaded;

    internal delegate void SettingsSavingDelegate(object sender, System.ComponentModel.CancelEventArgs e);
    internal event SettingsSavingDelegate SettingsSaving;

    // The singelton property
    static Settings defaultInstance = new Settings();
  
    /// <summary>
    /// Cache from setting name to value; a null value means the caller's default on read and
    /// deleting the registry value on save.
    /// </summary>
    Dictionary<string, object> m_dicSettings = new Dictionary<string, object>();
  
    /// <summary>
    /// False until Load runs; Save sets it back to false after an error, so the next read clears
    /// the cache and goes back to the registry.
    /// </summary>
    bool m_bLoaded = false;
    bool m_bLoading = false;

    #region settings real
    /// <summary>
    /// The current-user path, opened read-only in LoadSimple and created if missing in Save.
    /// </summary>
    const string sHkcuKey = @"Software\Priroza\SyslogWin";
    const string sHklmKey = @"SOFTWARE\Priroza\SyslogWin";
    /// <summary>
    /// Consulted only when the plain HKLM key cannot be opened.
    /// </summary>
    const string sHklmWow64Key = @"SOFTWARE\Wow6432Node\Priroza\SyslogWin";
    #endregion
    #region settings virtual
    internal static Settings Default
    {
      get
      {
        return defaultInstance;
      }
    }

    /// <summary>
    /// String settings are trimmed on write; assigning null makes the next Save delete the stored
    /// value, so later reads fall back to the machine keys or the default.
    /// </summary>
    internal string VlcCommand
    {
      get
      {
        return (System.Convert.ToString(this["VlcCommand", ""]));
      }
      set
      {
        this["VlcCommand"] = value == null ? null : value.Trim();
      }
    }
    /// <summary>
    /// Colour settings default to 0, and Save writes assigned ints as DWORD values.
    /// </summary>
    internal int Color1
    {
      get
      {
        return (System.Convert.ToInt32(this["Color1", 0]));
      }
      set
      {
        this["Color1"] = value;
      }
    }
    internal int Color2
    {
      get
      {
        return (System.Convert.ToInt32(this["Color2", 0]));
      }
      set
      {
        this["Color2"] = value;
      }
    }
    internal int Color3
    {
      get
      {
        return (System.Convert.ToInt32(this["Color3", 0]));
      }
      set
      {
        this["Color3"] = value;
      }
    }
    internal int Color4
    {
      get
      {
        return (System.Convert.ToInt32(this["Color4", 0]));
      }
      set
      {
        this["Color4"] = value;
      }
    }
    internal int Color5
    {
      get
      {
        return (System.Convert.ToInt32(this["Color5", 0]));
      }
      set
      {
        this["Color5"] = value;
      }
    }
    internal int Color6
    {
      get
      {
        return (System.Convert.ToInt32(this["Color6", 0]));
      }
      set
      {
        this["Color6"] = value;
      }
    }
    internal int Color7
    {
      get
      {
        return (System.Convert.ToInt32(this["Color7", 0]));
      }
      set
      {
        this["Color7"] = value;
      }
    }
    internal int Color8
    {
      get
      {
        return (System.Convert.ToInt32(this["Color8", 0]));
      }
      set
      {
        this["Color8"] = value;
      }
    }
    internal int Color9
    {
      get
      {
        return (System.Convert.ToInt32(this["Color9", 0]));
      }
      set
      {
        this["Color9"] = value;
      }
    }
    internal int Color10
    {
      get
      {
        return (System.Convert.ToInt32(this["Color10", 0]));
      }
      set
      {
        this["Color10"] = value;
      }
    }
    internal int Color11
    {
      get
      {
        return (System.Convert.ToInt32(this["Color11", 0]));
      }
      set
      {
        this["Color11"] = value;
      }
    }
    internal int Color12
    {
      get
      {
        return (System.Convert.ToInt32(this["Color12", 0]));
      }
      set
      {
        this["Color12"] = value;
      }
    }
    internal int Color13
    {
      get
      {
        return (System.Convert.ToInt32(this["Color13", 0]));
      }
      set
      {
        this["Color13"] = value;
      }
    }
    internal int Color14
    {
      get
      {
        return (System.Convert.ToInt32(this["Color14", 0]));
      }
      set
      {
        this["Color14"] = value;
      }
    }
    internal int Color15
    {
      get
      {
        return (System.Convert.ToInt32(this["Color15", 0]));
      }
      set
      {
        this["Color15"] = value;
      }
    }
    internal int Color16
    {
      get
      {
        return (System.Convert.ToInt32(this["Color16", 0]));
      }
      set
      {
        this["Color16"] = value;
      }
    }
    internal string fontFamily
    {
      get
      {
        return (System.Convert.ToString(this["fontFamily", "Consolas"]));
      }
      set
      {
        this["fontFamily"] = value == null ? null : value.Trim();
      }
    }
    internal string comboBoxSearchDefault
    {
      get
      {
        return (System.Convert.ToString(this["comboBoxSearchDefault", "+SIPCMD .x:"]));
      }
      set
      {
        this["comboBoxSearchDefault"] = value == null ? null : value.Trim();
      }
    }
    /// <summary>
    /// The getter goes through double because the cached value may be the int default 8, written as
    /// a DWORD, or an assigned float, which Save writes as ToString text.
    /// </summary>
    internal float fontSize
    {
      get
      {
        return (float)(System.Convert.ToDouble(this["fontSize", 8]));
      }
      set
      {
        this["fontSize"] = value;
      }
    }
    internal double SplitterRatio
    {
      get
      {
        return (System.Convert.ToDouble(this["SplitterRatio", 1.5]));
      }
      set
      {
        this["SplitterRatio"] = value;
      }
    }
    internal string WindowGeometry
    {
      get
      {
        return (System.Convert.ToString(this["WindowGeometry", ""]));
      }
      set
      {
        this["WindowGeometry"] = value == null ? null : value.Trim();
      }
    }
    /// <summary>
    /// Booleans are saved as "1" or "0" strings; LoadSimple maps those back and returns the default
    /// false for any other stored text.
    /// </summary>
    internal bool ForceRegExUsage
    {
      get
      {
        return (System.Convert.ToBoolean(this["ForceRegExUsage", false]));
      }
      set
      {
        this["ForceRegExUsage"] = value;
      }
    }
    internal bool StrictWordBoundaries
    {
      get
      {
        return (System.Convert.ToBoolean(this["StrictWordBoundaries", false]));
      }
      set
      {
        this["StrictWordBoundaries"] = value;
      }
    }
    internal bool ShowOnlyMatchingContextMenuItems
    {
      get
      {
        return (System.Convert.ToBoolean(this["ShowOnlyMatchingContextMenuItems", false]));
      }
      set
      {
        this["ShowOnlyMatchingContextMenuItems"] = value;
      }
    }
    internal bool SearchCaseSensitive
    {
      get
      {
        return (System.Convert.ToBoolean(this["SearchCaseSensitive", false]));
      }
      set
      {
        this["SearchCaseSensitive"] = value;
      }
    }
    internal bool DecodeQ931
    {
      get
      {
        return (System.Convert.ToBoolean(this["DecodeQ931", false]));
      }
      set
      {
        this["DecodeQ931"] = value;
      }
    }
    internal bool DecodeJson
    {
      get
      {
        return (System.Convert.ToBoolean(this["DecodeJson", false]));
      }
      set
      {
        this["DecodeJson"] = value;
      }
    }
    internal string RecentFiles
    {
      get
      {
        return (System.Convert.ToString(this["RecentFiles", ""]));
      }
      set
      {
        this["RecentFiles"] = value == null ? null : value.Trim();
      }
    }
    #endregion

    #region settings machine
 
    private static bool bIs64Initialized = false;
    private static bool bIs64Bit = false;

    /// <summary>
    /// Computed once from the pointer size: 4 bytes gives false, 8 gives true, and any other size
    /// leaves false.
    /// </summary>
    private static bool Is64Bit
    {
      get
      {
        if (!bIs64Initialized)
        {
          bIs64Initialized = true;

          // Apparently System.Runtime.InteropServices.Marshal.SizeOf is not a constant
          if (System.Runtime.InteropServices.Marshal.SizeOf(typeof(IntPtr)) == 4)
          {
            bIs64Bit = false;
          }
          else if (System.Runtime.InteropServices.Marshal.SizeOf(typeof(IntPtr)) == 8)
          {
            bIs64Bit = true;
          }
        }
        return bIs64Bit;
      }
    }
    #endregion

    #region plumbing

    /// <summary>
    /// Subscribing these empty handlers makes each event non-null, so the null checks before
    /// raising them pass even with no outside subscriber.
    /// </summary>
    internal Settings()
    {
      this.SettingChanging += SettingChangingEventHandler; 
      this.SettingsSaving += SettingsSavingEventHandler;
      this.SettingsLoaded += SettingsLoadedEventHandler;
      this.PropertyChanged += PropertyChangedEventHandler;
    }

    /// <summary>
    /// Values are not read here; later getter calls fetch them lazily.
    /// </summary>
    internal void Reload()
    {
      Load();
    }

    /// <summary>
    /// This simle load funtion is called in the getter via indexer.
    /// The value will be read from 
    /// 1) The user key (HKEY_CURRENT_USER\Software\Priroza\SyslogWin)
    /// 2) The local machine key (HKEY_LOCAL_MACHINE\SOFTWARE\Priroza\SyslogWin)
    /// 3) The 32 bit local machine key (HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Priroza\SyslogWin)
    /// The user key is used when it holds the entry, else the first of the machine keys that exists;
    /// otherwise the default value is returned.
    /// </summary>
    /// <param name="sRegKeyName"></param>
    /// <param name="defaultvalue"></param>
    /// <returns></returns>
    private object LoadSimple(string sRegKeyName, object defaultvalue)
    {
      // An empty name never touches the registry.
      if (string.IsNullOrEmpty(sRegKeyName)) return (defaultvalue);
      object oTemp = null;
      RegistryKey key = null;
      try
      {
        key = Registry.CurrentUser.OpenSubKey(sHkcuKey);

        // If there is a problem with the hkcu key use the hklm key of 32 or 64 bit mode
        if (key != null)
        {
          oTemp = key.GetValue(sRegKeyName);
          // For a bool setting, a user value that is neither "0" nor "1" returns the default at
          // once, without consulting the machine keys.
          if (defaultvalue is bool && oTemp != null)
          {
            if (oTemp.ToString().CompareTo("0") == 0) return false;
            if (oTemp.ToString().CompareTo("1") == 0) return true;
            return defaultvalue;
          }
          if (oTemp != null) return (oTemp);
          // The user key lacks the value, so it is closed here and the HKLM key is tried next.
          key.Close();
        }

        if (key == null || oTemp == null)
        {
          key = Registry.LocalMachine.OpenSubKey(sHklmKey);
        }
        if (key != null)
        {
          // Passing the default to GetValue makes a missing value yield the default, so once the
          // HKLM key opens, the method returns without reaching the Wow6432Node key.
          oTemp = key.GetValue(sRegKeyName, defaultvalue);

          if (defaultvalue is bool && oTemp != null)
          {
            if (oTemp.ToString().CompareTo("0") == 0) return false;
            if (oTemp.ToString().CompareTo("1") == 0) return true;
            return defaultvalue;
          }
          return (oTemp);
        }

        if (key == null || oTemp == null)
        {
          key = Registry.LocalMachine.OpenSubKey(sHklmWow64Key);
        }
        if (key != null)
        {
          oTemp = key.GetValue(sRegKeyName, defaultvalue);

          if (defaultvalue is bool && oTemp != null)
          {
            if (oTemp.ToString().CompareTo("0") == 0) return false;
            if (oTemp.ToString().CompareTo("1") == 0) return true;
            return defaultvalue;
          }
          return (oTemp);
        }
        if (key == null || oTemp == null)
        {
          return (defaultvalue);
        }

      }
      catch (Exception ex)
      {
        // Any registry error is discarded and the default is returned below; the finally block
        // closes whichever key is still open.
        ex.ToString();
      }
      finally
      {
        if (key != null) key.Close();
      }

      return (defaultvalue);
    }

    /// <summary>
    /// Does not read the registry: clearing the cache makes each getter fetch its value again
    /// through LoadSimple.
    /// </summary>
    internal void Load()
    {
      m_dicSettings.Clear();
      m_bLoaded = true;
      if (SettingsLoaded != null)
      {
        SettingsLoaded(this, new System.Configuration.SettingsLoadedEventArgs(null));
      }
    }

    /// <summary>
    /// Writes only entries present in the cache, that is, settings read or assigned since the last
    /// Load; other values in the user key stay untouched.
    /// </summary>
    internal void Save()
    {
      if (SettingsSaving != null)
      {
        SettingsSaving(this, new System.ComponentModel.CancelEventArgs(false));
      }
      try
      {
        RegistryKey key = Registry.CurrentUser.CreateSubKey(sHkcuKey);
        if (key != null)
        {
          foreach (KeyValuePair<string, object> kvp in m_dicSettings)
          {
            if (string.IsNullOrEmpty(kvp.Key)) continue;
            // A null value removes the registry value; the catch ignores a value that does not
            // exist.
            if (kvp.Value == null)
            {
              try
              {
                key.DeleteValue(kvp.Key);
              }
              catch
              {
              }
              continue;
            }
            // Strings are stored as they are, bools as "1" or "0", ints as DWORD, string
            // collections joined with "|", and anything else as its ToString text; for example,
            // ForceRegExUsage set to true is written as "1".
            if (kvp.Value is string)
              key.SetValue(kvp.Key, kvp.Value);
            else if (kvp.Value is bool)
              key.SetValue(kvp.Key, (bool)kvp.Value ? "1" : "0");
            else if (kvp.Value is int)
              key.SetValue(kvp.Key, kvp.Value, RegistryValueKind.DWord);
            else if (kvp.Value is System.Collections.Specialized.StringCollection)
            {
              string[] sTemp = new String[(kvp.Value as System.Collections.Specialized.StringCollection).Count];
              (kvp.Value as System.Collections.Specialized.StringCollection).CopyTo(sTemp, 0);
              string sCombined = String.Join("|", sTemp);
              key.SetValue(kvp.Key, sCombined);
            }
            else
              key.SetValue(kvp.Key, kvp.Value.ToString());
          }
          key.Close();
        }
      }
      catch (Exception ex)
      {
        ex.ToString();
        // After a failed save, the next getter runs Load and clears the cache, so unsaved
        // assignments are dropped and values come from the registry again.
        m_bLoaded = false;
      }
    }

    /// <summary>
    /// The default passed on the first read of a name is the one LoadSimple falls back to and the
    /// one that gets cached; later reads return the cached value without using their own default.
    /// </summary>
    object this[string settingname, object defaultvalue]
    {
      get
      {
        if (!m_bLoaded && !m_bLoading) Load();

        if (m_dicSettings.ContainsKey(settingname))
        {
          // A cached null, stored when a string setter receives null, reads as the caller's
          // default.
          if (m_dicSettings[settingname] == null)
            return defaultvalue;
          return m_dicSettings[settingname];
        }
        else
        {
          // On a cache miss the registry result, possibly the default itself, is stored, so the
          // registry is read at most once per name until the next Load.
          m_dicSettings[settingname] = LoadSimple(settingname, defaultvalue);
          if (m_dicSettings[settingname] == null)
            return defaultvalue;
          return m_dicSettings[settingname];
        }
      }
    }

    /// <summary>
    /// Events fire only after the cache has been loaded once; assignments made before any read are
    /// stored without raising them.
    /// </summary>
    object this[string settingname]
    {
      set
      {
        if (SettingChanging != null && m_bLoaded)
        {
          System.Configuration.SettingChangingEventArgs e =
            new System.Configuration.SettingChangingEventArgs(settingname, this.GetType().ToString(), settingname, value, false);
          SettingChanging(this, e);
        }
        // Only the cache changes here; nothing reaches the registry until Save.
        m_dicSettings[settingname] = value;
        if (PropertyChanged != null && m_bLoaded)
        {
          System.ComponentModel.PropertyChangedEventArgs e =
            new System.ComponentModel.PropertyChangedEventArgs(settingname);
          PropertyChanged(this, e);
        }
      }
    }
    #endregion

    #region Events
    private void PropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
    }

    private void SettingsLoadedEventHandler(object sender, System.Configuration.SettingsLoadedEventArgs e)
    {
    }

    private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e)
    {
    }

    private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }
    #endregion

    public override string ToString()
    {
      return base.ToString();
    }

  }
}
