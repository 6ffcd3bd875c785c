/*
 * Holds one achievement's id, name, description, score, award date and icon, built either from a
 * server Hashtable or from explicit values. Every constructor path ends in the six-argument one,
 * which stores the fields and then starts an icon download on the shared drClient.client coroutine
 * runner, so drClient.client must exist before any achievement is created. The download fills icon
 * later, and iconLoaded turns true once it arrives.
 */
using UnityEngine;
using System.Collections;
using System;

public class drAchievement : IdrData
{
	private int _id;
    private string _name = string.Empty;
    private string _description = string.Empty;
	private string _iconUrl;
	private int _score;
	private DateTime _dateAwarded;
	private Texture2D _icon;
	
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

	public string description
    {
        get { return _description; }
        private set { _description = value; }
	}

	public string iconUrl
	{
		get { return _iconUrl; }
		private set { _iconUrl = value; }
	}

	public int score
	{
		get { return _score; }
        private set { _score = value; }
	}
	
	public DateTime dateAwarded
	{
		get { return _dateAwarded; }
		set { _dateAwarded = value; }
	}

	public Texture2D icon
	{
		get { return _icon; }
		set { _icon = value; }
	}

	public bool iconLoaded
	{
		get { return (icon != null); }
	}
	
	public bool hasDate
	{
		// DateTime.MinValue marks "no date"; the five-argument constructor and a null "date" entry
		// both produce it.
		get { return (dateAwarded != DateTime.MinValue); }
	}
	
	//---------------------
	// Constructors
	//---------------------
	
	public drAchievement(Hashtable achievement) : this(
                int.Parse(achievement["id"].ToString()),
                achievement["name"].ToString(),
                achievement["description"].ToString(),
                achievement["icon"].ToString(),
                int.Parse(achievement["score"].ToString()),
                drUtil.GetDateFromHashItem(achievement["date"])
            )
	{
	}
	
	public drAchievement(int id, string name, string description, string iconUrl, int score) : this(id, name, description, iconUrl, score, DateTime.MinValue)
	{
	}
	
	public drAchievement(int id, string name, string description, string iconUrl, int score, DateTime date)
	{
		this.id = id;

        this.name = name;

        this.description = description;

		this.iconUrl = iconUrl;
		
		this.score = score;
		
		this.dateAwarded = date;

		FetchIcon();
	}

	//---------------------
	// Methods - Public
	//---------------------

	public Coroutine FetchIcon()
	{
		return drClient.client.StartCoroutine(FetchIconCoroutine());
    }

    //---------------------
    // Coroutines
    //---------------------

    private IEnumerator FetchIconCoroutine()
    {
        // Skips the request when an icon is already set, so calling FetchIcon again after a
        // successful load makes no network call.
        if (icon == null)
        {
            WWW www = new WWW(iconUrl);
            yield return www;

            // On error icon stays null, so iconLoaded remains false and a later FetchIcon call
            // tries the download again.
            if (www.error != null)
                drConsole.Log("Error: drAchievement.FetchIconCoroutine(): " + www.error);
            else
            {
                icon = www.texture;
                // Marks the texture to survive scene loads, so loading a new scene does not
                // destroy it while this object still references it.
                UnityEngine.Object.DontDestroyOnLoad(icon);
                drConsole.Log("Loaded icon for achievement " + name);
            }
        }
    }

    public override string ToString()
    {
        string sText = string.Empty;
        // Produces text such as "Name: Gold; Description: Win; Score: 10", with no separator after
        // the score.
        sText += "Name: " + name + "; ";
        sText += "Description: " + description + "; ";
        sText += "Score: " + score;
        return sText;
    }

    public bool Equals(drAchievement achievement)
    {
        if (achievement == null)
            return false;

        // Equality is by id only; name, score and date are ignored, and a null argument is never
        // equal.
        return (achievement.id == id);
    }
}
