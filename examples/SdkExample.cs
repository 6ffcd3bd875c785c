using UnityEngine;
using System.Collections;

/// <summary>
/// An example of the SDK in a game's scene, beside drClient: once the client is ready it awards an
/// achievement, posts a score and shows the leaderboards panel.
/// </summary>
public class SdkExample : MonoBehaviour
{
	public int achievementId = 1;
	public int leaderboardId = 274;
	public int score = 4200;
	private bool started = false;

	private void Update()
	{
		if (drClient.isReady && !started)
		{
			started = true;
			StartCoroutine(Run());
		}
	}

	private IEnumerator Run()
	{
		yield return StartCoroutine(drAchievements.Award(achievementId));
		drGUIs.ShowNotification("Achievement", drAchievements.latestAchievement == null ? "Not awarded" : drAchievements.latestAchievement.name);
		yield return StartCoroutine(drLeaderboards.PostScore(leaderboardId, score, "Sparrow", "4"));
		yield return StartCoroutine(drLeaderboards.FetchEntries(leaderboardId, 10));
		drGUIs.DisplayLeaderboards(drLeaderboards.GetLeaderboards(leaderboardId));
	}
}
