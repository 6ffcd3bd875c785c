using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One request to the platform's API: the added fields are posted with the game's version id and
/// secret key, and the session when one is set, and the JSON answer is decoded.
/// </summary>
public class drWWW
{
	private string _url;
	private WWWForm form = new WWWForm();
	private bool _isSuccess = false;
	private object _result;

	//---------------------
	// Public Get Properties
	//---------------------

	public string url
	{
		get { return _url; }
		private set { _url = value; }
	}

	/// <summary>
	/// True when the request went through and the server answered with success.
	/// </summary>
	public bool isSuccess
	{
		get { return _isSuccess; }
		private set { _isSuccess = value; }
	}

	/// <summary>
	/// The decoded "result" of the answer.
	/// </summary>
	public object result
	{
		get { return _result; }
		private set { _result = value; }
	}

	public Hashtable hashtable
	{
		get { return result as Hashtable; }
	}

	public ArrayList arrayList
	{
		get { return result as ArrayList; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drWWW(string url)
	{
		this.url = url;
	}

	//---------------------
	// Methods - Public
	//---------------------

	/// <summary>
	/// Adds a field; bools are sent as true or false, null as an empty string.
	/// </summary>
	public void Add(string name, object value)
	{
		if (value is bool)
			form.AddField(name, (bool)value ? "true" : "false");
		else
			form.AddField(name, value == null ? string.Empty : value.ToString());
	}

	public Coroutine Fetch()
	{
		// Counted at once, so drRoutines is not ready from the moment a request starts.
		drRoutines.Begin();
		return drClient.client.StartCoroutine(FetchCoroutine());
	}

	//---------------------
	// Coroutines
	//---------------------

	private IEnumerator FetchCoroutine()
	{
		form.AddField("versionId", drClient.versionId.ToString());
		form.AddField("secretKey", drClient.secretKey);
		WWW www = new WWW(url + "?format=json" + drUtil.session, form);
		yield return www;

		drRoutines.End();
		if (www.error != null)
		{
			drConsole.Log("Error: drWWW.Fetch(): " + url + ": " + www.error + " " + www.text, LogType.Error);
			yield break;
		}

		Hashtable answer;
		try
		{
			answer = drJSON.JsonDecode(www.text) as Hashtable;
		}
		catch (Exception e)
		{
			drConsole.Log("Error: drWWW.Fetch(): " + url + ": bad answer: " + e.Message, LogType.Error);
			yield break;
		}

		if (answer == null || !true.Equals(answer["success"]))
		{
			drConsole.Log("Error: drWWW.Fetch(): " + url + ": " + (answer == null ? www.text : answer["error"]), LogType.Error);
			yield break;
		}

		result = answer["result"];
		isSuccess = true;
	}
}
