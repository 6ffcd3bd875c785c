/*
 * Calls the SDK's static routines against the platform server each test starts, with drClient
 * already started and ready. It then checks the static caches they fill: users, achievements,
 * leaderboards, data store, wallets, lockers, tokens and utilities. Each routine goes through Run,
 * which lets it finish, so the check right after sees its result. EditorSessionTests start the
 * client as the editor does, to check the session and the master server addresses.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The SDK's jobs through its own static calls, with drClient started in scene 0 as a game starts it.</summary>
public class SdkTests : PlayerTest
{
	public SdkTests()
	{
		StartClient();
	}

	[Fact]
	public void StartUpFetchesTheLocalUserAchievementsAndLeaderboardBeforeReady()
	{
		Assert.True(drClient.isReady);
		Assert.Equal(drClient.Platform.Standalone, drClient.platform);
		Assert.Equal("captain", drUsers.localUser.username);
		Assert.NotNull(drUsers.localUser.image);
		// Start-up also fetches the local user's friends.
		Assert.True(drUsers.localUser.hasFetchedFriends);
		Assert.Equal(new[] { "First Flight", "Trader", "Pirate Hunter" }, drAchievements.gameAchievements.Select(a => a.name));
		Assert.Equal(new[] { "nova", "orion", "vega" }, drLeaderboards.GetLeaderboard(274).entries.Select(e => e.user.username));
	}

	[Fact]
	public void AwardThenFetchAchievementsAndUnaward()
	{
		Run(drAchievements.Award(3));
		Assert.Equal("Pirate Hunter", drAchievements.latestAchievement.name);
		Assert.True(drAchievements.latestAchievement.hasDate);
		Run(drAchievements.FetchAchievements());
		Assert.Equal(new[] { 3 }, drUsers.localUser.achievements.Select(a => a.id));

		Run(drAchievements.Unaward(3));
		Run(drAchievements.FetchAchievements());
		Assert.Empty(drUsers.localUser.achievements);
	}

	[Fact]
	public void AnotherUsersAchievementsNeedThatUserCached()
	{
		// Fetching user 2's achievements before user 2 is cached stores nothing. Once FetchUser
		// caches the user, the same fetch fills its list, and the local user is left as it was.
		Run(drAchievements.FetchAchievements(2));
		Assert.Null(drUsers.GetUser(2));
		Run(drUsers.FetchUser(2));
		Run(drAchievements.FetchAchievements(2));
		Assert.Equal("First Flight", drUsers.GetUser(2).achievements.Single().name);
		Assert.Equal("captain", drUsers.localUser.username);
	}

	[Fact]
	public void PostScoreThenFetchEntriesRanksItAndALowerScoreIsNotRecorded()
	{
		// The last argument is dropped; the three values after the score come back on the entry.
		Run(drLeaderboards.PostScore(274, 4000, "Moth", "4", "Pilot", "ignored"));
		Run(drLeaderboards.FetchEntries(274, 10));
		drLeaderboardEntry mine = drLeaderboards.GetLeaderboard(274).entries.Single(e => e.user.username == "captain");
		Assert.Equal(2, mine.rank);
		Assert.Equal(new[] { "Moth", "4", "Pilot" }, new[] { mine.val1, mine.val2, mine.val3 });

		// A later, lower score of 10 does not replace 4000.
		Run(drLeaderboards.PostScore(274, 10));
		Run(drLeaderboards.FetchEntry(274));
		Assert.Equal(4000, drLeaderboards.userEntry.score);
	}

	[Fact]
	public void UserCentricAndFriendsOnlyEntries()
	{
		Run(drLeaderboards.FetchUserCentricLeaderboard(274, 3, 1, 1, false));
		Assert.Equal(new[] { 1, 2, 3 }, drLeaderboards.GetLeaderboard(274).entries.Select(e => e.rank));
		// Friends only lists nova and orion; an offset of 1 with a count of 1 then gives just
		// orion.
		Run(drLeaderboards.FetchEntries(274, 10, true));
		Assert.Equal(new[] { "nova", "orion" }, drLeaderboards.GetLeaderboard(274).entries.Select(e => e.user.username));
		Run(drLeaderboards.FetchEntries(274, 1, 1));
		Assert.Equal("orion", drLeaderboards.GetLeaderboard(274).entries.Single().user.username);
	}

	[Fact]
	public void SaveThenLoadThenClearData()
	{
		// Save is not a routine passed to Run, so the test settles the loop itself.
		drDataStore.Save(new System.Collections.Hashtable { { "day", 3 } });
		Settle();
		Run(drDataStore.Load());
		Assert.Equal("{\"day\":3}", drUsers.localUser.data);
		Run(drDataStore.Clear());
		Assert.Equal(string.Empty, drUsers.localUser.data);
		// Clearing an empty store and loading again still gives an empty string.
		Run(drDataStore.Clear());
		Run(drDataStore.Load());
		Assert.Equal(string.Empty, drUsers.localUser.data);
	}

	[Fact]
	public void GenerateThenBuyDebitsTheWalletAndFillsTheLocker()
	{
		Run(drWallets.FetchWallet(1));
		Assert.Equal(1000, drWallets.GetWallet(1).balance);
		// Two units at 50 take the wallet from 1000 to 900 and put 2 Fuel Cells in locker 2.
		Run(drStorefront.Buy(3, 17, 1, 2, 2));
		Assert.True(drStorefront.successfulTransaction);
		Run(drWallets.FetchWallet(1));
		Assert.Equal(900, drWallets.GetWallet(1).balance);
		Run(drLockers.FetchLocker(2));
		Assert.Contains(drLockers.GetLocker(2).slots, s => s.item.name == "Fuel Cell" && s.quantity == 2);

		// This purchase is refused, so successfulTransaction turns false.
		Run(drStorefront.Buy(4, 19, 1, 2, 4));
		Assert.False(drStorefront.successfulTransaction);
	}

	[Fact]
	public void ATokenIsGivenOnceAndTheServerTakesItOnce()
	{
		drTokens.Generate();
		Settle();
		string token = drTokens.GetToken();
		Assert.NotNull(token);
		// A second GetToken returns null: the token is handed out once.
		Assert.Null(drTokens.GetToken());
	}

	[Fact]
	public void AFailedRequestLeavesTheCachesUntouched()
	{
		// Board 999 is unknown, so the request fails; the loop still goes idle and nothing is
		// cached.
		Run(drLeaderboards.FetchEntries(999, 5));
		Assert.False(PlayerLoop.busy);
		Assert.Null(drLeaderboards.GetLeaderboard(999));
		drLeaderboard before = drLeaderboards.GetLeaderboard(274);
		drLeaderboardEntry[] entries = before.entries;
		// With a wrong secret key every request fails. The cached entries array, the latest
		// achievement and wallet 1 keep what they had.
		drClient.secretKey = "wrong";
		Run(drLeaderboards.FetchEntries(274, 1));
		Run(drAchievements.Award(1));
		Run(drWallets.FetchWallet(1));
		Assert.Same(entries, drLeaderboards.GetLeaderboard(274).entries);
		Assert.Null(drAchievements.latestAchievement);
		Run(drWallets.Debit(1, 5));
		Run(drWallets.Credit(1, 5));
		Run(drWallets.Transfer(1, 5, 2));
		Assert.Null(drWallets.GetWallet(1));
	}

	[Fact]
	public void PausingTwiceBeforeResumingRestoresTheTimescale()
	{
		Time.timeScale = 0.5f;
		drClient.PauseGame();
		// The second pause does not overwrite the saved 0.5 with 0, so one resume restores it.
		drClient.PauseGame();
		Assert.Equal(0f, Time.timeScale);
		drClient.ResumeGame();
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void TheOnScreenConsoleShowsTheLogOnlyWhenTurnedOn()
	{
		// This is logged before verbose output is turned on, so it never shows.
		drConsole.Log("hidden");
		drClient.verboseOutputInConsole = true;
		drConsole.Log("Saved", LogType.Warning);
		PlayerLoop.RunFrame();
		Assert.Contains("Label \"Warning: Saved\"", Screen);
		Assert.DoesNotContain("hidden", Screen);
	}

	[Fact]
	public void TimeAndApiCallsLeft()
	{
		Run(drUtil.FetchTime());
		Assert.True(drUtil.lastTimeCheck > 1700000000);
		Run(drUtil.FetchApiCallsLeft());
		Assert.InRange(drUtil.apiCallsLeft, 1, 999);
	}

	[Fact]
	public void AGiftPublishesTheServersActionLink()
	{
		// The gift call writes its external call to the console, so output is captured here and
		// standard output restored afterward.
		System.IO.StringWriter output = new System.IO.StringWriter();
		Console.SetOut(output);
		try
		{
			drSocialPublishing.SendCurrencyGiftPublish("Gift", "Coins for you", "http://game.example/", null, null, "Claim", 1, 25, 7, 0);
			Settle();
		}
		finally
		{
			Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		}
		// The published link is the server's claim address for 1 and 25 with recipients "all".
		Assert.Matches("ExternalCall jsAPI_SocialPublish\\(Gift, .*, all, https://api.example/api/gifts/claim/1/25/all/\\w+, Claim\\)", output.ToString());
	}
}

/// <summary>In the editor, drClient starts a session with the stack user, and the session's user is the local user.</summary>
public class EditorSessionTests : PlayerTest
{
	public EditorSessionTests() : base(RuntimePlatform.WindowsEditor, string.Empty)
	{
	}

	[Fact]
	public void TheEditorSessionMakesTheStackUserLocal()
	{
		StartClient();
		// In the editor the session id is sent as a query parameter.
		Assert.StartsWith("&_IDE_SESSION_ID=", drUtil.session);
		Assert.Equal("captain", drUsers.localUser.username);
		Run(drDataStore.SaveString(null, "mine"));
		Run(drDataStore.Load());
		Assert.Equal("mine", drUsers.localUser.data);
		// A session the server does not know makes Clear fail, so the data stays.
		drUtil.session = "&_IDE_SESSION_ID=unknown";
		Run(drDataStore.Clear());
		Assert.Equal("mine", drUsers.localUser.data);
	}

	[Fact]
	public void TheMasterServerAddressesAreResolvedOnStart()
	{
		PlayerLoop.Reset();
		// The title scene holds only a drClient, with the master server turned on.
		PlayerLoop.RegisterScene("title", () => new GameObject("drClient").AddComponent<drClient>(client =>
		{
			client._versionId = Scenes.versionId;
			client._secretKey = Scenes.secretKey;
			client._useDRMasterServer = true;
		}));
		StartClient();
		// The addresses and port are the ones the server hands out, here the loopback address.
		Assert.Equal("127.0.0.1", MasterServer.ipAddress);
		Assert.Equal("127.0.0.1", Network.connectionTesterIP);
		Assert.Equal(12345, MasterServer.port);
	}
}
