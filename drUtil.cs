/*
 * Collects shared helpers and state: server time, remaining API call count, a session query
 * fragment, date parsing, range normalisation, caller-name lookup, and a nested SHA-1 and
 * random-string helper. The fetch coroutines store their results in static fields that other code
 * reads after they finish, and FetchSession builds the session string from the server's reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class drUtil
{
	/// <summary>
	/// Set once when the class initialises, from whether the device supports render textures.
	/// </summary>
	public static bool hasPro = SystemInfo.supportsRenderTextures;

	public static string session = string.Empty;

	private static int _lastTimeCheck = 0;

	public static int lastTimeCheck
	{
		get { return _lastTimeCheck; }
		private set { _lastTimeCheck = value; }
	}

    private static int _apiCallsLeft;

	public static int apiCallsLeft
	{
		get { return _apiCallsLeft; }
		private set { _apiCallsLeft = value; }
	}

	public static IEnumerator FetchTime()
	{
		drWWW www = new drWWW(drAPI.Call["FetchTime"]);
		yield return www.Fetch();
		
		if (www.isSuccess)
		{
			// Only a positive result replaces lastTimeCheck, so a zero reply keeps the previous
			// value.
			if (System.Convert.ToInt32(www.result) > 0)
			{
                lastTimeCheck = System.Convert.ToInt32(www.result);
                drConsole.Log("Fetched server time " + lastTimeCheck);
			}
		}
	}

    public static IEnumerator FetchApiCallsLeft()
    {
        drWWW www = new drWWW(drAPI.Call["FetchApiCallsLeft"]);
        yield return www.Fetch();

        if (www.isSuccess)
        {
            apiCallsLeft = System.Convert.ToInt32(www.hashtable["count"]);
            drConsole.Log(apiCallsLeft + " API calls left for this user's session.");
        }
    }

	public static string GetMethod()
	{
		System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(0, true);
		// Frame 0 is this method and frame 1 its caller, so frame 2 is the caller's caller.
		System.Diagnostics.StackFrame frame = st.GetFrame(2);
		string methodName = frame.GetMethod().Name;
		// Inside a coroutine that frame is the iterator's MoveNext, which carries no useful name,
		// so an empty string is returned.
		if (methodName == "MoveNext")
			return string.Empty;
		return methodName;
	}

	public static Coroutine FetchSession(string username, string password)
	{
		return drClient.client.StartCoroutine(FetchSessionCoroutine(username, password));
    }

    private static IEnumerator FetchSessionCoroutine(string username, string password)
	{					
		drWWW www = new drWWW(drAPI.Call["FetchSession"]);
		
		www.Add("username", username);
		www.Add("password", password);

		yield return www.Fetch();

		if (www.isSuccess)
        {
			// Stored as a query-string fragment that begins with "&".
			session = "&_IDE_SESSION_ID=" + www.result.ToString();
			drConsole.Log("Session key fetched.");
		}
	}

	public static DateTime GetDateFromHashItem(object hashItem)
	{
		// A missing date maps to DateTime.MinValue, the value drAchievement reads as no date.
		if (hashItem == null)
			return DateTime.MinValue;
		
		// Text that is not a date throws FormatException.
		return DateTime.Parse(hashItem.ToString());
	}

	public static float Normalize(float number, float min, float max)
	{
		// Maps min to 0 and max to 1, so 15 in 10..20 gives 0.5; values outside the range give
		// results below 0 or above 1, and equal min and max divide by zero.
		return (number - min) / (max - min);
	}

	//---------------------
	// SHA1 Encryption Class
	//---------------------
	public static class Sha1
	{
		const string charPool = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
		
		public static string Encrypt(string strToEncrypt)
		{
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// ASCIIEncoding turns characters outside ASCII into '?' before hashing.
			byte[] bytes = encoding.GetBytes(strToEncrypt);
			System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			byte[] hash = sha1.ComputeHash(bytes);
			
			string output = string.Empty;
			for (int i = 0; i < hash.Length; i++)
			{
				// Each byte becomes two lowercase hex digits, so the 20-byte digest yields a
				// 40-character string.
				output += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
			}
			return output;
		}
		
		public static bool IsNumeric(string argument)
		{
			float i = 0;
			
			return float.TryParse(argument, out i);
		}
		
		public static string GetRandomString(int length)
		{
			var sb = new System.Text.StringBuilder();
			var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
			byte[] buffer = new byte[1];
			while (length > 0)
			{
				rng.GetBytes(buffer);
				// The pool has 62 characters, so bytes 248 to 255 are discarded; the remaining 248
				// values map four to each character, keeping the modulo uniform.
				if (buffer[0] >= charPool.Length * 4)
					continue;
				sb.Append(charPool[buffer[0] % charPool.Length]);
				length--;
			}
			return sb.ToString();
		}
	}
}
