/*
 * Holds regex filters for log lines, each with match, search and replace patterns that are
 * compiled as soon as they are set. load clears the list and fills it from the first
 * contextmenu.json found in the user data folder, the application folder or the working directory.
 * It falls back to nine built-in filters when no file is found or the JSON cannot be deserialized.
 * save serializes the list and prints it, formatted, to the console.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace syslogwin
{
	/// <summary>
	/// Event arguments that carry a cursor line number, read back through Line().
	/// </summary>
	public class myRichtTextBoxArgs : EventArgs
	{
		int cursorLineNumber;
		public myRichtTextBoxArgs(int l) { cursorLineNumber = l; }
		public int Line() { return cursorLineNumber; }
	}
	public class RegExFilter
	{
		string match;
		string search;
		string replace;
		Regex rxMatch;
		Regex rxSearch;
		Regex rxReplace;

		public string Caption;

		public string Match
		{
			get { return match; }
			// Compiling in the setter means an invalid or null pattern throws at assignment, not
			// later when a line is tested.
			set { match = value; rxMatch = new Regex(match, RegexOptions.Compiled); }
		}

		public string Search
		{
			get { return search; }
			set { search = value; rxSearch = new Regex(search, RegexOptions.Compiled); }
		}

		public string Replace
		{
			get { return replace; }
			set { replace = value; rxReplace = new Regex(replace, RegexOptions.Compiled); }
		}

		/// <summary>
		/// Match must have been set first, or rxMatch is still null.
		/// </summary>
		public bool IsMatch(string line)
		{
			return rxMatch.IsMatch(line);
		}
	}

	public class RegExFilterList
	{
		public RegExFilterList() { FilterList = new List<RegExFilter>(); }
		public string FilePath { get; set; }
		public List<RegExFilter> FilterList { get; set; }

		public void load()
		{
			FilterList.Clear();
			// FilePath is overwritten with the found path, or with null when no candidate exists.
			if ((FilePath = getFilePath()) != null) loadFromFile(FilePath);
			else loadDefaultList();
		}

		public void save()
		{
			JsonFormatter formatter = new JsonFormatter(Program.SerializeJSon(FilterList));
			Console.Write(formatter.Format());
		}

		private void loadDefaultList()
		{
			RegExFilter f;

			// In every default filter, the Replace template refers only to capture groups that its
			// Search pattern defines.
			f = new RegExFilter();
			f.Caption = "Filter Call SIP Commands";
			f.Match = "sip_isdn:";
			f.Search = ".*(sip_isdn:[^ ]*).*";
			f.Replace = "$1 .*SIPCMD";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call SIP Messages";
			f.Match = "sip_isdn:";
			f.Search = ".*(sip_isdn:[^ ]*).*";
			f.Replace = "$1 .*SIPMSG";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call DirectSIP Commands";
			f.Match = "fsip.*SIPCMD";
			f.Search = ".* fsip.* INFO...(.*).SIPCMD.*";
			f.Replace = " $1 .*SIPCMD";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call DirectSIP Messages";
			f.Match = "fsip.*SIPMSG";
			f.Search = ".*fsip.*DEBUG...(.*).SIPMSG.*";
			f.Replace = "$1 .*SIPMSG";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter DirectSIP Fax";
			f.Match = "fipMedia.*(FAX|T38)";
			f.Search = ".*fipMedia.(.*).(FAX|T38).*";
			f.Replace = @"fipMedia.$1.(FAX|T38)";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call SIP Commands + B-Channel";
			f.Match = "sip_isdn:";
			f.Search = ".*(sip_isdn:[^ ]*).*";
			f.Replace = "$1 .*(SIPCMD|BCHANNEL)";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call SIP Commands + B-Channel + State Machine";
			f.Match = "sip_isdn:";
			f.Search = ".*(sip_isdn:[^ ]*).*";
			f.Replace = "$1 .*(SIPCMD|BCHANNEL|<<<|>>>)";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call SIP Commands + State Machine";
			f.Match = "sip_isdn:";
			f.Search = ".*(sip_isdn:[^ ]*).*";
			f.Replace = "$1 .*(SIPCMD|<<<|>>>)";
			FilterList.Add(f);

			f = new RegExFilter();
			f.Caption = "Filter Call ISDN Commands";
			f.Match = "L3D.*<.*>";
			f.Search = @".* ISDN\[(\d+)\].*L3D.*<(.*)>.*";
			f.Replace = @"ISDN\[$1\].*L3D.*<$2>";
			FilterList.Add(f);
		}

		private string getFilePath()
		{
			string ctxFn = "contextmenu.json";
			string ctxFP;

			ctxFP = Program.GetUserDataPath() + "\\" + ctxFn;
			// Candidates are tried in order and the first existing one wins; the bare name falls
			// back to the current working directory.
			if (!FindFile(ctxFP))
			{
				ctxFP = Program.GetApplicationPath() + "\\" + ctxFn;
				if (!FindFile(ctxFP))
				{
					ctxFP = ctxFn;
					if (!FindFile(ctxFP))
					{
						return null;
					}
				}
			}

			return ctxFP;
		}

		private void loadFromFile(string filePath)
		{
			StringBuilder sb = new StringBuilder();
			// Read errors are outside the try and propagate to the caller; only a deserialization
			// failure falls back to the defaults.
			using (StreamReader sr = new StreamReader(filePath))
			{
				String line;
				while ((line = sr.ReadLine()) != null) sb.AppendLine(line);
			}

			try
			{
				// On success, this replaces the list object instead of filling the cleared one.
				FilterList = Program.DeserializeJSon<List<RegExFilter>>(sb.ToString());
			}
			catch
			{
				// Appends to FilterList, which load has just cleared, so the result is the default
				// set alone.
				loadDefaultList();
			}
		}

		protected bool FindFile(string path)
		{
			FileInfo fi = new FileInfo(path);
			// FileInfo.Exists is false for a directory, so a folder with this name is skipped.
			if (!fi.Exists) return false;

			return true;
		}
	}

}
