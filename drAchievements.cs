using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Methods for managing and displaying achievements.
/// </summary>
public class drAchievements
{
	private static drAchievement _latestAchievement;
	
	/// <summary>
	/// Game's drAchievement array.
	/// </summary>
	private static drAchievement[] _gameAchievements = new drAchievement[0];
	
	/// <summary>
	/// Latest awarded achievement.
	/// </summary>
	public static drAchievement latestAchievement
	{
		get { return _latestAchievement; }
		private set { _latestAchievement = value; }
	}
	
	/// <summary>
	/// Gets the game's achievements.
	/// </summary>
	/// <value>
	/// Game's achievements.
	/// </value>
	public static drAchievement[] gameAchievements
	{
		get
		{
			return _gameAchievements;
		}
		private set
		{
			_gameAchievements = value;
		}
	}
	
	/// <summary>
	/// Awards the achievement to user.
	/// </summary>
	/// <param name='achievement'>The achivement to award.</param>
	public static Coroutine Award(drAchievement achievement)
	{
		// Returns the started Coroutine so callers can yield on it. drClient.client must already
		// be set by Awake, because every request runs as a coroutine on that component.
		return drClient.client.StartCoroutine(AwardCoroutine(achievement.id));
	}
	
	/// <summary>
	/// Awards the achievement to user.
	/// </summary>
	/// <param name='achievementId'>Id of the achievement to award.</param>
	public static IEnumerator Award(int achievementId)
	{
		// This overload is an IEnumerator, so nothing is sent until a caller yields it or starts
		// it.
		yield return drClient.client.StartCoroutine(AwardCoroutine(achievementId));
	}
	
	/// <summary>
	/// Standard coroutine version of drAchievements.Award.
	/// </summary>
	private static IEnumerator AwardCoroutine(int achievementId)
	{
		drWWW www = new drWWW(drAPI.Call["Award"]);
		www.Add("achievementId", achievementId);
		
		yield return www.Fetch();
		if(www.isSuccess)
		{
			// latestAchievement is replaced only on success, so a failed award leaves the previous
			// value in place.
			latestAchievement = new drAchievement(www.hashtable);
			drConsole.Log("Awarded achievement: " + latestAchievement.name);
		}
	}
	
	/// <summary>
	/// Unawards the achievement from user.
	/// </summary>
	/// <param name='achievement'>The achievement to unaward.</param>
	public static Coroutine Unaward(drAchievement achievement)
	{
		return drClient.client.StartCoroutine(UnawardCoroutine(achievement.id));
	}
	
	public static IEnumerator Unaward(int achievementId)
	{
		yield return drClient.client.StartCoroutine(UnawardCoroutine(achievementId));
	}
	
	private static IEnumerator UnawardCoroutine(int achievementId)
	{
		drWWW www = new drWWW(drAPI.Call["Unaward"]);
		www.Add("achievementId", achievementId);
		
		yield return www.Fetch();
		if(www.isSuccess)
		{
			drConsole.Log("Unawarded achievement: " + achievementId);
		}
	}
	
	/// <summary>
	/// Fetches the local user's achievements.
	/// </summary>
	public static IEnumerator FetchAchievements()
	{
		yield return drClient.client.StartCoroutine(FetchAchievements(null));
	}
	
	/// <summary>
	/// Fetches the user's achievements.
	/// </summary>
	/// <param name='userId'>User id.</param>
	public static IEnumerator FetchAchievements(int? userId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchAchievements"]);
		
		// With no userId the field is left out, and the request is made for the local user.
		if(userId != null)
		{
			www.Add("userId", userId);
		}
		
		yield return www.Fetch();
		
		if(www.isSuccess)
		{
			drAchievement[] achievements = ProcessAchievements(www.arrayList);
			if(userId != null)
			{
				drConsole.Log("Fetched achievements for user " + userId);
				drUser user = drUsers.GetUser((int)userId);
				// If the user is not yet in the drUsers cache, the fetched achievements are
				// discarded.
				if(user == null)
				{
					drConsole.Log("Unable to set user's achievements. User " + userId + " hasn't been fetched from the server yet.", LogType.Error);
					yield break;
				}
				user.achievements = achievements;
			}
			else
			{
				drConsole.Log("Fetched achievements for local user.");
				// This requires the local user to have been fetched first.
				drUser user = drUsers.localUser;
				user.achievements = achievements;
			}
		}
	}
	
	/// <summary>
	/// Fetches the game's achievements.
	/// </summary>
	public static IEnumerator FetchGameAchievements()
	{
		drWWW www = new drWWW(drAPI.Call["FetchGameAchievements"]);
		yield return www.Fetch();
		if(www.isSuccess)
		{
			gameAchievements = ProcessAchievements(www.arrayList);
			drConsole.Log("Fetched Game Achievements");
		}
	}
	
	/// <summary>
	/// Convenience method. Gets the achievement with the specified id.
	/// </summary>
	/// <returns>
	/// Achievement, if it exists, else null.
	/// </returns>
	/// <param name='achievementId'>Achievement id.</param>
	public static drAchievement GetAchievement(int achievementId)
	{
		// This is a linear scan. gameAchievements stays empty until FetchGameAchievements
		// succeeds, so any lookup before then returns null.
		foreach(drAchievement achievement in gameAchievements)
		{
			if(achievement.id == achievementId)
			{
				return achievement;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Convenience method. Gets the specified achievements.
	/// </summary>
	/// <returns>
	/// List of achievements.
	/// </returns>
	/// <param name='achievementIds'>Achievement ids.</param>
	public static drAchievement[] GetAchievements(params int[] achievementIds)
	{
		List<drAchievement> achievements = new List<drAchievement>(achievementIds.Length);
		foreach(int id in achievementIds)
		{
			drAchievement achievement = GetAchievement(id);
			// Unknown ids add null entries, so the output stays aligned with the input. For
			// example, ids {3, 99} give {achievement 3, null} when 99 is unknown.
			achievements.Add(achievement);
		}
		
		return achievements.ToArray();
	}
	
	/// <summary>
	/// Converts results into usable array of drAchievements.
	/// </summary>
	/// <returns>
	/// Achievements.
	/// </returns>
	/// <param name='result'>
	/// ArrayList. www.result as ArrayList.
	/// </param>
	private static drAchievement[] ProcessAchievements(ArrayList result)
	{
		List<drAchievement> achievements = new List<drAchievement>(result.Count);
		// foreach casts each element to Hashtable and throws InvalidCastException if an element is
		// anything else.
		foreach(Hashtable hashtable in result)
		{
			drAchievement achievement = new drAchievement(hashtable);
			achievements.Add(achievement);
		}
		
		return achievements.ToArray();
	}
}
