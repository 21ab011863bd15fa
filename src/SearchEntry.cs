/// <summary>
/// Pairs a search pattern with an optional display name and a favorite flag; ToString prefers the
/// name, then the pattern.
/// </summary>
public class SearchEntry
{
	/// <summary>
	/// Only this constructor marks the entry as a favorite.
	/// </summary>
	public SearchEntry() { Favorite=true; }
	public SearchEntry(string pattern) { Pattern=pattern; Favorite=false; }
	public SearchEntry(string name, string pattern) { Name=name; Pattern=pattern; Favorite=false; }
	public bool Favorite { get; set; }
	public string Name { get; set; }
	public string Pattern { get; set; }
	public override string ToString()
	{
		if (Name != null) return Name;
		else if (Pattern != null) return Pattern;
		return "";
	}
}
