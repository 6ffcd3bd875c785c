/*
 * Plays scene "main" by clicking buttons by their text or style name, letting each click settle,
 * then checking the drawn screen and GameStateCS's static fields. The private helpers build on
 * each other. NewGame reaches the first news. TravelToMarket or GoHome moves on from there, and
 * EndGame starts with GoHome. Several tests write GameStateCS fields directly between clicks
 * (clock, cash, health, event chances) to reach a state quickly. The clicks that follow then act
 * on exactly those values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs as a player plays them: clicks on GuiCS's screens in scene "main".</summary>
public class GameFlowTests : PlayerTest
{
	/// <summary>From the title through New Game, a game type and the free ship to the first news.</summary>
	private void NewGame(string gameType)
	{
		StartClient();
		// The title screen's full-screen button has no text, so it is clicked by its style name;
		// it leads to the main menu.
		Click("tranparant");
		Click("New Game");
		Click(gameType);
		Click("Play");
	}

	private static void GoHome()
	{
		Click("Embark");
		Click("Star Shipping Inc.");
		Click("Stay at Star Shipping Inc.");
	}

	/// <summary>Refuels on the last day with this much cash, which ends the game.</summary>
	private static void EndGame(int cash)
	{
		GoHome();
		// The clock becomes 3 * 720 + 100 = 2260, well past the third 720-unit day. In a Quick
		// Game the refuel from here is the last one, so the next two clicks end the game instead
		// of starting a new day.
		GameStateCS.GameTime = 3 * 720 + 100;
		GameStateCS.playerShip.cash = cash;
		Click("End game");
		Click("End the game ?");
	}

	private static void Slide(float value)
	{
		// GUI.Slide only sets the slider value. The two frames let the game take the value up and
		// redraw, so the label and confirm button that the next Click or Screen reads carry the
		// new amount.
		GUI.Slide(value);
		PlayerLoop.RunFrame();
		PlayerLoop.RunFrame();
	}

	/// <summary>Leaves the first news and travels to market 0 with the given event.</summary>
	private static void TravelToMarket(GameStateCS.GameEventType travelEvent)
	{
		Click("Embark");
		// A fresh table has every chance at zero; only the wanted event is set to 1. That event is
		// then the only one the trip can draw, so the test does not hang on random rolls.
		GameStateCS.eventChances = new int[(int)GameStateCS.GameEventType.last];
		GameStateCS.eventChances[(int)travelEvent] = 1;
		Click(GameStateCS.locationNames[0]);
		Click("Travel to " + GameStateCS.locationNames[0]);
		Click("Continue");
	}

	[Fact]
	public void NewGameGoesThroughGameTypeAndShipSelectionToTheFirstNews()
	{
		StartClient();
		Click("tranparant");
		Click("New Game");
		// Empty-text buttons, such as the full-screen one, are filtered out so only the three game
		// types are compared, in the order drawn.
		Assert.Equal(new[] { "Tutorial", "Quick Game", "Long Game" }, GUI.screen.Where(c => c.kind == "Button" && c.text != string.Empty).Select(c => c.text));
		Click("Long Game");
		Assert.Contains("Label \"Choose Your Ship\" [shipSelectHeader]", Screen);
		Click("Play");
		Assert.Contains("Label \"Welcome to Star Shipping Inc.\"", Screen);
		Assert.Contains("Label \"10\" [customStyles[28]]", Screen);
		// A new game starts with 20 space chips; the shop test spends all 20 and the game-over
		// test adds 5.
		Assert.Equal(20, GameStateCS.Credits.credits);
	}

	[Fact]
	public void TravelThenBuyAndSellAtAColony()
	{
		NewGame("Quick Game");
		TravelToMarket(GameStateCS.GameEventType.noEvent);
		Assert.Contains("Label \"Safely arrived at destination.\"", Screen);
		Assert.Equal(0, GameStateCS.currentLocation);
		Assert.True(GameStateCS.GameTime > 0);
		Click("Continue");

		int price = GameStateCS.commoditiesPriceLocatoinMatrix[0, 0];
		Click("Buy");
		Slide(5);
		// The confirm text shows the count times the market's price: at a price of 30 it reads
		// "for ‡150".
		Assert.Contains("Buy 5 " + GameStateCS.commoditiesNames[0] + " for ‡" + (5 * price), Screen);
		Click("customStyles[10]");
		Assert.Equal(5, GameStateCS.inventoryCommodities[0]);
		// A Quick Game starts with 1000 cash, so cash falls by exactly the five units' cost.
		Assert.Equal(1000 - 5 * price, GameStateCS.playerShip.cash);

		Click("Sell");
		Slide(2);
		Click("customStyles[10]");
		Assert.Equal(3, GameStateCS.inventoryCommodities[0]);
		// Selling two at the same market refunds 2 * price, leaving 1000 - 3 * price, as if only
		// three had been bought.
		Assert.Equal(1000 - 3 * price, GameStateCS.playerShip.cash);
		// Every layout group opened while drawing these screens was also closed.
		Assert.Equal(0, GUI.unbalancedLayouts);
	}

	[Fact]
	public void AnEncounterIsFoughtOnTheWay()
	{
		NewGame("Quick Game");
		TravelToMarket(GameStateCS.GameEventType.enemy);
		Assert.Contains("Button \"Fight\"", Screen);
		Assert.Contains("Button \"Flee\"", Screen);
		Click("Fight");
		// The event drawn for the trip is kept in GameStateCS.travelEvent; the result screen shows
		// the first line of its outcome text.
		GameStateCS.GameEventEnemy enemy = (GameStateCS.GameEventEnemy)GameStateCS.travelEvent;
		Assert.Contains(enemy.OutcomeText(enemy.outcome).Split('\n')[0], Screen);
		Click("Continue");
		Assert.Equal(0, GameStateCS.currentLocation);
	}

	[Fact]
	public void RefuelingStartsANewDayWithNewsAndTheBankAndRepairServeTheShip()
	{
		NewGame("Quick Game");
		GoHome();
		GameStateCS.GameTime = 300;
		GameStateCS.playerShip.shipHealth = 90;

		Click("Repair");
		Slide(4);
		// 4% for ‡60 is 15 per percent, so health goes from 90 to 94 and cash from 1000 to 940.
		Click("Repair 4% of the ship for ‡60");
		Assert.Equal(94, GameStateCS.playerShip.shipHealth);
		Assert.Equal(940, GameStateCS.playerShip.cash);

		Click("Bank");
		Click("Deposit");
		Slide(500);
		Click("Deposit ‡500");
		// The 500 deposit lands as 490: a 2% fee of 10 is kept.
		Assert.Equal(490, GameStateCS.playerShip.cashInBank);
		Click("Loan");
		Slide(1000);
		Click("Borrow ‡1000");
		// Borrowing 1000 books 1150 of debt, 15% on top.
		Assert.Equal(1150, GameStateCS.playerShip.debt);
		Click("customStyles[23]", 0);

		Click("Refuel");
		Click("Are you sure you're ready to refuel?");
		Assert.NotEqual(GameStateCS.NewsType.firstNews, GameStateCS.todaysNews.newsType);
		Click("Finish Refueling. Back to Hangar.");
		// Refueling moves the clock to the start of the next day, 720 + 1 = 721. It also adds 5%
		// interest: 1150 * 1.05 = 1207.5, kept as 1207.
		Assert.Equal(721, GameStateCS.GameTime);
		Assert.Equal(1207, GameStateCS.playerShip.debt);
		Assert.Contains("Button \"Travel\" [customStyles[7]]", Screen);
	}

	[Fact]
	public void TheShopSellsAnUpgradeForSpaceChips()
	{
		NewGame("Quick Game");
		GoHome();
		Click("Shop");
		Click("Nano Cargo Crates");
		Assert.Contains("Label \"+40 storage spaces\" [inGameStoreInfoRed]", Screen);
		Click("Zip Compressor Installment");
		Click("Buy");
		// The upgrade raises the hold to 75 and costs all 20 starting chips; it is cargo item 3 in
		// the achivement record.
		Assert.Equal(75, GameStateCS.playerShip.totalSize);
		Assert.Equal(0, GameStateCS.Credits.credits);
		Assert.True(GameStateCS.achivements.storeCargo[3]);
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.buyShop]);
		Click("Zip Compressor Installment");
		Assert.Contains("Label \"Owned\" [inGameStoreBuyButtonIdle]", Screen);
	}

	[Fact]
	public void TheLastRefuelEndsTheGameWithScoreRankAndChips()
	{
		NewGame("Quick Game");
		// Cash of 6000 with no debt shows a score of 5000 and a 5-chip reward, taking chips from
		// 20 to 25. The 5000 is also stored as the high score.
		EndGame(6000);
		Assert.Contains("Label \"Out of fuel packs.\" [GameOverLabel]", Screen);
		Assert.Contains("Label \"5000\" [ScoreData]", Screen);
		Assert.Contains("Label \"+5\" [GameOverData]", Screen);
		Assert.Equal(25, GameStateCS.Credits.credits);
		Assert.Equal(5000, PlayerPrefs.GetInt("High Score"));
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.Finished]);
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.rank9]);
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.norepair]);
		Click("Main Menu");
		// A finished game leaves nothing to resume, so the main menu offers no Resume Game.
		Assert.DoesNotContain("Resume Game", Screen);
	}

	[Fact]
	public void AGameSavedOnQuitResumesInTheNextRun()
	{
		NewGame("Quick Game");
		TravelToMarket(GameStateCS.GameEventType.noEvent);
		Click("Continue");
		string market = GameStateCS.locationNames[0];
		int gameTime = GameStateCS.GameTime;
		// Quitting saves the game; one frame lets the quit run.
		Application.Quit();
		PlayerLoop.RunFrame();

		// These three calls rebuild statics, the loop and the scenes as a new process would. Only
		// what the quit wrote to the prefs file carries the game over.
		ResetStatics();
		PlayerLoop.Reset();
		Scenes.Register(false);
		StartClient();
		Click("tranparant");
		Click("Resume Game");
		// The resumed run has the same market names, clock and location as before the quit.
		Assert.Equal(market, GameStateCS.locationNames[0]);
		Assert.Equal(gameTime, GameStateCS.GameTime);
		Assert.Equal(0, GameStateCS.currentLocation);
		Assert.Contains("Label \"" + market + "\" [OrangeBigLabel]", Screen);
	}

	[Fact]
	public void OnTheWebTheFinalScoreIsPostedToLeaderboard274()
	{
		// On the web player with this page address, the final score is also posted to leaderboard
		// 274.
		Settings.platform = RuntimePlatform.WindowsWebPlayer;
		Settings.srcValue = "http://game.example/play?platform=facebook";
		NewGame("Quick Game");
		EndGame(6000);
		Assert.Equal(5000, drLeaderboards.userEntry.score);
		// A score of 5000 ranks second among the entries the server holds for this board.
		Assert.Equal(2, drLeaderboards.userEntry.rank);
	}
}
