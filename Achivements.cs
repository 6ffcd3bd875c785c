using UnityEngine;
using System.Collections;

/// <summary>
/// The player's achievements and the standing of their criteria. Kept across games and runs: Save
/// writes it as XML under "Achivements_XML", and GameStateCS.Init loads it, resetting a set of
/// another version.
/// </summary>
public class Achivements {

	/// <summary>
	/// Ranks 0..13 follow the named ones at 39 + rank, news at 53 + NewsType and travel events at
	/// 59 + GameEventType, as GameStateCS and GuiCS index them.
	/// </summary>
	public enum AchivementType {
		Finished, logo, Moth, Komodo, pirates, pirates5, pirates10, monsters1, monsters2, monsters5,
		monsters10, winImpossibleFight, allEnemies, spend100cred, earnMoreThan1000Credits, buyShop, Cardboard, cargoo200, highFirePower, ownall,
		cargo, speed, firepower, armor, allitem, noUpgrade, norepair, notloseanybattle, flee5times, sacrifice5times,
		wormholes3, fuelpacks, NoNews3times, buyexpensiveCommodity, spentalot, getalot, sellot, easterEgg, reserved,
		rank0, rank1, rank2, rank3, rank4, rank5, rank6, rank7, rank8, rank9, rank10, rank11, rank12, rank13,
		newsNoNews, newsUpgrade, newsMutinee, newsHarborAttack, newsBandits, newsFailedBandits,
		travelNoEvent, travelTurbulance, travelAsteroids, travelWreckage, travelDebris, travelDifferentPort, travelNoTravelTime, travelTakeOffProblems, travelEnemy, travelPlanetoid,
		last
	};

	public static int version = 1;

	public int myversion;
	public bool[] EarnedAchievements = new bool[0];
	public int[] criteriaStanding = new int[0];
	public bool[] enemyTypes = new bool[0];
	public bool[] storeCargo = new bool[0];
	public bool[] storeSpeed = new bool[0];
	public bool[] storeStr = new bool[0];
	public bool[] storeArmor = new bool[0];

	public void Reset() {
		myversion = version;
		EarnedAchievements = new bool[(int)AchivementType.last];
		criteriaStanding = new int[(int)AchivementType.last];
		enemyTypes = new bool[(int)GameStateCS.GameEventEnemy.EnemyType.last];
		storeCargo = new bool[CountStoreItems(GameStateCS.AffectedShipValueType.shipSize)];
		storeSpeed = new bool[CountStoreItems(GameStateCS.AffectedShipValueType.shipSpeed)];
		storeStr = new bool[CountStoreItems(GameStateCS.AffectedShipValueType.shipStrength)];
		storeArmor = new bool[CountStoreItems(GameStateCS.AffectedShipValueType.shipArmor)];
	}

	/// <summary>
	/// Criteria that hold for one game only start again.
	/// </summary>
	public void NewGame() {
		criteriaStanding[(int)AchivementType.norepair] = 0;
		criteriaStanding[(int)AchivementType.notloseanybattle] = 0;
	}

	public void Save() {
		GameStateCS.XMLSerialize(this, "Achivements_XML", typeof(Achivements));
	}

	public void unlockAchivement(AchivementType type) {
		if (EarnedAchievements[(int)type]) {
			return;
		}
		Debug.Log("Achivement unlocked: " + type);
		EarnedAchievements[(int)type] = true;
		Save();
		PlatformDependent.UnlockAchievement((long)type);
	}

	public void updateAchivementCriteria(AchivementType type, int amount) {
		criteriaStanding[(int)type] += amount;
		checkAchivementCriteria(type);
	}

	public void setAchivementCriteria(AchivementType type, int value) {
		criteriaStanding[(int)type] = value;
		checkAchivementCriteria(type);
	}

	public void checkAchivementCriteria(AchivementType type) {
		if (criteriaMet(type)) {
			unlockAchivement(type);
		}
	}

	/// <summary>
	/// Each criterion's target comes from its name; norepair and notloseanybattle hold while
	/// nothing was counted, and are checked at game over.
	/// </summary>
	private bool criteriaMet(AchivementType type) {
		int standing = criteriaStanding[(int)type];
		switch (type) {
		case AchivementType.pirates5:
		case AchivementType.monsters5:
		case AchivementType.flee5times:
		case AchivementType.sacrifice5times:
			return standing >= 5;
		case AchivementType.pirates10:
		case AchivementType.monsters10:
			return standing >= 10;
		case AchivementType.wormholes3:
		case AchivementType.NoNews3times:
		case AchivementType.fuelpacks:
			return standing >= 3;
		case AchivementType.spend100cred:
			return standing >= 100;
		case AchivementType.earnMoreThan1000Credits:
			return standing > 1000;
		case AchivementType.cargoo200:
			return standing >= 200;
		case AchivementType.highFirePower:
			return standing >= 15;
		case AchivementType.buyexpensiveCommodity:
			return standing >= 10;
		case AchivementType.spentalot:
		case AchivementType.getalot:
			return standing >= 10000;
		case AchivementType.ownall:
			return standing >= storeCargo.Length + storeSpeed.Length + storeStr.Length + storeArmor.Length;
		case AchivementType.cargo:
			return allSet(storeCargo);
		case AchivementType.speed:
			return allSet(storeSpeed);
		case AchivementType.firepower:
			return allSet(storeStr);
		case AchivementType.armor:
			return allSet(storeArmor);
		case AchivementType.allitem:
			return allSet(storeCargo) && allSet(storeSpeed) && allSet(storeStr) && allSet(storeArmor);
		case AchivementType.allEnemies:
			return allSet(enemyTypes);
		case AchivementType.norepair:
		case AchivementType.notloseanybattle:
			return standing == 0;
		}
		return false;
	}

	private static bool allSet(bool[] flags) {
		foreach (bool flag in flags) {
			if (!flag) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The shop's items that change this ship value (the gameTime fuel pack is not one of a group).
	/// </summary>
	private static int CountStoreItems(GameStateCS.AffectedShipValueType vType) {
		if (GameStateCS.storeTable == null) {
			GameStateCS.populateStore();
		}
		int count = 0;
		foreach (DictionaryEntry entry in GameStateCS.storeTable) {
			GameStateCS.StoreItem item = (GameStateCS.StoreItem)entry.Value;
			if (item.storeIDX != 999 && item.avalues[0].vType == vType) {
				count++;
			}
		}
		return count;
	}
}
