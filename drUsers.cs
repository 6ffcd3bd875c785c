/*
 * Fetches user profiles and friend lists from the server and caches drUser objects in a static
 * list. The first user added is treated as the local user, so the plain FetchUser call, which
 * sends no userId, has to complete before any other user is cached. Friend fetches attach their
 * results to localUser, and FetchImage works only for users already cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drUsers
{
	private static List<drUser> users = new List<drUser>();

    public static drUser localUser
    {
        get
        {
            // Null until the first profile is cached.
            if (users.Count == 0)
                return null;
            return users[0];
        }
    }

	//---------------------
	// Public Methods
	//---------------------

	public static IEnumerator FetchUser()
	{
		yield return drClient.client.StartCoroutine(FetchUser(null));
	}

	public static IEnumerator FetchUser(int? userId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchUser"]);
		
		// A cached user ends the coroutine before any request, so this never refreshes an existing
		// profile.
		if (userId != null)
		{
			if (GetUser(userId.Value)!= null)
			{
				drConsole.Log("User " + userId + " already cached. Fetch cancelled.");
				yield break;
			}
			www.Add("userId", userId);
		}

        www.Add("platform", drClient.appPlatform);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			ParseUser(www.hashtable);
		}
	}

	public static IEnumerator FetchAppFriends()
	{
		// Makes sure localUser exists before friends are attached to it.
		if (localUser == null)
			yield return drClient.client.StartCoroutine(FetchUser());

		drWWW www = new drWWW(drAPI.Call["FetchAppFriends"]);
        www.Add("platform", drClient.appPlatform);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			if (www.arrayList.Count == 0)
			{
				drConsole.Log("You have no app friends");
				yield break;
			}

			foreach (Hashtable friend in www.arrayList)
			{
				drUser newUser = new drUser(friend);
				// Friends already cached are not added to the list twice, but each one is still
				// passed to AddAppFriend.
				if (GetUser(newUser.id) == null)
					users.Add(newUser);
				localUser.AddAppFriend(newUser);
			}

			// Not set when the friend list is empty, because the yield break above ends the
			// coroutine first.
			localUser.hasFetchedFriends = true;
		}
	}

	public static IEnumerator FetchAllFriends()
	{
		drWWW www = new drWWW(drAPI.Call["FetchAllFriends"]);
        www.Add("platform", drClient.appPlatform);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			if (www.arrayList.Count == 0)
			{
				drConsole.Log("You have no friends");
				yield break;
			}
			
			foreach (Hashtable friend in www.arrayList)
			{
				Hashtable platformProfile = friend["platformProfile"] as Hashtable;
				// Reads localUser without fetching it, so FetchUser must have run first.
				localUser.AddSocialNetworkFriend(platformProfile);
			}
		}
	}

	public static IEnumerator FetchImage(int userId)
	{
		drUser user = GetUser(userId);
		
		if (user == null)
		{
			drConsole.Log("Cannot fetch image for user " + userId + "; this uuser has not been fetched yet");
			yield break;
		}	

		yield return user.FetchImage();
	}

	public static void ParseUser(Hashtable profile)
	{
        if (profile["userId"] == null)
        {
            drConsole.Log("Error: drProfiles.ParseUserProfile(): Bad profile given");
            return;
        }

        int userId = System.Convert.ToInt32(profile["userId"]);
        drUser user = GetUser(userId);
		// A profile for an already cached id is ignored, not merged.
		if (user == null)
		{
			user = new drUser(profile);
			users.Add(user);
			drConsole.Log("Fetched profile " + profile["userId"].ToString());
		}		
	}

    public static drUser GetUser(int userId)
	{
		foreach (drUser user in users)
		{
			if (user.id == userId)
				return user;
		}
		return null;
	}

	/// <summary>
	/// Uncached ids give null entries, in input order.
	/// </summary>
	public static drUser[] GetUsers(params int[] userIds)
	{
		List<drUser> listUsers = new List<drUser>(userIds.Length);

		foreach(int id in userIds)
		{
			drUser user = GetUser(id);
			listUsers.Add(user);
		}
		return listUsers.ToArray();
	}
}
