using UnityEngine;
using System.Collections;

/// <summary>
/// Handles all the GUI display methods.
/// </summary>
public class drGUIs
{
	private const int guiDepth = -1000;
	public const float fadeDuration = 0.3f;
	private const float faderMax = 0.8f;
	/// <summary>
	/// The dim runs between 0 and faderMax (0.8), so the screen never goes fully black.
	/// </summary>
	private static drFader fader = new drFader(fadeDuration, 0, faderMax);
	public static Texture2D fadeTexture;
	
	private static IdrGUI guiToDisplay;
	
	/// <summary>
	/// Is a notification visible?
	/// </summary>
	public static bool notificationVisible
	{
		get
		{
			// Counts drNotification components on the client object. Each ShowNotification call
			// adds one.
			if(drClient.client.GetComponents<drNotification>().Length == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
	
	/// <summary>
	/// Is the screen dimmed?
	/// </summary>
	public static bool screenDimmed
	{
		get
		{
			return fader.fadedIn;
		}
	}
	
	/// <summary>
	/// Display the GUI. Should be called in OnGUI only.
	/// </summary>
	public static void OnGUI()
	{
		// Nothing is drawn while no GUI is set or the dim is fully out.
		if(guiToDisplay == null || fader.alpha == 0)
		{
			return;
		}
		
		if(drClient.guiSkin != null)
		{
			GUI.skin = drClient.guiSkin;
		}
		
		// The panel's alpha is rescaled against faderMax, so it follows the dim's progress rather
		// than its 0.8 cap.
		float normalizedAlpha = drUtil.Normalize(fader.alpha, 0, faderMax);
		GUI.color = new Color(1, 1, 1, normalizedAlpha);
		// Saves the caller's depth and restores it after drawing.
		int tempDepth = GUI.depth;
		GUI.depth = guiDepth;
		guiToDisplay.OnGUI();
		// Tinting black by the fader alpha turns the 1x1 texture into the translucent dim.
		GUI.color = new Color(0,0,0,fader.alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		GUI.depth = tempDepth;
	}
	
	/// <summary>
	/// Displays drAchievementsGUI. Will only show unawarded achievements if bool is set, otherwise shows all achievements.
	/// </summary>
	/// <param name='awardedOnly'>
	/// If set to <c>true</c> awarded only.
	/// </param>
	public static void DisplayAchievements(bool awardedOnly)
	{
		// The fade is not awaited. The GUI is set right away and fades in along with the dim.
		DimScreen();
		guiToDisplay = new drAchievementsGUI(awardedOnly);
	}
	
	/// <summary>
	/// Displays drLeaderboardGUI for the supplied leaderboard.
	/// </summary>
	/// <param name='leaderboard'>
	/// The leaderboard to display.
	/// </param>
	public static void DisplayLeaderboards(params drLeaderboard[] leaderboards)
	{
		DimScreen();
		guiToDisplay = new drLeaderboardsGUI(leaderboards);
	}
	
	public static void DisplayStores(drWallet wallet, params drStore[] stores)
	{
		DimScreen();
		guiToDisplay = new drStoresGUI(wallet, stores);
	}
	
	/// <summary>
	/// Resets the GUI. You need to call this after you're done viewing a GUI.
	/// </summary>
	public static Coroutine ResetGUI()
	{
		return drClient.client.StartCoroutine(ResetGUICoroutine());
	}
	
	private static IEnumerator ResetGUICoroutine()
	{
		// guiToDisplay is cleared only after the fade-out finishes, so the panel fades away
		// instead of vanishing.
		yield return UndimScreen();
		guiToDisplay = null;
	}
	
	/// <summary>
	/// Dims the screen. Used when you want to focus the player's attention to a IDrGUI like drAchievementsGUI.
	/// </summary>
	public static Coroutine DimScreen()
	{
		return fader.FadeIn();
	}
	
	/// <summary>
	/// Bring the screen back to normal alpha.
	/// </summary>
	public static Coroutine UndimScreen()
	{
		return fader.FadeOut();
	}
	
	public static void ColumnHeading(string title)
	{
		ColumnHeading(title, null);
	}
	
	public static void ColumnHeading(string title, int? width)
	{
		// A null width lets the heading take its layout width. The flexible spaces on both sides
		// centre the label.
		if(width != null)
		{
			GUILayout.BeginHorizontal(GUILayout.Width((float)width));
		}
		else
		{
			GUILayout.BeginHorizontal();
		}
		GUILayout.FlexibleSpace();
		GUILayout.Label(title);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// Shows a notification.
	/// </summary>
	public static drNotification ShowNotification(string title, string message)
	{
		return ShowNotification(title, message, null);
	}
	
	/// <summary>
	/// Shows a notification.
	/// </summary>
	public static drNotification ShowNotification(string title, string message, Texture2D icon)
	{
		// Every call adds a separate component, and RemoveNotification removes them all.
		drNotification notification = drClient.client.gameObject.AddComponent<drNotification>();
		notification.SetInfo(title, message, icon, false);
		return notification;
	}
	
	/// <summary>
	/// Hides any notification that is currently being displayed.
	/// </summary>
	public static void RemoveNotification()
	{
		foreach(drNotification notification in drClient.client.GetComponents<drNotification>())
		{
			notification.Remove();
		}
	}
}
