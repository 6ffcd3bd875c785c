/*
 * Builds one ranked row from a decoded entry Hashtable. Rank and score become ints, the nested
 * "user" table becomes a drUser, and val1 to val3 are kept as text.
 */
using System.Collections;

/// <summary>
/// One ranked score on a leaderboard, with the user who posted it and up to three extra values.
/// </summary>
public class drLeaderboardEntry
{
	private int _rank;
	private int _score;
	private drUser _user;
	private string _val1 = string.Empty;
	private string _val2 = string.Empty;
	private string _val3 = string.Empty;

	//---------------------
	// Public Get Properties
	//---------------------

	public int rank
	{
		get { return _rank; }
		private set { _rank = value; }
	}

	public int score
	{
		get { return _score; }
		private set { _score = value; }
	}

	public drUser user
	{
		get { return _user; }
		private set { _user = value; }
	}

	public string val1
	{
		get { return _val1; }
		private set { _val1 = value; }
	}

	public string val2
	{
		get { return _val2; }
		private set { _val2 = value; }
	}

	public string val3
	{
		get { return _val3; }
		private set { _val3 = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drLeaderboardEntry(Hashtable entry)
	{
		rank = System.Convert.ToInt32(entry["rank"]);
		// A fractional score is rounded to even by Convert.ToInt32, so 2.5 becomes 2, and a
		// missing score gives 0.
		score = System.Convert.ToInt32(entry["score"]);
		// A missing "user" casts to null, and drUser's constructor then throws when it reads
		// "userId". An existing entry therefore always has a user.
		user = new drUser((Hashtable)entry["user"]);
		// An absent value keeps its empty-string default, so GUI labels never get null.
		if (entry["val1"] != null) val1 = entry["val1"].ToString();
		if (entry["val2"] != null) val2 = entry["val2"].ToString();
		if (entry["val3"] != null) val3 = entry["val3"].ToString();
	}
}
