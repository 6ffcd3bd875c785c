/*
 * Draws the achievement list each OnGUI frame in the middle 80% of the screen, one row per entry
 * of drAchievements.gameAchievements with its icon, name, description and score. Close calls
 * drGUIs.ResetGUI.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the game's achievements, or only those the local user was awarded.
/// </summary>
public class drAchievementsGUI : IdrGUI
{
	private bool awardedOnly;
	/// <summary>
	/// GUILayout redraws the list every frame and BeginScrollView returns the moved position, so
	/// the position has to be stored here between frames.
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero;

	public drAchievementsGUI(bool awardedOnly)
	{
		this.awardedOnly = awardedOnly;
	}

	public void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));
		drGUIs.ColumnHeading(awardedOnly ? "Awarded Achievements" : "Achievements");
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		foreach (drAchievement achievement in drAchievements.gameAchievements)
		{
			// The skip happens before BeginHorizontal, so each frame's Begin and End calls stay
			// paired. Each check scans the user's whole list.
			if (awardedOnly && !IsAwarded(achievement))
				continue;
			GUILayout.BeginHorizontal();
			GUILayout.Label(achievement.icon, GUILayout.Width(64), GUILayout.Height(64));
			GUILayout.BeginVertical();
			GUILayout.Label(achievement.name);
			GUILayout.Label(achievement.description);
			GUILayout.EndVertical();
			GUILayout.Label(achievement.score.ToString(), GUILayout.Width(60));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		if (GUILayout.Button("Close"))
			drGUIs.ResetGUI();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Awarded means in the local user's fetched achievements.
	/// </summary>
	private static bool IsAwarded(drAchievement achievement)
	{
		// With no local user or no fetched list, nothing counts as awarded, so awardedOnly shows
		// an empty list.
		if (drUsers.localUser == null || drUsers.localUser.achievements == null)
			return false;
		foreach (drAchievement awarded in drUsers.localUser.achievements)
		{
			if (awarded.Equals(achievement))
				return true;
		}
		return false;
	}
}
