/*
 * Checks GameStateCS's rules for trade, bank, repair, travel, score, news, store and encounters by
 * calling its static methods directly, with no screens. It also checks the Achivements counters
 * those calls move. Each GameRuleTests test starts from a fresh ship1 game at location 0, where
 * commodity 0 costs 100. AchivementTests starts from GameStateCS.Init alone. Random outcomes come
 * from UnityEngine.Random, which the harness seeds with 7, so they repeat from run to run.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the game's jobs rest on, through GameStateCS's own calls.</summary>
public class GameRuleTests : PlayerTest
{
	public GameRuleTests()
	{
		GameStateCS.InitGame(GameStateCS.PlayerShipType.ship1);
		// Fixing commodity 0's price at location 0 to 100 makes the trade sums known.
		GameStateCS.commoditiesPriceLocatoinMatrix[0, 0] = 100;
		GameStateCS.currentLocation = 0;
	}

	private static GameStateCS.PlayerShip Ship
	{
		get { return GameStateCS.playerShip; }
	}

	[Fact]
	public void BuyingIsClampedToTheHoldAndSellingToWhatIsHeld()
	{
		// Asking for 80 buys only 50, the hold's limit, and leaves no cash.
		GameStateCS.buyCommodity(0, 80);
		Assert.Equal(50, GameStateCS.inventoryCommodities[0]);
		Assert.Equal(0, Ship.cash);

		// Selling 70 sells just the 50 held; at 100 each, cash goes from 0 to 5000.
		GameStateCS.sellCommodity(0, 70);
		Assert.Equal(0, GameStateCS.inventoryCommodities[0]);
		Assert.Equal(5000, Ship.cash);
	}

	[Fact]
	public void TheBankClampsAmountsAndChargesItsFees()
	{
		// Only the 1000 in hand is deposited, and 2% (20) is kept, so the bank holds 980.
		GameStateCS.Deposit(2000);
		Assert.Equal(0, Ship.cash);
		Assert.Equal(980, Ship.cashInBank);
		// Withdrawing 5000 takes out only the 980 banked and pays 975 into cash.
		GameStateCS.Withdraw(5000);
		Assert.Equal(975, Ship.cash);
		Assert.Equal(0, Ship.cashInBank);

		// The loan is held to 10000 and booked with 15% on top: 11500.
		GameStateCS.Borrow(20000);
		Assert.Equal(11500, Ship.debt);
		GameStateCS.Borrow(10000);
		GameStateCS.Borrow(10000);
		Assert.Equal(36253, Ship.debt);
		// Once debt stands at 36253, a further loan is refused and debt stays put.
		GameStateCS.Borrow(10000);
		Assert.Equal(36253, Ship.debt);

		Ship.cash = 500;
		// Repaying 1000 with 500 in hand repays 500: 36253 - 500 = 35753.
		GameStateCS.Repay(1000);
		Assert.Equal(0, Ship.cash);
		Assert.Equal(35753, Ship.debt);
		// Interest adds 5%: 35753 * 1.05 = 37540.65, kept as 37540.
		GameStateCS.debtInterest();
		Assert.Equal(37540, Ship.debt);
	}

	[Fact]
	public void RepairIsLimitedByCash()
	{
		Ship.shipHealth = 50;
		Ship.cash = 300;
		// At 15 per percent, 300 cash pays for 20 of the 50 missing percent.
		Assert.Equal(20, GameStateCS.maxRepairAmount());
		GameStateCS.repairShip();
		Assert.Equal(70, Ship.shipHealth);
		Assert.Equal(0, Ship.cash);
		// Each repair counts against the norepair criterion.
		Assert.Equal(1, GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.norepair]);
	}

	[Fact]
	public void TravelTimeGrowsWithTheLoadAndTripsStayInsideTheDay()
	{
		GameStateCS.currentLocation = 3;
		// From location 3 to 0 the empty ship takes 120; carrying 50 units makes it 171.
		Assert.Equal(120, GameStateCS.defaultTravelTime(0));
		GameStateCS.inventoryCommodities[0] = 50;
		Assert.Equal(171, GameStateCS.defaultTravelTime(0));

		GameStateCS.GameTime = 600;
		// 600 + 120 = 720 would reach the day's end, and canAddTime refuses that.
		Assert.False(GameStateCS.canAddTime(120));
		GameStateCS.startTravel(3);
		// travelTo a destination other than the one passed to startTravel fails and leaves the
		// ship where it was.
		Assert.True(GameStateCS.travelTo(0, 171) == false && GameStateCS.currentLocation == 3);
		Assert.True(GameStateCS.travelTo(3, 171));
		// The trip to 3 succeeds, but the clock stops at 718, inside the day, with no time left
		// for more.
		Assert.Equal(718, GameStateCS.GameTime);
		Assert.False(GameStateCS.stilTime());

		GameStateCS.NewDay();
		// NewDay moves the clock to 721, the first unit of day two (720 + 1).
		Assert.Equal(721, GameStateCS.GameTime);
		Assert.True(GameStateCS.isStartOfDay());
		Assert.False(GameStateCS.lastDay);
		// 6 * 720 = 4320; a new day from here is the game's last.
		GameStateCS.GameTime = 6 * 720;
		GameStateCS.NewDay();
		Assert.True(GameStateCS.lastDay);
	}

	[Fact]
	public void TheScoreCountsDebtDamageAndCargo()
	{
		Ship.cash = 5000;
		Ship.debt = 1000;
		// 5000 cash with 1000 debt scores 2800. Health 90 lowers that by 160, and with no cash the
		// score comes to 0.
		Assert.Equal(2800, GameStateCS.calculateScore());
		Ship.shipHealth = 90;
		Assert.Equal(2640, GameStateCS.calculateScore());
		Ship.cash = 0;
		Assert.Equal(0, GameStateCS.calculateScore());
	}

	[Fact]
	public void BadNewsTakesGoodsAndCashButNeverMoreThanHeld()
	{
		int taken = 0;
		for (int i = 0; i < 5; i++)
		{
			GameStateCS.inventoryCommodities[0] = 40;
			Ship.cash = 1000;
			GameStateCS.todaysNews = GameStateCS.GameNewsFactory.CreateNews(GameStateCS.NewsType.bandits);
			GameStateCS.applyNews();
			// Bandits may take at most 13 of the 40 units and at most the 1000 cash. Over five
			// seeded draws, something must be taken.
			Assert.InRange(GameStateCS.inventoryCommodities[0], 27, 40);
			Assert.InRange(Ship.cash, 0, 1000);
			taken += 40 - GameStateCS.inventoryCommodities[0] + 1000 - Ship.cash;
		}
		Assert.True(taken > 0);
	}

	[Fact]
	public void AFuelPackLengthensTheGameOnceThoughMoreIsBoughtAfter()
	{
		GameStateCS.Credits.FirstTime();
		int gameLength = GameStateCS.GameLength;
		// Both purchases succeed, store entry 18 and then entry 0, yet GameLength grows by just
		// one.
		Assert.True(((GameStateCS.StoreItem)GameStateCS.storeTable[18]).Buy());
		Assert.True(((GameStateCS.StoreItem)GameStateCS.storeTable[0]).Buy());
		Assert.Equal(gameLength + 1, GameStateCS.GameLength);
	}

	[Fact]
	public void EncounterOutcomes()
	{
		GameStateCS.GameEventEnemy enemy = (GameStateCS.GameEventEnemy)GameStateCS.GameEventFactory.CreateEvent(GameStateCS.GameEventType.enemy);
		enemy.enemyType = GameStateCS.GameEventEnemy.EnemyType.Pirates;
		enemy.enemyStrength = 0;
		enemy.enemySpeed = 0;
		GameStateCS.escorts = 3;
		// Strength and speed 0 with 3 escorts make the fight a sure win, and the escorts are used
		// up in it.
		Assert.True(enemy.Fight());
		Assert.Equal(0, GameStateCS.escorts);
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.pirates]);
		Assert.True(GameStateCS.achivements.enemyTypes[0]);
		// Fleeing the same weak enemy succeeds and counts once toward flee5times.
		Assert.True(enemy.Flee());
		Assert.Equal(1, GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.flee5times]);

		enemy.enemyStrength = 30;
		enemy.enemySpeed = 30;
		Ship.cash = 1000;
		// Strength and speed 30 make the fight a loss. The ship is damaged, 500 to 800 of the 1000
		// cash goes, and the loss counts against notloseanybattle.
		Assert.False(enemy.Fight());
		Assert.True(Ship.shipHealth < 100);
		Assert.InRange(Ship.cash, 200, 500);
		Assert.Equal(1, GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.notloseanybattle]);

		Ship.cash = 1000;
		// Paying up costs 200 to 400 of the 1000.
		enemy.PayUp();
		Assert.InRange(Ship.cash, 600, 800);
		// Sacrifice fails but is recorded for the next turn; by now the sacrifice5times count
		// stands at 2.
		Assert.False(enemy.Sacrifice());
		Assert.True(GameStateCS.sacrificesLastTurn);
		Assert.Equal(2, GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.sacrifice5times]);
	}
}

/// <summary>Achivements: criteria, keeping across runs and the version check.</summary>
public class AchivementTests : PlayerTest
{
	public AchivementTests()
	{
		GameStateCS.Init();
	}

	[Fact]
	public void ACriterionReachingItsTargetUnlocksOnce()
	{
		Achivements achivements = GameStateCS.achivements;
		// Four of the five pirate wins needed leave pirates5 locked; the fifth unlocks it and
		// saves the set.
		for (int i = 0; i < 4; i++) achivements.updateAchivementCriteria(Achivements.AchivementType.pirates5, 1);
		Assert.False(achivements.EarnedAchievements[(int)Achivements.AchivementType.pirates5]);
		achivements.updateAchivementCriteria(Achivements.AchivementType.pirates5, 1);
		Assert.True(achivements.EarnedAchievements[(int)Achivements.AchivementType.pirates5]);
		string saved = PlayerPrefs.GetString("Achivements_XML");
		// A sixth count and a direct unlock change nothing: the saved XML still holds 5 and is not
		// rewritten.
		achivements.updateAchivementCriteria(Achivements.AchivementType.pirates5, 1);
		achivements.unlockAchivement(Achivements.AchivementType.pirates5);
		Assert.Contains("<int>5</int>", saved);
		Assert.Equal(saved, PlayerPrefs.GetString("Achivements_XML"));

		// A standing of exactly 1000 is not enough; one more makes it more than 1000 and earns
		// slot 14.
		achivements.setAchivementCriteria(Achivements.AchivementType.earnMoreThan1000Credits, 1000);
		Assert.False(achivements.EarnedAchievements[14]);
		achivements.updateAchivementCriteria(Achivements.AchivementType.earnMoreThan1000Credits, 1);
		Assert.True(achivements.EarnedAchievements[14]);
	}

	[Fact]
	public void GroupCriteriaNeedEveryItemOrEnemy()
	{
		Achivements achivements = GameStateCS.achivements;
		// Cargo and speed each have 5 store items; strength and armor have 4 each.
		Assert.Equal(new[] { 5, 5, 4, 4 }, new[] { achivements.storeCargo.Length, achivements.storeSpeed.Length, achivements.storeStr.Length, achivements.storeArmor.Length });
		for (int i = 0; i < 4; i++) achivements.storeArmor[i] = true;
		// All four armor items earn armor, but allitem also needs every cargo, speed and strength
		// item.
		achivements.checkAchivementCriteria(Achivements.AchivementType.armor);
		achivements.checkAchivementCriteria(Achivements.AchivementType.allitem);
		Assert.True(achivements.EarnedAchievements[(int)Achivements.AchivementType.armor]);
		Assert.False(achivements.EarnedAchievements[(int)Achivements.AchivementType.allitem]);

		// Three of the four enemy types are not enough for allEnemies.
		achivements.enemyTypes = new[] { true, true, true, false };
		achivements.checkAchivementCriteria(Achivements.AchivementType.allEnemies);
		Assert.False(achivements.EarnedAchievements[(int)Achivements.AchivementType.allEnemies]);

		// With one repair counted, norepair stays locked. After achivements.NewGame the same check
		// earns it, so the repair count does not outlive the game.
		achivements.updateAchivementCriteria(Achivements.AchivementType.norepair, 1);
		achivements.checkAchivementCriteria(Achivements.AchivementType.norepair);
		Assert.False(achivements.EarnedAchievements[(int)Achivements.AchivementType.norepair]);
		achivements.NewGame();
		achivements.checkAchivementCriteria(Achivements.AchivementType.norepair);
		Assert.True(achivements.EarnedAchievements[(int)Achivements.AchivementType.norepair]);
	}

	[Fact]
	public void ASavedSetLoadsBackAndASetOfAnotherVersionIsReset()
	{
		GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.logo);
		GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.wormholes3, 2);
		// Save writes the set to prefs; clearing the field and calling Init again reads it back.
		GameStateCS.achivements.Save();
		GameStateCS.achivements = null;
		GameStateCS.Init();
		Assert.True(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.logo]);
		Assert.Equal(2, GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.wormholes3]);

		// A raised version makes Init drop the saved set and start a new one carrying the new
		// version.
		Achivements.version++;
		GameStateCS.Init();
		Assert.False(GameStateCS.achivements.EarnedAchievements[(int)Achivements.AchivementType.logo]);
		Assert.Equal(Achivements.version, GameStateCS.achivements.myversion);
	}
}
