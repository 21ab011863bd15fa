/*
 * Keeps a list of named search patterns stored as JSON in a file named searchlist.json. load()
 * empties the list and asks getFilePath for the first existing copy in the user data folder, the
 * application data folder, the application folder or the working directory, in that order.
 * loadFromFile parses that file, or the embedded resource copy if reading or parsing fails. save()
 * writes the list to the user data folder, which load checks first. Lookups scan the list in order
 * and return the first hit or null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BrareMex.Syslog.SyslogWin.Properties;

namespace BrareMex.Syslog.SyslogWin {
  public class SearchEntry {
    /// <summary>
    /// Entries built by this constructor start as favorites; the other two constructors start them
    /// as non-favorites.
    /// </summary>
    public SearchEntry() {
      this.Favorite = true;
    }

    /// <summary>
    /// Name and Pattern get the same text, so the entry displays as its pattern.
    /// </summary>
    public SearchEntry(String pattern) {
      this.Name = this.Pattern = pattern;
      this.Favorite = false;
    }

    public SearchEntry(String name, String pattern) {
      this.Name = name;
      this.Pattern = pattern;
      this.Favorite = false;
    }

    public bool Favorite { get; set; }
    public String Name { get; set; }
    public String Pattern { get; set; }

    /// <summary>
    /// Display text falls back from Name to Pattern to an empty string.
    /// </summary>
    public override String ToString() {
      if (this.Name != null) return this.Name;
      if (this.Pattern != null) return this.Pattern;
      return "";
    }
  }

  public class RecentSearches {
    public String FilePath { get; set; }
    public List<SearchEntry> SearchList { get; set; }

    public RecentSearches() {
      this.SearchList = new List<SearchEntry>();
    }

    public void load() {
      this.SearchList.Clear();
      // When no file exists anywhere, the list stays empty; no default list is loaded here.
      if ((this.FilePath = this.getFilePath()) != null) {
        this.loadFromFile(FilePath);
      }
    }

    public void save() {
      Trace.Write(Program.SerializeJSon(this.SearchList));

      String filename = "searchlist.json";
      try {
        using (StreamWriter writer = File.CreateText(Path.Combine(Program.GetUserDataPath(true), filename))) {
          writer.Write(Program.SerializeJSon(this.SearchList));
          writer.Close();
        }
      } catch (Exception ex) {
        try {
          using (StreamWriter writer = File.CreateText(Path.Combine(Program.GetApplicationDataPath(true), filename))) {
            writer.Write(Program.SerializeJSon(this.SearchList));
            writer.Close();
          }
        } catch {
          MessageBox.Show(ex.Message);
        }
      }
    }

    private String getFilePath() {
      String filename = "searchlist.json";
      String path = Path.Combine(Program.GetUserDataPath(false), filename);
      if (!this.FindFile(path)) {
        path = Path.Combine(Program.GetApplicationDataPath(false), filename);
        if (!this.FindFile(path)) {
          path = Path.Combine(Program.GetApplicationPath(), filename);
          if (!this.FindFile(path)) {
            path = filename;
            if (!this.FindFile(path)) return null;
          }
        }
      }
      return path;
    }

    private void loadFromFile(string filePath) {
      try {
        using (var reader = new StreamReader(filePath))
          this.SearchList = Program.DeserializeJSon<List<SearchEntry>>(reader.ReadToEnd());
      } catch {
        try {
          this.SearchList = Program.DeserializeJSon<List<SearchEntry>>(Resources.searchlist_json);
        } catch {
        }
      }
    }

    /// <summary>
    /// Relative paths are resolved against the current working directory.
    /// </summary>
    protected bool FindFile(string path) {
      var fi = new FileInfo(path);

      if (!fi.Exists) return false;

      if (!Path.IsPathRooted(path)) {
        path = Path.Combine(fi.FullName, path);
      }
      return true;
    }

    /// <summary>
    /// The first favorite in list order is the default; null when none is a favorite.
    /// </summary>
    public SearchEntry GetDefaultSearchEntry() {
      foreach (SearchEntry entry in this.SearchList)
        if (entry.Favorite)
          return entry;
      return null;
    }

    public SearchEntry GetSearchEntry(String pattern) {
      foreach (SearchEntry entry in this.SearchList)
        if (entry.Pattern == pattern)
          return entry;
      return null;
    }

  }
}
