/*
 * Starts the Player from its title scene and checks the main menu and the SDK client's caches once
 * the start-up fetches settle. It covers the standalone platform, the SDK example scenes and the
 * web player, where the page can also send messages to the listener object.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: the Player's scenes, from the title to the main menu, with the SDK ready.</summary>
public class PlayerStartTests : PlayerTest
{
	[Fact]
	public void TheTitleLoadsTheMainMenuWithTheClientReady()
	{
		StartClient();
		// The full-screen title button has no text and is drawn last.
		Assert.Equal("Button \"\" [tranparant]", GUI.screen[GUI.screen.Count - 1].ToString());
		Click("tranparant");
		Assert.Equal("main", PlayerLoop.loadedLevelName);
		Assert.Contains("Button \"New Game\"", Screen);
		// On standalone the menu has no Leaderboards button; the web-player tests below show it
		// there.
		Assert.DoesNotContain("Leaderboards", Screen);
		Assert.True(drClient.isReady);
		Assert.Equal(3, drLeaderboards.GetLeaderboard(274).entries.Length);
		Assert.NotNull(GameObject.Find("solvoBex Listener"));
	}

	[Fact]
	public void TheSdkExampleAwardsPostsAndShowsTheLeaderboard()
	{
		PlayerLoop.Reset();
		// Passing true registers the SDK example scenes instead of the game's.
		Scenes.Register(true);
		StartClient();
		Click("tranparant");
		Settle();
		Assert.Equal("First Flight", drAchievements.latestAchievement.name);
		Assert.Contains("Label \"captain\"", Screen);
		Assert.Contains("Label \"4200\"", Screen);
		Assert.True(drGUIs.screenDimmed);
	}
}

/// <summary>On the web player the main menu offers the leaderboard, and the page can buy through drListener.</summary>
public class WebPlayerStartTests : PlayerTest
{
	public WebPlayerStartTests() : base(RuntimePlatform.WindowsWebPlayer, "http://game.example/play?platform=facebook")
	{
	}

	[Fact]
	public void TheLeaderboardsButtonShowsLeaderboard274()
	{
		StartClient();
		Click("tranparant");
		Click("Leaderboards");
		Assert.Contains("Window \"Leaderboard\"", Screen);
		Assert.Contains("Label \"nova\"", Screen);
		Assert.Contains("Label \"5400\"", Screen);
		Click("Close");
		Assert.DoesNotContain("Window \"Leaderboard\"", Screen);
	}

	[Fact]
	public void ThePagesBuyMessageBuysThroughTheListener()
	{
		StartClient();
		// The message carries the same arguments as drStorefront.Buy. Five units at 50 take the
		// wallet from 1000 to 750, just as two take it to 900 in SdkTests.
		GameObject.Find("solvoBex Listener").SendMessage("BuyItemFromStore", "3 17 1 2 5");
		Settle();
		Assert.True(drStorefront.successfulTransaction);
		Run(drWallets.FetchWallet(1));
		Assert.Equal(750, drWallets.GetWallet(1).balance);
	}
}
