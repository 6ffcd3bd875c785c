/*
 * Obtains single-use request tokens from the server. Callers must yield on Generate before calling
 * GetToken, because the token is stored only when the request returns.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public class drTokens
{
	private static string token = null;

	private static int _expiry = 300;
	
	//---------------------
	// Public Get Properties
	//---------------------	

	public static int expiry
	{
		get { return _expiry; }
		// Clamped to 0 through 1800 seconds; setting 3600 stores 1800.
		set { _expiry = Mathf.Clamp(value, 0, 1800); }
	}

	//---------------------
	// Methods - Public
	//---------------------

	public static Coroutine Generate()
    {
		return drClient.client.StartCoroutine(GenerateCoroutine());
	}

	private static IEnumerator GenerateCoroutine()
    {
        drWWW www = new drWWW(drAPI.Call["Generate"]);
		www.Add("expiry", expiry);
		yield return www.Fetch();
		if (www.isSuccess)
		{
			token = www.hashtable["token"].ToString();
            drConsole.Log("New Token generated. Expires in " + www.hashtable["expires"] + " seconds.");
		}
	}

	public static string GetToken()
	{
		// Clearing the field makes each token usable once; a second GetToken without a new
		// Generate returns null, as does one after a failed Generate.
		string oldToken = token;
		token = null;
		return oldToken;
	}
}
