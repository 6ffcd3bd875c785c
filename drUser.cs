using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A user's profile, with the achievements, data and friends fetched for it.
/// </summary>
public class drUser
{
	private int _id;
	private string _username = string.Empty;
	private string _imageUrl = string.Empty;
	private Texture2D _image;
	private drAchievement[] _achievements = new drAchievement[0];
	private string _data = string.Empty;
	private List<drUser> _appFriends = new List<drUser>();
	private List<Hashtable> _socialNetworkFriends = new List<Hashtable>();
	private bool _hasFetchedFriends = false;

	//---------------------
	// Public Get Properties
	//---------------------

	public int id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public string username
	{
		get { return _username; }
		private set { _username = value; }
	}

	public string imageUrl
	{
		get { return _imageUrl; }
		private set { _imageUrl = value; }
	}

	public Texture2D image
	{
		get { return _image; }
		private set { _image = value; }
	}

	public drAchievement[] achievements
	{
		get { return _achievements; }
		set { _achievements = value; }
	}

	/// <summary>
	/// The user's stored data as drDataStore loaded it.
	/// </summary>
	public string data
	{
		get { return _data; }
		set { _data = value; }
	}

	public drUser[] appFriends
	{
		get { return _appFriends.ToArray(); }
	}

	/// <summary>
	/// Platform profiles of the user's friends on the social network, players of the game or not.
	/// </summary>
	public Hashtable[] socialNetworkFriends
	{
		get { return _socialNetworkFriends.ToArray(); }
	}

	public bool hasFetchedFriends
	{
		get { return _hasFetchedFriends; }
		set { _hasFetchedFriends = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drUser(Hashtable profile)
	{
		id = System.Convert.ToInt32(profile["userId"]);
		username = profile["username"] == null ? string.Empty : profile["username"].ToString();
		imageUrl = profile["image"] == null ? string.Empty : profile["image"].ToString();
	}

	//---------------------
	// Methods - Public
	//---------------------

	public void ClearData()
	{
		data = string.Empty;
	}

	/// <summary>
	/// A friend already in the list by id is not added again.
	/// </summary>
	public void AddAppFriend(drUser friend)
	{
		foreach (drUser appFriend in _appFriends)
		{
			if (appFriend.id == friend.id)
				return;
		}
		_appFriends.Add(friend);
	}

	public void AddSocialNetworkFriend(Hashtable platformProfile)
	{
		if (platformProfile != null)
			_socialNetworkFriends.Add(platformProfile);
	}

	public Coroutine FetchImage()
	{
		return drClient.client.StartCoroutine(FetchImageCoroutine());
	}

	//---------------------
	// Coroutines
	//---------------------

	private IEnumerator FetchImageCoroutine()
	{
		// As with achievement icons, a loaded image is not fetched again.
		if (image != null || imageUrl.Length == 0)
			yield break;

		drRoutines.Begin();
		WWW www = new WWW(imageUrl);
		yield return www;
		drRoutines.End();

		if (www.error != null)
			drConsole.Log("Error: drUser.FetchImageCoroutine(): " + www.error);
		else
		{
			image = www.texture;
			UnityEngine.Object.DontDestroyOnLoad(image);
			drConsole.Log("Loaded image for user " + username);
		}
	}

	public override string ToString()
	{
		return "User " + id + ": " + username;
	}
}
