/*
 * Fetches leaderboard metadata, pages of entries and single user entries, and posts scores,
 * keeping a static cache of drLeaderboard objects looked up by id. Entry fetches hand the returned
 * rows to CacheEntries, which first makes sure the leaderboard's info is cached through
 * FetchLeaderboard and then replaces that leaderboard's entries array. Each public fetch is an
 * IEnumerator meant to be run as a coroutine, with network work going through drWWW and
 * drClient.client.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drLeaderboards
{
	private static List<drLeaderboard> leaderboards = new List<drLeaderboard>();
	
	/// <summary>
	/// Holds only the most recently fetched single entry, whichever user it belongs to; each
	/// successful FetchEntry overwrites it.
	/// </summary>
	private static drLeaderboardEntry _userEntry = null;

	public static drLeaderboardEntry userEntry
	{
		get { return _userEntry; }
		private set { _userEntry = value; }
	}

    /// <summary>
    /// The shorter overloads default offset to 0 and friendsOnly to false and wait on the
    /// four-argument version.
    /// </summary>
    public static IEnumerator FetchEntries(int leaderboardId, int size)
	{
		yield return drClient.client.StartCoroutine(drLeaderboards.FetchEntries(leaderboardId, size, 0, false));
	}

	public static IEnumerator FetchEntries (int leaderboardId, int size, bool friendsOnly)
	{
		yield return drClient.client.StartCoroutine(drLeaderboards.FetchEntries(leaderboardId, size, 0, friendsOnly));
	}

	public static IEnumerator FetchEntries(int leaderboardId, int size, int offset)
	{
		yield return drClient.client.StartCoroutine(drLeaderboards.FetchEntries(leaderboardId, size, offset, false));
	}
	
	public static IEnumerator FetchEntries(int leaderboardId, int size, int offset, bool friendsOnly)
	{		
		drWWW www = new drWWW(drAPI.Call["FetchEntries"]);
		www.Add("leaderboardId", leaderboardId);
		www.Add("offset", offset);
		www.Add("size", size);
		www.Add("friends", friendsOnly);
		www.Add("platform", drClient.appPlatform);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			// Earlier entries for this leaderboard are replaced, not merged, so fetching a second
			// page discards the first.
			yield return CacheEntries(www.arrayList, leaderboardId);
		}
	}

	public static IEnumerator FetchUserCentricLeaderboard(int leaderboardId, int userId, int pageUp, int pageDown, bool friendsOnly)
	{
		drWWW www = new drWWW(drAPI.Call["FetchUserCentricLeaderboard"]);
		www.Add("leaderboardId", leaderboardId);
		www.Add("pageDown", pageDown);
		www.Add("pageUp", pageUp);
		www.Add("userId", userId);
		www.Add("friends", friendsOnly);
		www.Add("platform", drClient.appPlatform);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			// Replaces the cached entries with this user-centric page in the same way.
			yield return CacheEntries(www.arrayList, leaderboardId);
		}
	}

	public static IEnumerator FetchEntry(int leaderboardId)
	{
		// Reads drUsers.localUser.id directly, so the local user must already be fetched.
		yield return drClient.client.StartCoroutine(FetchEntry(leaderboardId, drUsers.localUser.id));
	}

	public static IEnumerator FetchEntry(int leaderboardId, int userId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchEntry"]);
		www.Add("leaderboardId", leaderboardId);
        www.Add("platform", drClient.appPlatform);
        www.Add("userId", userId);
		yield return www.Fetch();

		if (www.isSuccess && (www.hashtable != null))
		{
			userEntry = new drLeaderboardEntry(www.hashtable);
		}
	}

	public static IEnumerator FetchLeaderboard(int leaderboardId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchLeaderboardInfo"]);
		www.Add("leaderboardId", leaderboardId);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			drLeaderboard leaderboard = GetLeaderboard(leaderboardId);
			
			// Creates and caches the leaderboard on its first fetch; later fetches update the
			// existing object in place, so references held elsewhere stay valid.
			if (leaderboard == null)
			{
				leaderboard = new drLeaderboard(www.hashtable);
				leaderboards.Add(leaderboard);
			}
			else
				leaderboard.SetInfo(www.hashtable);
		}
	}

	public static IEnumerator PostScore(int leaderboardId, int score, params object[] vals)
	{
		drWWW www = new drWWW(drAPI.Call["PostScore"]);
		www.Add("leaderboardId", leaderboardId);
		www.Add("score", score);
		
		// At most three extra values are sent, as val1 to val3; a null keeps its slot, so vals
		// (null, 5) sends only val2 = 5.
		for(int i = 0; i < Mathf.Clamp(vals.Length, 0, 3); i++)
		{
			if (vals[i] != null)
				www.Add("val" + (i + 1), vals[i].ToString());
		}
		yield return www.Fetch();

		if (www.isSuccess)
		{
			// A result of 1 means the score was recorded; anything else means it did not beat the
			// user's existing record.
			if (System.Convert.ToInt32(www.result) == 1)
				drConsole.Log("Posted new score.");
			else
				drConsole.Log("Score was not recorded. Did not beat user record.");
		}
	}

    public static drLeaderboard GetLeaderboard(int leaderboardId)
	{
        foreach (drLeaderboard leaderboard in leaderboards)
        {
            if (leaderboard.id == leaderboardId)
                return leaderboard;
        }
        return null;
    }

	/// <summary>
	/// The returned array matches the input in order and length, with null wherever a leaderboard
	/// is not yet cached.
	/// </summary>
	public static drLeaderboard[] GetLeaderboards(params int[] leaderboardIds)
	{
		List<drLeaderboard> listLeaderboards = new List<drLeaderboard>(leaderboardIds.Length);

		foreach(int id in leaderboardIds)
		{
			drLeaderboard leaderboard = GetLeaderboard(id);
			listLeaderboards.Add(leaderboard);
		}
		return listLeaderboards.ToArray();
	}
	
	private static Coroutine CacheEntries(ArrayList result, int leaderboardId)
	{
		return drClient.client.StartCoroutine(CacheEntriesCoroutine(result, leaderboardId));
	}

	/// <summary>
	/// Entries need a cached leaderboard to attach to, so its info is fetched first and caching
	/// retried; if that fetch fails the entries are dropped.
	/// </summary>
	private static IEnumerator CacheEntriesCoroutine(ArrayList result, int leaderboardId)
	{
        drLeaderboard leaderboard = GetLeaderboard(leaderboardId);
        
        if (leaderboard == null)
        {
            drConsole.Log("Fetching information for leaderboard " + leaderboardId);
            // The recursive call below runs at most once more, because a cached leaderboard sends
            // it to the else branch.
            yield return drClient.client.StartCoroutine(FetchLeaderboard(leaderboardId));
            if (GetLeaderboard(leaderboardId) != null)
                yield return CacheEntries(result, leaderboardId);
        }
        else
        {
            List<drLeaderboardEntry> entries = new List<drLeaderboardEntry>(result.Count);

            // Each element of result must be a Hashtable; any other element type throws
            // InvalidCastException at the foreach cast.
            foreach (Hashtable entry in result)
            {
                entries.Add(new drLeaderboardEntry(entry));
            }

            leaderboard.entries = entries.ToArray();
            drConsole.Log("Loaded entries for leaderboard " + leaderboardId);
        }
	}
}
