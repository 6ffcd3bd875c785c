/*
 * Opens drGUIs' panels by calling their Display methods after fetching the data they show. It then
 * reads what drClient.OnGUI drew once the loop settles. Close is shared by the tests: it presses a
 * panel's Close button and requires both the dim overlay and the button to be gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>drGUIs' panels and notifications, drawn by drClient.OnGUI in the player loop.</summary>
public class PanelTests : PlayerTest
{
	public PanelTests()
	{
		StartClient();
	}

	private static void Close()
	{
		Click("Close");
		Assert.False(drGUIs.screenDimmed);
		Assert.DoesNotContain(GUI.screen, c => c.text == "Close");
	}

	[Fact]
	public void TheAchievementsPanelShowsOnlyAwardedOnesAndCloses()
	{
		// Only achievement 2 is awarded, so the awarded-only panel lists Trader and not First
		// Flight. Each entry's image is drawn as a label holding its address.
		Run(drAchievements.Award(2));
		Run(drAchievements.FetchAchievements());
		drGUIs.DisplayAchievements(true);
		Settle();
		Assert.True(drGUIs.screenDimmed);
		Assert.Contains(GUI.screen, c => c.text == "Trader");
		Assert.DoesNotContain(GUI.screen, c => c.text == "First Flight");
		Assert.Contains(GUI.screen, c => c.kind == "Label" && c.text == "https://api.example/api/images/achievements/2.png");
		Close();

		// Passing false lists all of the game's achievements, awarded or not.
		drGUIs.DisplayAchievements(false);
		Settle();
		Assert.Contains(GUI.screen, c => c.text == "First Flight");
	}

	[Fact]
	public void TheLeaderboardsPanelShowsEntriesAndSwitchesBoards()
	{
		Run(drLeaderboards.FetchEntries(275, 10));
		drGUIs.DisplayLeaderboards(drLeaderboards.GetLeaderboards(274, 275));
		Settle();
		Assert.Contains("Label \"nova\"", Screen);
		Assert.Contains("Label \"5400\"", Screen);
		Assert.Contains("Label \"Ship\"", Screen);
		// Switching tabs changes the board shown: nova's row goes and a 12 appears.
		Click("games played");
		Assert.DoesNotContain("Label \"nova\"", Screen);
		Assert.Contains("Label \"12\"", Screen);
		Close();
	}

	[Fact]
	public void TheStoresPanelBuysWithTheWalletIntoTheStoresLocker()
	{
		Run(drWallets.FetchWallet(1));
		Run(drStorefront.FetchStore(3));
		drGUIs.DisplayStores(drWallets.GetWallet(1), drStorefront.GetStores(3));
		Settle();
		Assert.Contains("Label \"Price: 120\"", Screen);
		Assert.Contains("Label \"Balance: 1000\"", Screen);
		// Index 1 presses the second Buy button on screen. Its price of 120 takes the balance from
		// 1000 to 880 and puts the hull plates into locker 2.
		Click("Buy", 1);
		Assert.Contains("Label \"Bought Hull Plate.\"", Screen);
		Assert.Contains("Label \"Balance: 880\"", Screen);
		Run(drLockers.FetchLocker(2));
		Assert.Equal(2, drLockers.GetLocker(2).slots.Single().quantity);
		Close();
	}

	[Fact]
	public void ANotificationShowsUntilRemovedOrItsTimeIsOver()
	{
		drGUIs.ShowNotification("Well done", "You traded.");
		PlayerLoop.RunFrame();
		Assert.True(drGUIs.notificationVisible);
		Assert.Contains("Label \"You traded.\"", Screen);
		drGUIs.RemoveNotification();
		PlayerLoop.RunFrame();
		Assert.False(drGUIs.notificationVisible);
		Assert.DoesNotContain("You traded.", Screen);

		drGUIs.ShowNotification("Again", "Later.");
		// A notification stays until displayTime has passed: half a second before that it still
		// shows, and half a second after it is gone.
		PlayerLoop.RunFor(drNotification.displayTime - 0.5f);
		Assert.True(drGUIs.notificationVisible);
		PlayerLoop.RunFor(1f);
		Assert.False(drGUIs.notificationVisible);
	}
}
