/*
 * Draws a row of buttons, one per leaderboard, and under it the selected leaderboard's headings
 * and entries in 100-pixel columns. The selection is an array index kept across frames. Close
 * calls drGUIs.ResetGUI.
 */
using UnityEngine;

/// <summary>
/// Shows one of the given leaderboards at a time, with a button for each to switch to it.
/// </summary>
public class drLeaderboardsGUI : IdrGUI
{
	private const int columnWidth = 100;
	private drLeaderboard[] leaderboards;
	/// <summary>
	/// Starting at 0, the first leaderboard shows until another button is pressed. If that slot is
	/// null, the not-fetched message shows instead.
	/// </summary>
	private int selected = 0;
	private Vector2 scrollPosition = Vector2.zero;

	public drLeaderboardsGUI(drLeaderboard[] leaderboards)
	{
		this.leaderboards = leaderboards;
	}

	public void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));
		GUILayout.BeginHorizontal();
		for (int i = 0; i < leaderboards.Length; i++)
		{
			// A null leaderboard gets no button but keeps its index, so each button still selects
			// its own array slot.
			if (leaderboards[i] != null && GUILayout.Button(leaderboards[i].name))
				selected = i;
		}
		GUILayout.EndHorizontal();

		// This guard also covers an empty array: 0 > 0 is false, so the message is shown instead
		// of an index error.
		drLeaderboard leaderboard = leaderboards.Length > selected ? leaderboards[selected] : null;
		if (leaderboard == null)
			GUILayout.Label("This leaderboard has not been fetched.");
		else
		{
			GUILayout.BeginHorizontal();
			drGUIs.ColumnHeading("Rank", columnWidth);
			drGUIs.ColumnHeading("Name", columnWidth);
			drGUIs.ColumnHeading("Score", columnWidth);
			// A leaderboard without a given value has an empty title here. The column is still
			// drawn, so the row cells stay under their headings.
			drGUIs.ColumnHeading(leaderboard.val1Name, columnWidth);
			drGUIs.ColumnHeading(leaderboard.val2Name, columnWidth);
			drGUIs.ColumnHeading(leaderboard.val3Name, columnWidth);
			GUILayout.EndHorizontal();
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			foreach (drLeaderboardEntry entry in leaderboard.entries)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(entry.rank.ToString(), GUILayout.Width(columnWidth));
				// drLeaderboardEntry's constructor always sets a user, so this cannot be null for
				// an entry built from a table.
				GUILayout.Label(entry.user.username, GUILayout.Width(columnWidth));
				GUILayout.Label(entry.score.ToString(), GUILayout.Width(columnWidth));
				GUILayout.Label(entry.val1, GUILayout.Width(columnWidth));
				GUILayout.Label(entry.val2, GUILayout.Width(columnWidth));
				GUILayout.Label(entry.val3, GUILayout.Width(columnWidth));
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		}
		if (GUILayout.Button("Close"))
			drGUIs.ResetGUI();
		GUILayout.EndArea();
	}
}
