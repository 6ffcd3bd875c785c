using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Class that handles save and loading of data.
/// </summary>
public class drDataStore
{
	/// <summary>
	/// Saves the specified data.
	/// </summary>
	/// <param name='userData'>
	/// Any serializable C# object.
	/// </param>
	public static Coroutine Save(object userData)
	{ 
		return Save(null, userData);
	}
	
	/// <summary>
	/// Saves the specified user data.
	/// </summary>
	/// <param name='userId'>
	/// Use drUsers.localUser.id if you are using SolvoBex.
	/// </param>
	/// <param name='userData'>
	/// Any serializable C# object.
	/// </param>
	public static Coroutine Save(int? userId, object userData)
	{
		// Data is JSON-encoded here. SaveString sends its string exactly as given.
		string encodedData = drJSON.JsonEncode(userData);
		return drClient.client.StartCoroutine(SaveString(userId, encodedData));
	}
	
	/// <summary>
	/// Raw string save. Careful with long strings.
	/// </summary>
	public static IEnumerator SaveString(int? userId, string saveData)
	{
		drWWW www = new drWWW(drAPI.Call["SaveString"]);
		www.Add("data", saveData);
		// With no userId the field is left out, and the save applies to the local user.
		if(userId != null)
		{
			www.Add("userId", (int)userId);
		}
		
		yield return www.Fetch();
		if(www.isSuccess)
		{
			// The server reports success as 1, and any other value is logged as a failure.
			if (Convert.ToInt32(www.result) == 1)
			{
				drConsole.Log("Saved data for user " + userId);
			}
			else
			{
				drConsole.Log("Could not save data for user " + userId);
			}
		}
	}
	
	/// <summary>
	/// Gets the local user's data.
	/// </summary>
	/// <returns>
	/// The user.
	/// </returns>
	public static IEnumerator Load()
	{
		yield return drClient.client.StartCoroutine(Load(null));
	}
	
	/// <summary>
	/// Gets the data for the user.
	/// </summary>
	public static IEnumerator Load(int? userId)
	{
		drWWW www = new drWWW(drAPI.Call["Load"]);
		if(userId != null)
		{
			www.Add("userId", (int)userId);
		}

		yield return www.Fetch();
		if(www.isSuccess)
		{
			// An empty result means nothing is stored, and user.data is left unchanged.
			if(www.result.ToString().Length < 1)
			{
				drConsole.Log("You have no data to load");
				yield break;
			}
			
			if(userId != null)
			{
				// The user must already be in the drUsers cache.
				drUser user = drUsers.GetUser((int)userId);
				user.data = www.result.ToString();
			}
			else
			{
				drUser user = drUsers.localUser;
				user.data = www.result.ToString();
			}
			
			drConsole.Log("Loaded your data: " + www.result.ToString());
		}
	}
	
	/// <summary>
	/// Clears the local user's data.
	/// </summary>
	public static IEnumerator Clear()
	{
		drWWW www = new drWWW(drAPI.Call["Clear"]);
		yield return www.Fetch();
		if(www.isSuccess)
		{
			// The local copy is cleared only when the server confirms with 1.
			if (Convert.ToInt32(www.result) == 1)
			{
				drUsers.localUser.ClearData();
				drConsole.Log("Cleared your data.");
			}
			else
			{
				drConsole.Log("You have no data to load");
			}
		}	
	}
}
