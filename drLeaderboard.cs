/*
 * Holds one leaderboard's id, name and the titles of its three extra value columns, read from a
 * decoded JSON Hashtable. It also holds the entries array that other code fills.
 */
using System.Collections;

/// <summary>
/// A leaderboard's information and its latest fetched entries.
/// </summary>
public class drLeaderboard
{
	private int _id;
	private string _name = string.Empty;
	private string _val1Name = string.Empty;
	private string _val2Name = string.Empty;
	private string _val3Name = string.Empty;
	/// <summary>
	/// This starts as an empty array, so drLeaderboardsGUI can loop over it before any entries are
	/// fetched.
	/// </summary>
	private drLeaderboardEntry[] _entries = new drLeaderboardEntry[0];

	//---------------------
	// Public Get Properties
	//---------------------

	public int id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public string name
	{
		get { return _name; }
		private set { _name = value; }
	}

	public string val1Name
	{
		get { return _val1Name; }
		private set { _val1Name = value; }
	}

	public string val2Name
	{
		get { return _val2Name; }
		private set { _val2Name = value; }
	}

	public string val3Name
	{
		get { return _val3Name; }
		private set { _val3Name = value; }
	}

	public drLeaderboardEntry[] entries
	{
		get { return _entries; }
		// Unlike the other properties, this setter is public. Entries are replaced from outside,
		// while the information changes only through SetInfo.
		set { _entries = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drLeaderboard(Hashtable info)
	{
		SetInfo(info);
	}

	//---------------------
	// Methods - Public
	//---------------------

	/// <summary>
	/// Replaces the information; the entries stay.
	/// </summary>
	public void SetInfo(Hashtable info)
	{
		// drJSON decodes numbers as long, so they are converted rather than cast. A missing id
		// gives 0, and a value outside the int range throws OverflowException.
		id = System.Convert.ToInt32(info["leaderboardId"]);
		name = ValueOf(info, "name");
		val1Name = ValueOf(info, "val1Name");
		val2Name = ValueOf(info, "val2Name");
		val3Name = ValueOf(info, "val3Name");
	}

	private static string ValueOf(Hashtable hashtable, string key)
	{
		// A missing or null key gives an empty string, never null, and a number comes back as its
		// text, such as 5 giving "5".
		return hashtable[key] == null ? string.Empty : hashtable[key].ToString();
	}
}
