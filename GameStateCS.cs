/*
 * Holds the whole state of a space-trading game in static fields: commodity prices and stock per
 * planet, the player's cargo, the game clock, the player's ship, the store and the current travel
 * event and news. InitGame starts a run by calling Init, drawing random commodity and planet
 * names, copying the initial matrices and computing prices. Travel runs through startTravel, which
 * builds a random GameEvent that sets destination and travel time, and then travelTo, which
 * charges that time to the current day. NewDay moves the clock to the next day, charges debt
 * interest, restocks and reprices, and generateNews then draws and applies the day's news.
 * SaveGame writes the clock, location, cargo, names and matrices through the binary formatter into
 * a base64 PlayerPrefs string and the ship as XML, and LoadGame reads them back into the same
 * static fields.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Random = UnityEngine.Random;

/// <summary>
/// Instances hold no data of their own: serializing an instance writes the static game fields
/// through GetObjectData, and the deserialization constructor overwrites those statics.
/// </summary>
[System.Serializable]

public class GameStateCS:ISerializable{
	/*
	 *  Game configuration controls
	 */
	public const int NumCommodities=3;
	/// <summary>
	/// Also serves as the home port's index: currentLocation equals NumLocations at home, and
	/// travelTimeMatrix has one extra row and column for it.
	/// </summary>
	public const int NumLocations=3;
	/// <summary>
	/// GameTime counts units of which one day holds DayLength*60, here 720; every day calculation
	/// below divides or takes the remainder by that product.
	/// </summary>
	public const int DayLength=12;
	/// <summary>
	/// debtInterest multiplies the debt by this once per NewDay, so a debt of 1000 becomes 1050.
	/// </summary>
	public const float debtStandingInterest = 1.05f;
    /// <summary>
    /// Base of DebtMultiplier, charged on each new loan on top of the standing daily interest.
    /// </summary>
    public const float debtInitialInterest = 1.15f;
    /// <summary>
    /// Withdraw pays out the amount times this, truncated: withdrawing 1000 puts 995 in cash.
    /// </summary>
    public const float bankWithdrawComission = 0.995f;
	/// <summary>
	/// Deposit credits the amount times this, truncated: depositing 1000 puts 980 in the bank.
	/// </summary>
	public const float bankDepositComission = 0.98f;
	/// <summary>
	/// Borrow refuses only when the debt is already above this, so a single loan can still take the
	/// debt past it.
	/// </summary>
	public const int MaxDebt = 30000;
	/// <summary>
	/// Saved with the game, and raised at run time by fuel packs won in fights and by the fuel pack
	/// store item.
	/// </summary>
	public static int GameLength=8; //( 1 Tutorial ) (4 Quick)  (10 Long)  in days

    /*
	 *  Game state
	 */

	public static string[] commoditiesNames={"Electriods","Positivium","Corbomite"};
	/// <summary>
	/// InitGame replaces all three entries with distinct names drawn from possibleLocations; the
	/// index matches the location index of the matrices.
	/// </summary>
	public static string[] locationNames = {"Seti Alpha IV","Antares","Melmak"};
	/// <summary>
	/// InitGame logs entries longer than 14 characters but can still draw them.
	/// </summary>
	public static string[] possibleLocations = { "Antares", "Orion", "Planet X", "Betazoid", "Alpha Centauri", "Seti Alpha IV", "Melmak","Vulcan","Caprica","Betelgeuse","Magrathea","Ursa Minor","Alderan","Tatooine","Naboo","Frogstar","Aldebaran","Asgard","Dagobah","Coruscant","Yavin IV","Endor","Hoth","Azeroth","Flatland", "Nebulus" };
    /// <summary>
    /// Pool for the three commodity names; InitGame logs entries longer than 11 characters but can
    /// still draw them.
    /// </summary>
    public static string[] possiblecommoditiesNames = {"Electriods","Positivium","Corbomite","Unobtainium","Negativium","Einstienium","Red goo","Odedomite","Oranium","Idanium","Green goo","Slime","Blue Slime","Easter eggs","Admantium","Mythril","Chromium","Barium","Kryponite","Potassium","Stronium","Thorium","Dilithium","Water","Xenon","Argon","Salt","Elemntium","Expensivium","Rarium","Commonum","Delorium", "Meat", "Veggies", "Ectoplasm", "Ether", "Irony", "Sarcasm", "Principles", "Manuals" };
    /// <summary>
    /// Shown by GetLocationName when currentLocation is the home index.
    /// </summary>
    public static string homeName = "Star Shipping Inc.";

	/// <summary>
	/// Price floor per commodity; calculatePriceLocation adds a scarcity premium on top of it.
	/// </summary>
	private static int[] commoditiesPriceMin={35,400,1850};
	/// <summary>
	/// Scale of the scarcity premium; the premium is capped at twice this value.
	/// </summary>
	private static int[] commoditiesPriceMargin={50,100,150};
    /// <summary>
    /// Stock at which the premium equals the margin; less stock raises the price and more stock
    /// lowers it.
    /// </summary>
    private static int[] commoditiesAvgQuantity = { 500, 150, 10 };

	/// <summary>
	/// Current prices, read as [location, commodity] by buying, selling and pricing; both
	/// dimensions are 3, so loops bounding the first index by NumCommodities cover the same cells.
	/// </summary>
	public static int [,] commoditiesPriceLocatoinMatrix=new int[NumCommodities,NumLocations];
	/// <summary>
	/// InitGame copies these in, but calculatePrices then recomputes every cell in the same call.
	/// </summary>
	public static int [,] commoditiesPriceLocatoinMatrixInitial={
													  {60,300,2000},
													  {100,100,1500},
													  {100,300,3000}
													  };
													  
	/// <summary>
	/// Current stock per market, same indexing as the price matrix; buying lowers it, selling
	/// raises it and addComodities grows it each day.
	/// </summary>
	public static int [,] commoditiesQuantitiesLocatoinMatrix=new int[NumCommodities,NumLocations];
	/// <summary>
	/// Starting stock, copied into the live matrix by InitGame.
	/// </summary>
	public static int [,] commoditiesQuantitiesLocatoinMatrixInitial={
													  {500,300,10},
													  {550,100,20},
													  {600,170,5}
													  };

	/// <summary>
	/// Base distances among the three markets and home (index 3); defaultTravelTime multiplies an
	/// entry by 60 and scales it by ship speed. The table is symmetric, so direction does not
	/// matter.
	/// </summary>
	public static int[,] travelTimeMatrix={
											  {0,4,6,2},
											  {4,0,6,2},
											  {6,6,0,4},
											  {2,2,4,0}
											  };
	
	/// <summary>
	/// Units carried per commodity; buyCommodity keeps the sum within playerShip.totalSize, and
	/// loot is capped by the free space left.
	/// </summary>
	public static int[] inventoryCommodities=new int[NumCommodities];
	/// <summary>
	/// Copied into the cargo by InitGame; as allocated here it holds zeros, so a run starts with an
	/// empty hold.
	/// </summary>
	public static int[] inventoryCommoditiesInitial=new int[NumCommodities];
	/// <summary>
	/// Reference amounts for loot: wreckage draws up to a quarter of these, planetoids from half
	/// plus one up to double, and won fights scale them by the enemy's loot factor.
	/// </summary>
	public static int[] inventoryCommoditiesTypical={15,10,3};

	/// <summary>
	/// Day number is GameTime/(DayLength*60); the remainder is the time already used today.
	/// </summary>
	public static int GameTime=0; // total not divided game time (for news and plot)
	/// <summary>
	/// Index of the current market, or NumLocations at home, where a run starts.
	/// </summary>
	public static int currentLocation=NumLocations; //NumLocations=home

    /// <summary>
    /// Set by any Sacrifice choice; CreateRandomNews then gives a 60% chance of a mutiny and clears
    /// it.
    /// </summary>
    public static bool sacrificesLastTurn = false;
    /// <summary>
    /// Set by generateNews once the clock reaches the last day.
    /// </summary>
    public static bool gameOver = false;
    /// <summary>
    /// Set by NewDay when the new day is the final one; Init clears it.
    /// </summary>
    public static bool lastDay = false;

    public static Achivements achivements;

    /// <summary>
    /// Hired escorts add to player strength in Difficulty, Fight and Sacrifice; GetOucome and
    /// NewDay reset the count to 0.
    /// </summary>
    public static int escorts = 0;
	/// <summary>
	/// Cash charged per escort in HireEscorts.
	/// </summary>
	public static int escortPrice = 0;
	
	/// <summary>
	/// Weights indexed by GameEventType and summing to 90, so noEvent and enemy each come up 25
	/// times in 90 and the rest 5 in 90. Adding an event type needs a weight here in the same
	/// position.
	/// </summary>
	public static int[] eventChances={25,5,5,5,5,5,5,5,25,5};
	/// <summary>
	/// Event of the trip under way; the parameterless travelTo overloads read its destination and
	/// travel time.
	/// </summary>
	public static GameEvent travelEvent;
	/// <summary>
	/// Created by generateNews or InitGame and applied to the state as soon as it is created.
	/// </summary>
	public static GameNews todaysNews;


	/// <summary>
	/// Storage key of the first item of each store category, set by populateStore; the items of a
	/// category follow on consecutive keys.
	/// </summary>
	public static int storeCargoStartIdx = 0;
	public static int storeStrStartIdx  = 0;
	public static int storeSpeedStartIdx = 0;
	public static int storeArmorStartIdx = 0;

	/// <summary>
	/// Number of items in each category, counted up by populateStore as it adds them.
	/// </summary>
	public static int storeCargoNum = 0;
	public static int storeStrNum = 0;
	public static int storeSpeedNum = 0;
	public static int storeArmorNum = 0;

	/// <summary>
	/// The ship in play; cash, bank, debt and health live on it, and most methods here read it
	/// without a null check.
	/// </summary>
	public static PlayerShip playerShip;
	/// <summary>
	/// One template ship per PlayerShipType, built by initizalisePlayerShipsArray.
	/// </summary>
	public static PlayerShip[] availablePlayerShips;

	/// <summary>
	/// Maps an int key to a StoreItem: keys 0 to 18 from populateStore, plus key 999 for a ship
	/// upgrade bought through the news.
	/// </summary>
	public static Hashtable storeTable;

    #region serialize

    /// <summary>
    /// Serializes obj as the given type with XmlSerializer into UTF-8 text in memory and stores
    /// that text in PlayerPrefs under prefSTR.
    /// </summary>
    public static void XMLSerialize(object obj, string prefSTR, Type type)
    {
        MemoryStream stream = new MemoryStream();
        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(type);
        System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(stream, Encoding.UTF8);
        ser.Serialize(xmlWriter, obj);

        string retVal = Encoding.UTF8.GetString(stream.ToArray());

        Debug.Log("XML String " + retVal);

        PlayerPrefs.SetString(prefSTR, retVal);
    }

    /// <summary>
    /// Same as XMLSerialize with the type fixed to GameEvent.
    /// </summary>
    private static void XMLSerializeGE(GameEvent obj, string prefSTR)
    {
        MemoryStream stream = new MemoryStream();
        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(GameEvent));
        System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(stream, Encoding.UTF8);
        ser.Serialize(xmlWriter, obj);

        string retVal = Encoding.UTF8.GetString(stream.ToArray());

        Debug.Log("XML String " + retVal);

        PlayerPrefs.SetString(prefSTR, retVal);
    }

    

    /// <summary>
    /// Returns null when nothing is stored under prefSTR, otherwise the object parsed from the
    /// stored XML as the given type; Init relies on that null to create fresh achievements.
    /// </summary>
    private static object XMLDeSerialize(string prefSTR, Type type)
    {
        // The default string acts as a marker for a missing key.
        string xmlString = PlayerPrefs.GetString(prefSTR, "no string");

        if (xmlString == "no string")
        {
            return null;
        }
        var stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString));
        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(type);

        Debug.Log("XML String " + xmlString);
        return ser.Deserialize(stream);
    }

    /// <summary>
    /// Runs the binary formatter into memory and stores the bytes as base64, since PlayerPrefs
    /// holds strings but not byte arrays.
    /// </summary>
    public static void DoSerialize(object obj, string prefSTR) {
	    MemoryStream stream = new MemoryStream();
	    BinaryFormatter bin = new BinaryFormatter();
	    bin.Binder = new VersionDeserializationBinder();
	    bin.Serialize(stream, obj);
    
	    stream.Flush();
	    // Serialize leaves the position at the end of the stream, so it is rewound before the
	    // bytes are read back.
	    stream.Position = 0;

	    byte[] buffer = new byte[stream.Length];
	    int count = (int)stream.Length;
	    stream.Read(buffer, 0, count);
	    string res = Convert.ToBase64String(buffer);
	    PlayerPrefs.SetString(prefSTR, res);
	    stream.Close();
	}

    /// <summary>
    /// Writes the ship as XML, the static state through a throwaway GameStateCS, and the
    /// achievements, then sets the save flag and version last, after the data.
    /// </summary>
    public static void SaveGame()
    {
        // The new instance needs no fields set; GetObjectData reads the statics directly.
        GameStateCS obj = new GameStateCS();
        XMLSerialize(playerShip, "SaveGame_playerShipXML", typeof(PlayerShip));
		
        DoSerialize(obj, "SaveGame_GameStateCS");
        Debug.Log("doneCS");
        
        Debug.Log("donePS");
        
        Debug.Log("doneTE");
		achivements.Save();
        PlayerPrefs.SetString("SaveGame", "Yes");
        PlayerPrefs.SetString("SaveGameVersion", "1.0");
    }
	
	/// <summary>
	/// Reverses DoSerialize: returns null when the key is missing, otherwise decodes the base64 and
	/// deserializes with the binder, which lets only GameStateCS through.
	/// </summary>
	public static object doDeSerialize(string prefStr)
	{
		string res = PlayerPrefs.GetString(prefStr, "none");
		if (res == "none") return null;
		MemoryStream stream = new MemoryStream(Convert.FromBase64String(res));
	    stream.Flush();
	    stream.Position = 0;
	    
	    IFormatter formatter = new BinaryFormatter();
	    formatter.Binder = new VersionDeserializationBinder();
	    return formatter.Deserialize(stream); 
	}

    /// <summary>
    /// Deserializing the state runs the ISerializable constructor, which restores the statics as a
    /// side effect. With no stored state doDeSerialize returns null and the doNothing call throws
    /// NullReferenceException.
    /// </summary>
    public static void LoadGame()
    {
        GameStateCS fakeState = (GameStateCS)doDeSerialize("SaveGame_GameStateCS");
        fakeState.doNothing();

        // The ship is stored separately as XML, so it is read back with XmlSerializer, not the
        // binary formatter.
        playerShip = (PlayerShip)XMLDeSerialize("SaveGame_playerShipXML", typeof(PlayerShip));
        Debug.Log(playerShip.shipName);
        Debug.Log(playerShip.shipHealth);
		Debug.Log(playerShip.affectedShipValues.affectedShipSize);
		Debug.Log(playerShip.itemsInventory.myArray.Length);
		
        // The travel event and news are not saved, so loading starts with empty ones.
        travelEvent= GameEventFactory.CreateEvent(GameEventType.noEvent);
        todaysNews=GameNewsFactory.CreateNews(NewsType.noNews);
    }

    /// <summary>
    /// Only clears the flag; the saved strings remain in PlayerPrefs.
    /// </summary>
    public static void ResetSaveGame()
    {
        PlayerPrefs.SetString("SaveGame", "No");
    }

    #endregion

    /// <summary>
    /// Called by LoadGame on the deserialized object; it has no effect.
    /// </summary>
    private void doNothing() {
    }

	/// <summary>
	/// Maps the chosen mode to days: tutorial 1, quick 4, long 10.
	/// </summary>
	public static void setGameLength(GameLengthType inType) {
		switch(inType) {
			case GameLengthType.tutorial:
				GameLength = 1;
				break;
			case GameLengthType.quickGame:
				GameLength = 4;
				break;
			case GameLengthType.longGame:
				GameLength = 10;
				break;
		}
	}

    public static string GetLocationName()
    {
        // NumLocations is the home index. Every other index names a market planet.
        return currentLocation==NumLocations?homeName:locationNames[currentLocation];
    }

	public GameStateCS() {
	}
	

    /// <summary>
    /// Total of the event weights, 90 with the values above; GetRandEventType draws below it.
    /// </summary>
    public static int chancesSum() {
		int res=0;
		for (int i=0;i<eventChances.Length;i++) {
			res+=eventChances[i];
		}
		return res;
	}

	/// <summary>
	/// Builds one rich-text line per non-zero entry, red with a minus sign for losses and green
	/// with a plus sign for gains, and skips zero amounts. For example, {commodity 1, amount -3}
	/// gives "&lt;red&gt;-3&lt;/red&gt;" followed by a space and the current name of commodity 1.
	/// </summary>
	public static string commodityText(CommodityVec[] cVec) {
		string res=string.Empty;
		foreach (CommodityVec c in cVec) {
			if (c.amount==0) {
				continue;
			}
			string color=c.amount<0 ? "red" : "green";
			res+="<"+color+">";
			res+=c.amount<0 ? "-" : "+";
			res+=Mathf.Abs(c.amount)+string.Empty;
			res+="</"+color+">";
			res+=" "+commoditiesNames[c.commodity];
			res+="\n";
		}
		return res;
	}

	public static void initizalisePlayerShipsArray() {
		// PlayerShipType.last is the number of ship types, so this builds one template per type,
		// six in all.
		availablePlayerShips=new PlayerShip[(int)PlayerShipType.last];
		for (int i=0;i<availablePlayerShips.Length;i++) {
			availablePlayerShips[i]=new PlayerShip((PlayerShipType)i);
		}
	}

	/// <summary>
	/// Total units carried across all commodities, compared with totalSize to find the free space.
	/// </summary>
	public static int getTotalInv() {
		int total=0;
		for (int i=0;i<NumCommodities;i++) {
			total+=inventoryCommodities[i];
		}
		return total;
	}

	/// <summary>
	/// Clamps the quantity to the free space before pricing it; for example, at price 60 with 10
	/// free spaces, a request for 15 buys 10 for 600.
	/// </summary>
	public static void buyCommodity(int inCommodity,int inQuantity) {
		int price=commoditiesPriceLocatoinMatrix[currentLocation,inCommodity];
		if (inQuantity>playerShip.totalSize-getTotalInv()) {
			Debug.Log("Error tried buying more than can have");
			inQuantity=playerShip.totalSize-getTotalInv();
		}
		int totalPrice=price*inQuantity;
		// When cash falls short, cash is set to 0 and the full quantity is still moved into the
		// cargo below.
		if (playerShip.cash>=totalPrice) {
			playerShip.cash-=totalPrice;
		}
		else {
			Debug.Log("Error tried buying without enough cash");
			playerShip.cash=0;
		}
		// Market stock is reduced without a floor, so it can go negative; calculatePriceLocation
		// treats stock below 1 as 1.
		commoditiesQuantitiesLocatoinMatrix[currentLocation,inCommodity]-=inQuantity;
		inventoryCommodities[inCommodity]+=inQuantity;
		// Commodity index 2 counts toward buyexpensiveCommodity; its price floor of 1850 is the
		// highest of the three.
		if (inCommodity==2) {
			achivements.updateAchivementCriteria(Achivements.AchivementType.buyexpensiveCommodity, inQuantity);
		}
		achivements.setAchivementCriteria(Achivements.AchivementType.spentalot, totalPrice);
		// Compared against the randomized name, so this unlocks only in runs where InitGame drew
		// that commodity name.
		if (commoditiesNames[inCommodity]=="Easter eggs") {
			achivements.unlockAchivement(Achivements.AchivementType.easterEgg);
		}
	}

	/// <summary>
	/// Clamps the quantity to what is carried; the market takes any amount and its stock rises by
	/// the quantity sold.
	/// </summary>
	public static void sellCommodity(int inCommodity,int inQuantity) {
		int price=commoditiesPriceLocatoinMatrix[currentLocation,inCommodity];
		if (inventoryCommodities[inCommodity]<inQuantity) {
			Debug.Log("Error tried selling with not enough inv");
			inQuantity=inventoryCommodities[inCommodity];
		}
		int totalPrice=price*inQuantity;
		playerShip.cash+=totalPrice;
		commoditiesQuantitiesLocatoinMatrix[currentLocation,inCommodity]+=inQuantity;
		inventoryCommodities[inCommodity]-=inQuantity;
		achivements.setAchivementCriteria(Achivements.AchivementType.getalot, totalPrice);
	}

	/// <summary>
	/// Strictly greater, so a trip that would use exactly the time left today is refused.
	/// </summary>
	public static bool canAddTime(int timeToAdd) {
		return timeLeftUntilEndOfDay()>timeToAdd;
	}

	/// <summary>
	/// True during the first 10 units of a day; NewDay places the clock at 1 unit into the next
	/// day, which falls inside this window.
	/// </summary>
	public static bool isStartOfDay() {
		return GameTime%(DayLength*60)<10;
	}

	/// <summary>
	/// Ranges from 1 to 720 and never reaches 0: at GameTime 800, 800 % 720 = 80, so 640 is left.
	/// </summary>
	public static int timeLeftUntilEndOfDay() {
		return DayLength*60-GameTime%(DayLength*60);
	}

	/// <summary>
	/// Time left today as a fraction of a whole day, 1.0 at the very start of a day.
	/// </summary>
	public static float timeLeftTillDayInRatio() {
		return timeLeftUntilEndOfDay()/(DayLength*60f);
	}

	/// <summary>
	/// Goes negative when the trip to location i is longer than the time left today.
	/// </summary>
	public static float timeLeftAfterTravel(int i) {
		return (timeLeftUntilEndOfDay()-defaultTravelTime(i))/(DayLength*60f);
	}

	/// <summary>
	/// Less than 60 units left ends the day; otherwise true if some market other than the current
	/// one, home excluded, can be reached in the time left.
	/// </summary>
	public static bool stilTime() {
		if (timeLeftUntilEndOfDay()<60) {
			return false;
		}
		for (int i=0;i<NumLocations;i++) {
			if (i==currentLocation) {
				continue;
			}
			if (timeLeftUntilEndOfDay()>defaultTravelTime(i)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Escort cost is taken from cash with no floor, so cash can drop below zero.
	/// </summary>
	public static void HireEscorts(int inEscorts) {
		escorts+=inEscorts;
		playerShip.cash-=escortPrice*inEscorts;
	}

	/// <summary>
	/// A trip home never meets an event; other trips draw a random one. applyEvent sets the
	/// destination, the travel time and any immediate effects, and the caller then completes the
	/// trip with the parameterless travelTo.
	/// </summary>
	public static bool startTravel(int inLoc) {
		if (inLoc==NumLocations) {
			travelEvent=GameEventFactory.CreateEvent(GameEventType.noEvent);
		}
		else {
			travelEvent=GameEventFactory.CreateRandomEvent();
		}
		travelEvent.applyEvent(inLoc);
		// False for the wormhole to another port, the asteroid turn-back and the takeoff failure,
		// where the ship does not reach the chosen market.
		return travelEvent.TravelSuccess();
	}

	/// <summary>
	/// Effective speed is base speed plus item bonus minus the cargo penalty, and time =
	/// 20/(10+speed) × 60 × distance. A speed-10 ship with an empty hold and no items needs 60×4 =
	/// 240 for a distance of 4; with a full hold the penalty is 6, speed 4, and 20/14 × 240 gives
	/// 342.
	/// </summary>
	public static int defaultTravelTime(int destination) {
		int effectiveSpeed=playerShip.shipSpeed+playerShip.affectedShipValues.affectedShipSpeed-playerShip.GetSpeedAddition();
		return (int)(20f/(10+effectiveSpeed)*(60*travelTimeMatrix[currentLocation,destination]));
	}

	/// <summary>
	/// Completes the current event's trip using the destination and time the event chose.
	/// </summary>
	public static bool travelTo() {
		return travelTo(travelEvent.destination);
	}

	public static bool travelTo(int inLoc) {
		return travelTo(inLoc,travelEvent.travelTime);
	}

	/// <summary>
	/// Without enough time, a trip home still succeeds by moving the clock to 2 units before the
	/// day ends; any other trip returns false and leaves the location and clock as they were. For
	/// example, at GameTime 600 with 120 left, a 150-unit trip home adds 118 and leaves 2.
	/// </summary>
	public static bool travelTo(int inLoc,int travelTime) {
		Debug.Log("travelTo("+inLoc+") travelTime "+travelTime+" canAddTime(travelTime) "+canAddTime(travelTime)+"Game Time = "+GameTime+" timeLeftUntilEndOfDay() "+timeLeftUntilEndOfDay());
		if (!canAddTime(travelTime)) {
			if (inLoc==NumLocations) {
				int addition=timeLeftUntilEndOfDay()-2;
				Debug.Log("Game Time = "+GameTime+" addition "+addition);
				GameTime+=addition;
				currentLocation=inLoc;
				return true;
			}
			return false;
		}
		// From here the trip fits in the day, so the location changes and the full travel time is
		// charged.
		currentLocation=inLoc;
		if (travelTime>=timeLeftUntilEndOfDay()) {
			travelTime=timeLeftUntilEndOfDay()-2;
		}
		GameTime+=travelTime;
		// Achievement ids for travel events start at travelNoEvent (59) and follow GameEventType
		// order. For example, wreckage (3) unlocks achievement 62. Reordering either enum shifts
		// which achievement unlocks.
		achivements.unlockAchivement((Achivements.AchivementType)((int)Achivements.AchivementType.travelNoEvent+(int)travelEvent.eventType));
		return true;
	}

	/// <summary>
	/// Price = floor + min(avgQuantity×margin/stock, 2×margin), then multiplied by a random 0.95 to
	/// 1.05. For commodity 0 with stock 250, the premium is 500×50/250 = 100, the price 135, and
	/// the result falls between 128 and 141. With stock 1000 the premium drops to 25.
	/// </summary>
	public static void calculatePriceLocation(int location,int commodity) {
		int margin=commoditiesPriceMargin[commodity];
		int avgQuantity=commoditiesAvgQuantity[commodity];
		// Stock at or below zero is treated as 1, which gives the largest premium and avoids
		// dividing by zero.
		int quantity=Mathf.Max(1,commoditiesQuantitiesLocatoinMatrix[location,commodity]);
		// Integer division, so fractions of the premium are dropped before the cap.
		int priceAddition=avgQuantity*margin/quantity;
		priceAddition=Mathf.Min(priceAddition,margin*2);
		int price=priceAddition+commoditiesPriceMin[commodity];
		commoditiesPriceLocatoinMatrix[location,commodity]=(int)(price*Random.Range(0.95f,1.05f));
	}

	/// <summary>
	/// Reprices every market and commodity from its current stock.
	/// </summary>
	public static void calculatePrices() {
		for (int i=0;i<NumLocations;i++) {
			for (int j=0;j<NumCommodities;j++) {
				calculatePriceLocation(i,j);
			}
		}
	}

	public static void addComodities() {
		for (int i=0;i<NumLocations;i++) {
			for (int j=0;j<NumCommodities;j++) {
				// Each stock grows by a random 0 to 20% and then by 1, so stock 100 becomes 101 to
				// 121 and an empty market gets at least 1.
				commoditiesQuantitiesLocatoinMatrix[i,j]=(int)(commoditiesQuantitiesLocatoinMatrix[i,j]*Random.Range(1f,1.2f))+1;
			}
		}
	}

	/// <summary>
	/// Integer mean over the three markets, truncated; it sets the value of carried cargo in
	/// NetWorth.
	/// </summary>
	public static int avgPrice(int commodity) {
		int sum=0;
		for (int i=0;i<NumLocations;i++) {
			sum+=commoditiesPriceLocatoinMatrix[i,commodity];
		}
		return sum/NumLocations;
	}

	/// <summary>
	/// Lowest current price of a commodity across the markets.
	/// </summary>
	public static int minPrice(int commodity) {
		int res=commoditiesPriceLocatoinMatrix[0,commodity];
		for (int i=1;i<NumLocations;i++) {
			res=Mathf.Min(res,commoditiesPriceLocatoinMatrix[i,commodity]);
		}
		return res;
	}

	/// <summary>
	/// At least 15 per health point, rising with wealth: a net worth of 9000 gives 30 per point.
	/// </summary>
	public static int repairUnitPrice() {
		return Mathf.Max(15,NetWorth()/300);
	}

	/// <summary>
	/// Cost of restoring health to 100 from the present value.
	/// </summary>
	public static int repairPrice() {
		return repairPrice(100-playerShip.shipHealth);
	}

	public static int repairPrice(int repairAmount) {
		return repairAmount*repairUnitPrice();
	}

	public static void repairShip() {
		int repairAmount=100-playerShip.shipHealth;
		repairShip(repairAmount);
	}

	/// <summary>
	/// The smaller of the missing health and the points cash can pay for: with cash 100, 15 per
	/// point and 40 missing, this gives 6.
	/// </summary>
	public static int maxRepairAmount() {
		int needed=100-playerShip.shipHealth;
		int affordable=playerShip.cash/repairUnitPrice();
		return affordable<needed ? affordable : needed;
	}

	/// <summary>
	/// If cash cannot cover the request, the amount drops to what cash pays for; with cash 100 at
	/// 15 per point, a request for 10 becomes 6 points for 90, leaving 10. The amount is not capped
	/// at the missing health here, so callers pass it in from repairPrice or maxRepairAmount.
	/// </summary>
	public static void repairShip(int repairAmount) {
		if (playerShip.cash<repairPrice(repairAmount)) {
			repairAmount=playerShip.cash/repairUnitPrice();
		}
		playerShip.cash-=repairPrice(repairAmount);
		if (playerShip.cash<0) {
			playerShip.cash=0;
		}
		playerShip.shipHealth+=repairAmount;
		// Counts each repair call toward the norepair criteria.
		achivements.updateAchivementCriteria(Achivements.AchivementType.norepair, 1);
	}

	/// <summary>
	/// Clamped to the bank balance; with 500 in the bank, a request for 800 takes 500 and adds 497
	/// to cash.
	/// </summary>
	public static void Withdraw(int amount) {
		if (amount>playerShip.cashInBank) {
			amount=playerShip.cashInBank;
		}
		playerShip.cashInBank-=amount;
		playerShip.cash+=(int)(amount*bankWithdrawComission);
	}

	/// <summary>
	/// Clamped to cash on hand; depositing 1000 removes 1000 from cash and credits 980.
	/// </summary>
	public static void Deposit(int amount) {
		if (amount>playerShip.cash) {
			amount=playerShip.cash;
		}
		playerShip.cash-=amount;
		playerShip.cashInBank+=(int)(amount*bankDepositComission);
	}

	/// <summary>
	/// Starts at 1.15 and rises by 0.05 for each 10000 of existing debt, so a debt of 20000 gives
	/// 1.25.
	/// </summary>
	public static float DebtMultiplier() {
		float multiplier=debtInitialInterest;
		multiplier+=playerShip.debt/10000f*0.05f;
		return multiplier;
	}

	/// <summary>
	/// Each call lends at most 10000 in cash and adds the amount times DebtMultiplier to the debt;
	/// with no debt, 10000 borrowed becomes 11500 owed.
	/// </summary>
	public static void Borrow(int amount) {
		if (playerShip.debt>MaxDebt) {
			return;
		}
		if (amount>10000) {
			amount=10000;
		}
		playerShip.debt+=(int)(amount*DebtMultiplier());
		playerShip.cash+=amount;
	}

	/// <summary>
	/// Payment is limited by both cash on hand and the debt, so it never overpays.
	/// </summary>
	public static void Repay(int amount) {
		if (amount>playerShip.cash) {
			amount=playerShip.cash;
		}
		if (amount>playerShip.debt) {
			amount=playerShip.debt;
		}
		playerShip.cash-=amount;
		playerShip.debt-=amount;
	}

	/// <summary>
	/// Truncated to int, so a debt below 20 does not grow: 19×1.05 = 19.95 stays 19.
	/// </summary>
	public static void debtInterest() {
		playerShip.debt=(int)(playerShip.debt*debtStandingInterest);
	}

	public static void applyNews() {
		todaysNews.applyNews();
	}

	/// <summary>
	/// The current idx becomes both the table key and the item's storeIDX, then the ref parameter
	/// moves the caller's counter on by one. Hashtable.Add throws on a key already present.
	/// </summary>
	private static void addStoreItem(ref int idx,string name,int costCredits,string description,AffectedShipValueType vType,int amount) {
		StoreItem item=new StoreItem();
		item.name=name;
		item.costCredits=costCredits;
		item.description=description;
		item.avalues[0].vType=vType;
		item.avalues[0].amount=amount;
		item.storeIDX=idx;
		storeTable.Add(idx++,item);
	}

	/// <summary>
	/// A new table replaces the old one, so any key 999 upgrade entry is dropped. Keys run 0 to 4
	/// cargo, 5 to 9 speed, 10 to 13 armor and 14 to 18 firepower.
	/// </summary>
	public static void populateStore() {
		storeTable=new Hashtable();
		int idx=0;

		storeCargoStartIdx=idx;
		addStoreItem(ref idx,"Cardboard boxes",1,"Oraganizing stuff in these wonderful boxes will give you an additional +1 storage space",AffectedShipValueType.shipSize,1);
		storeCargoNum++;
		addStoreItem(ref idx,"Storage Faciliating Program",10,"+5 storage spaces",AffectedShipValueType.shipSize,5);
		storeCargoNum++;
		addStoreItem(ref idx,"Anti-Matter Compressing Containers",15,"+10 storage spaces",AffectedShipValueType.shipSize,10);
		storeCargoNum++;
		addStoreItem(ref idx,"Zip Compressor Installment",20,"+25 storage spaces",AffectedShipValueType.shipSize,25);
		storeCargoNum++;
		addStoreItem(ref idx,"Nano Cargo Crates",30,"+40 storage spaces",AffectedShipValueType.shipSize,40);
		storeCargoNum++;

		storeSpeedStartIdx=idx;
		addStoreItem(ref idx,"Rocket Fuel Mixture",10,"+1 ship speed",AffectedShipValueType.shipSpeed,1);
		storeSpeedNum++;
		addStoreItem(ref idx,"Jet Engines",15,"+2 ship speed",AffectedShipValueType.shipSpeed,2);
		storeSpeedNum++;
		addStoreItem(ref idx,"Turbo Boosters",20,"+3 ship speed",AffectedShipValueType.shipSpeed,3);
		storeSpeedNum++;
		addStoreItem(ref idx,"Spice Convertor",30,"+4 ship speed",AffectedShipValueType.shipSpeed,4);
		storeSpeedNum++;
		addStoreItem(ref idx,"Hyper Drive",40,"+5 ship speed",AffectedShipValueType.shipSpeed,5);
		storeSpeedNum++;

		storeArmorStartIdx=idx;
		addStoreItem(ref idx,"Fortified hull",10,"+1 ship armor",AffectedShipValueType.shipArmor,1);
		storeArmorNum++;
		addStoreItem(ref idx,"Corbomite Armor Coating",15,"+2 ship armor",AffectedShipValueType.shipArmor,2);
		storeArmorNum++;
		addStoreItem(ref idx,"Indestructium Plating",25,"+3 ship armor",AffectedShipValueType.shipArmor,3);
		storeArmorNum++;
		addStoreItem(ref idx,"Organic Metal Hull",40,"+4 ship armor",AffectedShipValueType.shipArmor,4);
		storeArmorNum++;

		storeStrStartIdx=idx;
		addStoreItem(ref idx,"Personal Battle Drone",10,"+1 fire power",AffectedShipValueType.shipStrength,1);
		storeStrNum++;
		addStoreItem(ref idx,"Neutron Torpedoes",15,"+2 fire power",AffectedShipValueType.shipStrength,2);
		storeStrNum++;
		addStoreItem(ref idx,"Mulecular Distruptors",20,"+3 fire power",AffectedShipValueType.shipStrength,3);
		storeStrNum++;
		addStoreItem(ref idx,"The Corbomite Maneuver Device",40,"+4 fire power",AffectedShipValueType.shipStrength,4);
		storeStrNum++;
		// Counted in the firepower group; its gameTime effect adds a day to GameLength when
		// UpdateAffectedShipValues runs for it.
		addStoreItem(ref idx,"Fuel Pack",10,"Get an additional fuel pack",AffectedShipValueType.gameTime,1);
		storeStrNum++;
	}

	/// <summary>
	/// Cargo at the average price plus cash and bank; debt is not subtracted, so loans raise net
	/// worth, and through it repair prices and event rewards.
	/// </summary>
	public static int NetWorth() {
		return calculateCommoditiesValues()+playerShip.cash+playerShip.cashInBank;
	}

	public static int calculateCommoditiesValues() {
		int res=0;
		for (int i=0;i<NumCommodities;i++) {
			res+=inventoryCommodities[i]*avgPrice(i);
		}
		return res;
	}

	/// <summary>
	/// Subtracts debt at 120%, the cost of full repairs and a flat 1000, with a floor of 0: cash
	/// 5000 with a debt of 1000 and nothing else scores 5000 - 1200 - 1000 = 2800.
	/// </summary>
	public static int calculateScore() {
		float score=playerShip.cash+playerShip.cashInBank-playerShip.debt*1.2f+calculateCommoditiesValues()-repairPrice();
		score-=1000f;
		return (int)Mathf.Max(0f,score);
	}

	/// <summary>
	/// Moves to one unit past the start of the next day whatever time is left: from GameTime 800
	/// (day 1) to 2×720+1 = 1441. With GameLength 8 the last day starts at 7×720 = 5040, so the new
	/// time 5041 sets lastDay.
	/// </summary>
	public static void NewDay() {
		int day=GameTime/(DayLength*60);
		GameTime=(day+1)*DayLength*60+1;
		if (GameTime>=(GameLength-1)*DayLength*60) {
			lastDay=true;
		}
		// Interest comes first, then restocking and then repricing, so the new prices reflect the
		// grown stock.
		debtInterest();
		addComodities();
		calculatePrices();
		// Escorts are hired for one day only.
		escorts=0;
	}

	/// <summary>
	/// Same threshold NewDay uses to set lastDay: the start of day GameLength-1.
	/// </summary>
	public static bool IsLastDay() {
		return GameTime>=(GameLength-1)*DayLength*60;
	}

	/// <summary>
	/// From the last day on, this ends the game with empty news; otherwise it draws news, applies
	/// its effects at once and unlocks the matching news achievement.
	/// </summary>
	public static void generateNews() {
		Debug.Log(GameTime+" , "+((GameLength-1)*DayLength*60));
		if (GameTime>=(GameLength-1)*DayLength*60) {
			gameOver=true;
			todaysNews=GameNewsFactory.CreateNews(NewsType.noNews);
			return;
		}
		todaysNews=GameNewsFactory.CreateRandomNews();
		applyNews();
		// News achievements start at newsNoNews (53) and follow NewsType order. For example, bandits (4)
		// unlocks achievement 57. Both enums must keep their order.
		achivements.unlockAchivement((Achivements.AchivementType)((int)Achivements.AchivementType.newsNoNews+(int)todaysNews.newsType));
		if (todaysNews.newsType==NewsType.noNews) {
			achivements.updateAchivementCriteria(Achivements.AchivementType.NoNews3times, 1);
		}
	}

	/// <summary>
	/// Bounded by NumCommodities and NumLocations, so both arrays must be at least 3 by 3.
	/// </summary>
	public static void myArrayCopyMatrix(int[,] toArray,int[,] fromArray) {
		for (int i=0;i<NumCommodities;i++) {
			for (int j=0;j<NumLocations;j++) {
				toArray[i,j]=fromArray[i,j];
			}
		}
	}

	/// <summary>
	/// toArray must be at least as long as fromArray; the copy runs over the source length.
	/// </summary>
	public static void myArrayCopy(int[] toArray,int[] fromArray) {
		for (int i=0;i<fromArray.Length;i++) {
			toArray[i]=fromArray[i];
		}
	}

	/// <summary>
	/// Copies references only, so both arrays then share the same StoreItem objects.
	/// </summary>
	public static void myArrayCopy(StoreItem[] toArray,StoreItem[] fromArray) {
		for (int i=0;i<fromArray.Length;i++) {
			toArray[i]=fromArray[i];
		}
	}

	/// <summary>
	/// Resets the run flags, clock and location, rebuilds the store and ship templates, and loads
	/// achievements from PlayerPrefs, creating and resetting a fresh set when none is stored.
	/// Stored achievements are reset when their version or their count of entries differs from the
	/// current ones.
	/// </summary>
	public static void Init() {
		gameOver=false;
		lastDay=false;
		GameTime=0;
		currentLocation=NumLocations;
		// The store must exist before any ship item bonus is recomputed, since
		// UpdateAffectedShipValues looks items up in storeTable.
		populateStore();
		initizalisePlayerShipsArray();
		travelEvent=GameEventFactory.CreateEvent(GameEventType.noEvent);
		Achivements loaded=(Achivements)XMLDeSerialize("Achivements_XML",typeof(Achivements));
		Debug.Log("a = "+loaded);
		if (loaded!=null) {
			achivements=loaded;
		}
		else {
			achivements=new Achivements();
			achivements.Reset();
		}
		Debug.Log("achivements = "+achivements);
		Debug.Log("Checking for achivements verion");
		if (achivements.myversion!=Achivements.version) {
			Debug.Log("Achivement Reset: Different version "+loaded.myversion);
			achivements.Reset();
		}
		Debug.Log("Checking for achivements length");
		if (achivements.EarnedAchievements.Length!=(int)Achivements.AchivementType.last) {
			Debug.Log(loaded.EarnedAchievements.Length+"!="+(int)Achivements.AchivementType.last);
			achivements.Reset();
		}
		Debug.Log(achivements.EarnedAchievements+" "+achivements.EarnedAchievements[0]+" "+achivements.EarnedAchievements[1]);
	}

	/// <summary>
	/// Init runs first to build the store and achievements, then this draws names, copies the
	/// initial cargo and matrices, builds the ship and sets prices before the welcome news.
	/// </summary>
	public static void InitGame(PlayerShipType inShipType) {
		Init();
		// Long names are only logged, not removed from the pools.
		foreach (string name in possiblecommoditiesNames) {
			if (name.Length>11) {
				Debug.Log("commodity "+name+" is too long "+name.Length+" chars");
			}
		}
		foreach (string name in possibleLocations) {
			if (name.Length>14) {
				Debug.Log("locatoin "+name+" is too long "+name.Length+" chars");
			}
		}
		// Draws again until each name differs from the ones already taken, which needs at least
		// three distinct entries in the pool.
		commoditiesNames[0]=possiblecommoditiesNames[Random.Range(0,possiblecommoditiesNames.Length)];
		commoditiesNames[1]=commoditiesNames[0];
		while (commoditiesNames[1]==commoditiesNames[0]) {
			commoditiesNames[1]=possiblecommoditiesNames[Random.Range(0,possiblecommoditiesNames.Length)];
		}
		commoditiesNames[2]=commoditiesNames[0];
		while (commoditiesNames[2]==commoditiesNames[0] || commoditiesNames[2]==commoditiesNames[1]) {
			commoditiesNames[2]=possiblecommoditiesNames[Random.Range(0,possiblecommoditiesNames.Length)];
		}
		// Same distinct-draw approach for the three market names.
		locationNames[0]=possibleLocations[Random.Range(0,possibleLocations.Length)];
		locationNames[1]=locationNames[0];
		while (locationNames[1]==locationNames[0]) {
			locationNames[1]=possibleLocations[Random.Range(0,possibleLocations.Length)];
		}
		locationNames[2]=locationNames[0];
		while (locationNames[2]==locationNames[0] || locationNames[2]==locationNames[1]) {
			locationNames[2]=possibleLocations[Random.Range(0,possibleLocations.Length)];
		}
		myArrayCopy(inventoryCommodities,inventoryCommoditiesInitial);
		myArrayCopyMatrix(commoditiesPriceLocatoinMatrix,commoditiesPriceLocatoinMatrixInitial);
		myArrayCopyMatrix(commoditiesQuantitiesLocatoinMatrix,commoditiesQuantitiesLocatoinMatrixInitial);
		playerShip=new PlayerShip(inShipType);
		// Overwrites the initial prices just copied with values computed from the initial stock.
		calculatePrices();
		// The welcome news changes nothing, but becomes todaysNews for display.
		todaysNews=GameNewsFactory.CreateNews(NewsType.firstNews);
		applyNews();
	}

	private void Start() {
	}

	private void Update() {
	}
	
	/// <summary>
	/// Base of all travel events. applyEvent sets destination and travelTime and changes game state
	/// at once; getAffectedValues reports the changes for display; TravelSuccess says whether the
	/// ship reaches the chosen market.
	/// </summary>
	[System.Serializable]
	public abstract class GameEvent {

        public abstract string eventText { get; }
        public abstract string eventName { get; }
        public abstract string LootLossText { get; }

        /// <summary>
        /// The type given by the factory; most subclasses return it from eventType, and travelTo
        /// uses that value to pick the achievement.
        /// </summary>
        protected GameEventType _et;

        /// <summary>
        /// Where the ship ends up; some events replace the requested location with another one.
        /// </summary>
        public int destination;
        /// <summary>
        /// Time charged by travelTo; 0 for events that already moved the clock themselves.
        /// </summary>
        public int travelTime;
        public abstract GameEventType eventType { get; }

        public abstract void applyEvent(int inLoc);

	    public abstract AffectedValues getAffectedValues();

        public abstract bool TravelSuccess();

        public GameEvent(GameEventType inet)
		{
            _et = inet;
		}
	}
		
	/// <summary>
	/// A plain trip: arrival at the requested market after the default travel time.
	/// </summary>
	[System.Serializable]
	public class GameEventNoEvent:GameEvent {
		
        public GameEventNoEvent(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                return "Safely arrived at destination.\n";
            }
        }

        public override string LootLossText {
            get {
                return string.Empty;
            }
        }

        public override string eventName {
            get {
                return "Arrived";
            }
        }

        public override GameEventType eventType {
            get {
                return GameEventType.noEvent;
            }
        }

        public override void applyEvent(int inLoc){
            destination = inLoc;
            travelTime = defaultTravelTime(destination);
        }

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }

        public override bool TravelSuccess()
        {
            return true;
        }
    }

	/// <summary>
	/// Finds cash and, for each commodity, maybe some cargo, all added to the state during
	/// applyEvent.
	/// </summary>
	[System.Serializable]
	public class GameEventWreckage:GameEvent {
		/// <summary>
		/// Cash added in applyEvent, shown in the loot text.
		/// </summary>
		int cashFound;
		/// <summary>
		/// Amounts found per commodity, kept for the loot text and getAffectedValues.
		/// </summary>
		CommodityVec[] comWreckFound = new CommodityVec[NumCommodities];

        public GameEventWreckage(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                return "Found some space wreckage on the way.";
            }
        }

        public override string eventName {
            get {
                return "Ship Wreckage";
            }
        }

        public override string LootLossText
        {
            get
            {
                string res = GameStateCS.commodityText(comWreckFound);
                if (cashFound > 0)
                    res += "<green>‡" + cashFound + "</green> Star Bucks";
                                
                return res;
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
			destination=inLoc;
            travelTime = defaultTravelTime(destination);
			// Cash found lies between 0 and a quarter of net worth.
			cashFound=(int)Random.Range(0,NetWorth()*0.25f);
			playerShip.cash+=cashFound;
			for (int j=0;j<NumCommodities;j++) {
				comWreckFound[j]=new CommodityVec();
				comWreckFound[j].commodity=j;
				// Range(0,100) gives 0 to 99, so values 76 to 99 pass: a 24% chance per commodity.
				if (Random.Range(0,100)>75) {
					// The int Range excludes its upper bound: with a typical amount of 15 the find
					// is 1 or 2.
					comWreckFound[j].amount=Random.Range(1,inventoryCommoditiesTypical[j]/4);
				}
				else {
					comWreckFound[j].amount=0;
				}
				// The stored amount is shown in full, but only what fits in the free space is
				// loaded.
				int totSpace=playerShip.totalSize-getTotalInv();
				int addAmount=Mathf.Min(totSpace,comWreckFound[j].amount);
				inventoryCommodities[j]+=addAmount;
			}
		}
		
		public override AffectedValues getAffectedValues() {
			AffectedValues retVal=new AffectedValues();
			retVal.moneyChange=cashFound;
			retVal.shipDamage=0;
			retVal.timeChange=0;
			retVal.inventoryComodityVec=new CommodityVec[comWreckFound.Length];
			for (int i=0;i<comWreckFound.Length;i++) {
				retVal.inventoryComodityVec[i]=new CommodityVec();
				retVal.inventoryComodityVec[i].amount=comWreckFound[i].amount;
				retVal.inventoryComodityVec[i].commodity=comWreckFound[i].commodity;
			}
			return retVal;
		}

        public override bool TravelSuccess()
        {
            return true;
        }
    }

	/// <summary>
	/// Finds one random commodity in an amount based on its typical quantity.
	/// </summary>
	[System.Serializable]
	public class GameEventPlanetoid:GameEvent {
		/// <summary>
		/// Index of the commodity found, used in eventText.
		/// </summary>
		public int commodityFound;
		CommodityVec[] comWreckFound = new CommodityVec[1];

        public GameEventPlanetoid(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "A planetoid with a deposit of " + commoditiesNames[commodityFound] + ".";

                return retVal;
            }
        }

        public override string eventName {
            get {
                return "Rare Commet";
            }
        }

        public override string LootLossText
        {
            get
            {
                return "You found:\n" + GameStateCS.commodityText(comWreckFound);
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
			destination=inLoc;
            travelTime = defaultTravelTime(destination);
			commodityFound=Random.Range(0,NumCommodities);
			comWreckFound[0]=new CommodityVec();
			comWreckFound[0].commodity=commodityFound;
			// With a typical amount of 15 the find is 8 to 29, since the int Range excludes its
			// upper bound.
			comWreckFound[0].amount=Random.Range(inventoryCommoditiesTypical[commodityFound]/2+1,inventoryCommoditiesTypical[commodityFound]*2);
			// Only what fits in the free space is loaded; the shown amount can be larger.
			int totSpace=playerShip.totalSize-getTotalInv();
			int addAmount=Mathf.Min(totSpace,comWreckFound[0].amount);				
			inventoryCommodities[commodityFound]+=addAmount;
		}

        public override AffectedValues getAffectedValues() {
            AffectedValues retVal = new AffectedValues();
            retVal.moneyChange = 0;
            retVal.shipDamage = 0;
            retVal.timeChange = 0;
            retVal.inventoryComodityVec = new CommodityVec[comWreckFound.Length];
            for (int i = 0; i < comWreckFound.Length; i++)
            {
                retVal.inventoryComodityVec[i] = new CommodityVec();
                retVal.inventoryComodityVec[i].amount = comWreckFound[i].amount;
                retVal.inventoryComodityVec[i].commodity = comWreckFound[i].commodity;
            }
            return retVal;
		}

        public override bool TravelSuccess()
        {
            return true;
        }
    }

	/// <summary>
	/// Stretches or shortens the trip by a random factor.
	/// </summary>
	[System.Serializable]	
	public class GameEventTurbulance:GameEvent  {
		/// <summary>
		/// Factor applied to the travel time, 0.5 to 1.5; below 1 the text shows its inverse, so
		/// 0.5 reads "2.0 times faster".
		/// </summary>
		float timeDiff;
        public GameEventTurbulance(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "Space Turbulence along the way.\n";
                if (timeDiff < 1.0f)
                {
                    retVal += "You got there <green>" + (1 / timeDiff).ToString("0.0") + "</green>times faster";
                }
                else
                {
                    retVal += "You got there <red>" + timeDiff.ToString("0.0") + "</red> times slower";
                }
            

                return retVal;
            }
        }

        public override string LootLossText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string eventName {
            get {
                return "Space Turbulence";
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
			destination=inLoc;
            travelTime = defaultTravelTime(destination);
			// A factor above 1 can make the trip longer than the time left today, and travelTo
			// then refuses it, except for a trip home.
			timeDiff=Random.Range(0.5f,1.5f);
			travelTime=(int)(travelTime*timeDiff);
		}

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }

        public override bool TravelSuccess()
        {
            return true;
        }
    }
	
	/// <summary>
	/// A wormhole that arrives at the requested market with no time charged.
	/// </summary>
	[System.Serializable]	
	public class GameEventNoTravelTime:GameEvent  {
		
        public GameEventNoTravelTime(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "You've encountered a wormhole.\n";
                retVal += "You reached your destination in <green> no time</green>!";
                return retVal;
            }
        }

        public override string LootLossText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string eventName {
            get {
                return "Wormhole";
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
			destination=inLoc;
            travelTime = 0;
            achivements.updateAchivementCriteria(Achivements.AchivementType.wormholes3, 1);
		}

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }

        public override bool TravelSuccess()
        {
            return true;
        }
    }	
	

	/// <summary>
	/// A wormhole that lands somewhere other than the requested destination; TravelSuccess is
	/// false.
	/// </summary>
	[System.Serializable]	
	public class GameEventDifferentPort:GameEvent  {
        public GameEventDifferentPort(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "You've encountered a wormhole.\n";
                retVal += "You reached another destination!";
                return retVal;
            }
        }

        public override string LootLossText
        {
            get
            {
                return string.Empty;
            }
        }


        public override string eventName {
            get {
                return "Wormhole";
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
	
			destination=inLoc;
			while (destination==inLoc) {
				// Range(0, NumLocations+1) gives 0 to 3, so home can be the new destination; the
				// draw repeats until it differs from the requested one.
				destination=Random.Range(0,NumLocations+1);
			}
			// The time charged is the default trip to the new destination from the current
			// location.
			travelTime=defaultTravelTime(destination);
            achivements.updateAchivementCriteria(Achivements.AchivementType.wormholes3, 1);
		}

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }

        public override bool TravelSuccess()
        {
            return false;
        }
    }
	
	/// <summary>
	/// The ship turns back home after spending the full trip time.
	/// </summary>
	[System.Serializable]
	public class GameEventAsteroids:GameEvent {
        /// <summary>
        /// The market that was requested before the turn-back.
        /// </summary>
        public int OrigLocation;

        public GameEventAsteroids(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "Asteroids blocking planet.\n";
                retVal += "returned to " + homeName + ".\n";

                return retVal;
            }
        }

        public override string LootLossText
        {
            get
            {
                return string.Empty;
            }
        }


        public override string eventName {
            get {
                return "Closed Port";
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
            OrigLocation = inLoc;
			destination=NumLocations; // return home
			// The full trip time is charged at once, so travelTime is 0 and travelTo adds nothing
			// more.
			GameTime+= defaultTravelTime(inLoc);
			travelTime=0;
		}

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }

        public override bool TravelSuccess()
        {
            return false;
        }

    }

    /// <summary>
    /// Hull damage of up to a quarter of current health on an otherwise normal trip.
    /// </summary>
    [System.Serializable]
	public class GameEventDebris:GameEvent {
		int damage;

        public GameEventDebris(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                return "You had to travel through a thick astroids belt.\nYou barely manged with your lives...";
            }
        }

        public override string LootLossText
        {
            get
            {
                return "Damage:\n<red>Hull -" + damage + "%</red>\n";
            }
        }


        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override string eventName {
            get {
                return "Asteroids";
            }
        }

        public override void applyEvent(int inLoc){
			destination=inLoc;
            travelTime = defaultTravelTime(inLoc);
            // At health 80 the damage is 0 to 19 after truncation.
            damage=(int)Random.Range(0,playerShip.shipHealth*0.25f);
			playerShip.shipHealth-=damage;
		}

        public override AffectedValues getAffectedValues()
        {
            AffectedValues retVal = new AffectedValues();
            retVal.moneyChange = 0;
            retVal.shipDamage = damage;
            retVal.timeChange = 0;
            return retVal;
        }

        public override bool TravelSuccess()
        {
            return true;
        }
    }
	
	/// <summary>
	/// An encounter whose result depends on the player's choice. The constructor rolls enemy type,
	/// strength and speed; Fight, Flee, Sacrifice or PayUp then rolls the result and stores it in
	/// outcome through GetOucome.
	/// </summary>
	[System.Serializable]
	public class GameEventEnemy:GameEvent {
		
		/// <summary>
		/// Compares player strength, counting items and escorts, with the enemy's: 20 against 12
		/// exceeds 18 and gives "Piece of cake", while 8 against 13 has 12 below 13 and gives
		/// "Impossible".
		/// </summary>
		public string Difficulty()
		{
            string retVal = string.Empty;
            int playerStrength = playerShip.shipStrength + playerShip.affectedShipValues.affectedShipStrength + escorts;

            if (playerStrength == enemyStrength)
			{
				retVal="Normal";
			}
			if (playerStrength > enemyStrength) {
				if(playerStrength>enemyStrength*1.5f) {
	                retVal="<green>Piece of cake!</green>";
				} 
				else {
					retVal="<green>Easy</green>";
				}
			}
            if (playerStrength < enemyStrength)
			{
				if(playerStrength *1.5f<enemyStrength) {
					retVal="<red>Impossible</red>";
				} else {
	                retVal="<red>Hard</red>";
				}
			}
    
            return retVal;
		}
		
		public enum EnemyType {Pirates,Monster1,Monster2,Competitor,last}
        public enum SituationType { Fight, Flee, Sacrifice, PayUp }
		/// <summary>
		/// Chooses the display name and the loss and reward rules in outComeLost and GetOucome.
		/// </summary>
		public EnemyType enemyType;
		public int enemyStrength;
		public int enemySpeed;
		#region Outcome
		/// <summary>
		/// Result of one choice, kept for the display texts and getAffectedValues.
		/// </summary>
		[System.Serializable]
		public class Outcome {
			public int cash;
			public int damage;
			public int inventory;
            public int fuelPacks;
			public SituationType situation;
			public bool won;
			/// <summary>
			/// Filled with zero entries by the constructor, so the loot text works even when no
			/// goods change hands.
			/// </summary>
			public CommodityVec[] cVec = new CommodityVec[NumCommodities];
            public Outcome()
            {
                for (int i = 0; i < NumCommodities; i++)
                {
                    cVec[i] = new CommodityVec();
                }
            }
        }
		#endregion 
		
		
        public GameEventEnemy(GameEventType inet) : base(inet)
		{
			// EnemyType.last is 4, so this picks one of the four real types.
			enemyType=((EnemyType)Random.Range(0,(int)EnemyType.last));
			
			// Int Range excludes the upper bound, so strength and speed are each 5 to 14.
			enemyStrength=Random.Range(5,15);
			enemySpeed=Random.Range(5,15);
			// No outcome until the player makes a choice; getAffectedValues returns empty values
			// until then.
			outcome=null;
        }
		public string EnemyName() {
			
			// Both monster types share one display name.
			switch(enemyType) {
			case EnemyType.Pirates:
                return "Pirates";
           	case EnemyType.Monster1:	  
			case EnemyType.Monster2:
				return "Space Monster";
			case EnemyType.Competitor:
				return "Rival Star Shipper";
			}
	        return "UNKONWN ENEMY";
			
		}


        public override string eventText {
            get {
                string retVal = "You encountered " + EnemyName() + "!\n";
                // Shows base strength and speed only, without item bonuses or escorts, which the
                // rolls do count.
                retVal += "Strength You: " + playerShip.shipStrength + " Enemy: " + enemyStrength + "\n";
                retVal += "Speed You:" + playerShip.shipSpeed + " Enemy: " + enemySpeed;
                return retVal;
            }
        }



        public override string LootLossText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string eventName {
            get {
                return string.Empty;
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }
        public override void applyEvent(int inLoc) {
			destination=inLoc;
            travelTime = defaultTravelTime(inLoc);
            
		}
		public Outcome outcome;
		
	    /// <summary>
	    /// Converts fuel packs to time at one day each.
	    /// </summary>
	    public override AffectedValues getAffectedValues() {
			if (outcome==null) {
				return new AffectedValues();
			}
			AffectedValues retVal=new AffectedValues();
			retVal.moneyChange=outcome.cash;
			retVal.shipDamage=outcome.damage;
            retVal.timeChange = outcome.fuelPacks * GameStateCS.DayLength * 60;
			retVal.inventoryComodityVec=new CommodityVec[outcome.cVec.Length];
			for (int i=0;i<outcome.cVec.Length;i++) {
				retVal.inventoryComodityVec[i]=new CommodityVec();
				retVal.inventoryComodityVec[i].amount=outcome.cVec[i].amount;
				retVal.inventoryComodityVec[i].commodity=outcome.cVec[i].commodity;
			}
			return retVal;
		}

        public override bool TravelSuccess()
        {
            return true;
        }


        /// <summary>
        /// Each side adds a 0 to 9 roll and ties go to the enemy: strength 15 against 10 compares
        /// 15 to 24 with 10 to 19.
        /// </summary>
        public bool Fight()
		{
            int playerRoll = playerShip.shipStrength + playerShip.affectedShipValues.affectedShipStrength + escorts + UnityEngine.Random.Range(0, 10);
            int enemyRoll = enemyStrength + UnityEngine.Random.Range(0, 10);
            bool res = playerRoll > enemyRoll;
    		outcome=GetOucome(SituationType.Fight,res);
			return res;
		}

		public bool Flee() {
            // Uses the same effective speed as travel, so a full hold slows the escape; escorts do
            // not count.
            int playerRoll = playerShip.shipSpeed + playerShip.affectedShipValues.affectedShipSpeed - playerShip.GetSpeedAddition() + UnityEngine.Random.Range(0, 10);
            int enemyRoll = enemySpeed + UnityEngine.Random.Range(0, 10);
            bool res = playerRoll > enemyRoll;
    		outcome=GetOucome(SituationType.Flee,res);
			return res;
		}
		
		public bool Sacrifice() {
            // Adds escorts and a higher minimum roll of 5 to speed, with no cargo penalty.
            int playerRoll = playerShip.shipSpeed + playerShip.affectedShipValues.affectedShipSpeed + escorts + UnityEngine.Random.Range(5, 10);
            int enemyRoll = enemySpeed + UnityEngine.Random.Range(0, 10);
            bool res = playerRoll > enemyRoll;
    		outcome=GetOucome(SituationType.Sacrifice,res);
			return res;
		}
		
		/// <summary>
		/// Always recorded as a loss; GetOucome takes cash and goods for it.
		/// </summary>
		public void PayUp() {
    		outcome=GetOucome(SituationType.PayUp,false);
		}
		
		public string FailureText(Outcome outcome) {
			string res="Failure!\n";
			switch(outcome.situation) {
			case SituationType.Fight:
				res="You have lost the battle to the enemy!";
				break;
			case SituationType.Flee:
				res="You tried your best, but the enemy has bested you...";
				break;
			case SituationType.Sacrifice:
				res="You tried feeding the monster some of your crew, but it didn't work.\nThe monster was too hungry.";
				break;
			case SituationType.PayUp:
				res="Better safe than sorry. You gave them some goods, and they went away.\nAt least you are still alive.";
				break;
			}
			return res;
		}
		
		/// <summary>
		/// A captured ship adds a line about the extra cargo space to the success text.
		/// </summary>
		public string SuccessText(Outcome outcome){
			string res="Success!";
			switch(outcome.situation) {
			case SituationType.Fight:
				res="You fought gloriously and defeated the enemy!";
				break;
			case SituationType.Flee:
				res="You were quick and clever, or maybe just lucky.\nAnyway, you got away this time.";
				break;
			case SituationType.Sacrifice:
				res="You fed the monster some of your crew, is the life of your crew less valuable than your valuables?\nDon't say we didn't warn you from an upcoming insurrection.";
				break;
			case SituationType.PayUp:
				res="Better safe than sorry. You gave them some goods, and they went away.\nAt least you are still alive.";
				break;
			}
			if (outcome.inventory>0) {
				res+="Captured enemy ship added <green>"+outcome.inventory+"</green> spaces to yours!\n";
			}
			return res;
		}
		
		public string OutcomeText(Outcome outcome) {
			if (outcome.won) {
				return SuccessText(outcome);
			} else {
				return FailureText(outcome);
			}
		}
		
		/// <summary>
		/// Wins list goods, cash and fuel packs; losses list goods, lost cash and damage.
		/// </summary>
		public string OutcomeLootLose(Outcome outcome) {
			string res=string.Empty;
			string tempres=GameStateCS.commodityText(outcome.cVec);
			if (outcome.won) {
				res+=tempres;
                if (outcome.cash > 0)
                    res += "<green> +‡" + outcome.cash + "</green> Star Bucks\n";
				if (outcome.fuelPacks>0) {
                    res+="<green>+" + outcome.fuelPacks + "</green> fuel packs\n";
				}

			}
			else {
				res+=tempres;
                // The wording depends on whether goods were already listed before the cash.
                if (outcome.cash < 0)
                    res += (tempres == string.Empty ? "Lost " : "and ") + "<red> -‡" + Mathf.Abs(outcome.cash) + "</red>\n";
				if (outcome.damage!=0)
                    res += "Damage: <red> " +outcome.damage + "%</red>";
			}
			
			return res;
		}
		
		
		/// <summary>
		/// For the first numToGet commodities, there is a 75% chance of an amount between Limit1
		/// and Limit2×commArr[i], truncated; otherwise 0. Gains are capped by the free space,
		/// losses are applied directly with the cargo floored at 0, and the recorded amount stays
		/// as drawn.
		/// </summary>
		public void RandomizeCommodityVec(CommodityVec[] cVec,float Limit1,float Limit2,int[] commArr,int numToGet) {
			for(int i=0;i<NumCommodities;i++) {
				// Commodities past numToGet keep the zero entries that the Outcome constructor
				// created.
				if (i>=numToGet) {
					break;
				}
				CommodityVec c=new CommodityVec();
				c.commodity=i;
				Debug.Log("l1 " +Limit1+" l2 "+Limit2+" arr[i] "+commArr[i]);
				if (Random.Range(0,100)<75) {
					c.amount=(int)Random.Range(Limit1,Limit2*commArr[i]);
				}
				else {
					c.amount=0;
				}
                Debug.Log("cv1 = " + c.amount);
				if (c.amount>0) {
					int totSpace=playerShip.totalSize-getTotalInv();
					c.amount=Mathf.Min(totSpace,c.amount);
				}
				inventoryCommodities[i]+=c.amount;
				if (inventoryCommodities[i]<0) {
					inventoryCommodities[i]=0;
				}	
                Debug.Log("cv = " + c.amount);
				cVec[i]=c;
			}
		}
		
		
		/// <summary>
		/// Damage grows with the enemy's strength above armor: strDiff = enemyStrength + 4 - armor,
		/// clamped to 0 to 7. For armor 10 and enemy strength 12, strDiff is 6, so pirates deal 40
		/// to 61 and monsters 33 to 89, divided by armor/10, which is 1 here.
		/// </summary>
		public void outComeLost(Outcome res) {
			float inventoryFactor=0.5f;
			int totalEffArmor = playerShip.shipArmor + playerShip.affectedShipValues.affectedShipArmor;
			int strDiff=Mathf.Max(enemyStrength+4-totalEffArmor,0);
			strDiff=Mathf.Min(strDiff,7);
			Debug.Log("effectiveArmor "+ totalEffArmor+" strDiff " + strDiff);
			if (enemyType==EnemyType.Pirates || enemyType==EnemyType.Competitor) {
				res.damage=(int)(Random.Range(10+5*strDiff,20+7*strDiff)/(totalEffArmor/10.0f));
				// Pirates and rivals also take 50 to 80% of cash plus bank, limited to cash on
				// hand, and all goods can be taken rather than half.
				res.cash=(int)Random.Range(TotalCash.totalcash*-0.5f,TotalCash.totalcash*-0.8f);
				res.cash=Mathf.Max(res.cash,-playerShip.cash);
				inventoryFactor=1.0f;
			} else {
				res.damage=(int)(Random.Range(15+3*strDiff,30+10*strDiff)/(totalEffArmor/10.0f));
			}
			playerShip.shipHealth-=res.damage;
			Cash.Add(res.cash);
			// Loss bounds are -1 and -factor times the goods carried; when cash was taken, only
			// the first two commodities are touched.
			RandomizeCommodityVec(res.cVec,-1,-1*inventoryFactor,inventoryCommodities,res.cash!=0 ?2:3);
			// Counts each lost encounter toward notloseanybattle.
			achivements.updateAchivementCriteria(Achivements.AchivementType.notloseanybattle, 1);
		}
		
		/// <summary>
		/// Builds the Outcome for a choice and applies its effects to cash, cargo, ship size and
		/// game length before returning it.
		/// </summary>
		public Outcome GetOucome(SituationType situationType,bool won) {
			float inventoryRand=0.5f;
			// Difficulty counts the escorts, which are used up by any encounter, whether it is won or lost.
			string difficulty = Difficulty();
			escorts = 0;
			Outcome res=new Outcome();
			res.situation=situationType;
			res.won=won;
			switch(situationType) {
			case SituationType.Fight:
				if (won) 
				{
					// Range(0,10) gives 0 to 9, so a won fight yields a fuel pack half the time,
					// adding a day to the game.
					if (UnityEngine.Random.Range(0, 10) < 5)
						res.fuelPacks = 1;
					GameLength += res.fuelPacks;
					if (res.fuelPacks > 0)
						achivements.updateAchivementCriteria(Achivements.AchivementType.fuelpacks, res.fuelPacks);
					
					if (enemyType==EnemyType.Pirates) {
						// Pirates pay 10 to 20% of net worth, rivals 20 to 40%; each has a 5%
						// chance of a captured ship adding cargo space.
						res.cash=(int)(Random.Range(NetWorth()*0.1f,NetWorth()*0.2f));
						inventoryRand=2;
						if (Random.Range(0,100)<5) {
							res.inventory=10;
							playerShip.shipSize+=res.inventory;
						}
						achivements.unlockAchivement(Achivements.AchivementType.pirates);
						achivements.updateAchivementCriteria(Achivements.AchivementType.pirates5, 1);
						achivements.updateAchivementCriteria(Achivements.AchivementType.pirates10, 1);
					} else if (enemyType==EnemyType.Competitor) {
						res.cash=(int)(Random.Range(NetWorth()*0.2f,NetWorth()*0.4f));
						inventoryRand=2;
						if (Random.Range(0,100)<5) {
							res.inventory=20;
							playerShip.shipSize+=res.inventory;
						}
					}
					else { // Monster
						if (enemyType == EnemyType.Monster1)
							achivements.unlockAchivement(Achivements.AchivementType.monsters1);
						else
							achivements.unlockAchivement(Achivements.AchivementType.monsters2);

							achivements.updateAchivementCriteria(Achivements.AchivementType.monsters5, 1);
						achivements.updateAchivementCriteria(Achivements.AchivementType.monsters10, 1);
						if (Random.Range(0,100)<5) {
							// Monsters have a 5% chance of paying 50 to 75% of net worth.
							res.cash+=(int)(Random.Range(NetWorth()*0.5f,NetWorth()*0.75f));
							playerShip.shipSize+=res.inventory;
						}
					}
					if (difficulty == "<red>Impossible</red>")
						achivements.unlockAchivement(Achivements.AchivementType.winImpossibleFight);
					// Bounds check on the achievements' list of defeated enemy kinds.
					if ((int)enemyType < achivements.enemyTypes.Length)
						achivements.enemyTypes[(int)enemyType] = true;
					achivements.checkAchivementCriteria(Achivements.AchivementType.allEnemies);

					Debug.Log("cash " + res.cash);
					Cash.Add(res.cash);
					// Loot bounds are 1 and the typical amount times the loot factor over 4:
					// pirates with a typical amount of 15 give up to 7.5, monsters up to 1.875.
					RandomizeCommodityVec(res.cVec,1,inventoryRand/4,inventoryCommoditiesTypical,res.cash!=0 ?2:3);
				}
				else {
					outComeLost(res);
				}
				break;
			case SituationType.Flee:
				if (!won) 
				{
					outComeLost(res);
				}
				else
					achivements.updateAchivementCriteria(Achivements.AchivementType.flee5times, 1);

				break;
			case SituationType.Sacrifice:
				achivements.updateAchivementCriteria(Achivements.AchivementType.sacrifice5times, 1);

            	if (!won) {
				    outComeLost(res);
                }
                // Set whether the sacrifice worked or not, so the next news can be a mutiny either
                // way.
                sacrificesLastTurn = true;
				break;
			case SituationType.PayUp:
				achivements.updateAchivementCriteria(Achivements.AchivementType.sacrifice5times, 1);

                // Paying up costs 20 to 40% of cash plus bank, limited to cash on hand, plus up to
                // twice the goods carried per commodity, with the cargo floored at 0.
                res.cash = (int)Random.Range(TotalCash.totalcash * -0.20f, TotalCash.totalcash * -0.4f);
				res.cash=Mathf.Max(res.cash,-playerShip.cash);
				inventoryRand=2;
				Cash.Add(res.cash);
				RandomizeCommodityVec(res.cVec,-1,-1*inventoryRand,inventoryCommodities,res.cash!=0 ?2:3);
				break; 
			}
			return res;
		}
	}
	
	/// <summary>
	/// The ship fails to leave: it stays put, loses time and takes damage.
	/// </summary>
	[System.Serializable]	
	public class GameEventTakeOffProblems:GameEvent  {
		private int damage;
		int fuelLost;

        public GameEventTakeOffProblems(GameEventType inet) : base(inet) { }

        public override string eventText {
            get {
                string retVal = "Takeoff problems.\n";
                retVal += "You couldn't take off properly.";
                return retVal;
            }
        }

        public override string LootLossText
        {
            get
            {
                string res = "Lost ";
                // Lost time as a percent of a day, truncated: 90 units gives 9000/12/60 = 12.
                res += "<red> " + fuelLost * 100 / DayLength / 60 + "%</red> fuel,\n";
                res += "ship sustained\n<red>" + damage + "%</red> damage";
                return res;
            }
        }

        public override string eventName {
            get {
                return "Launch Failure!";
            }
        }

        public override GameEventType eventType {
            get {
                return _et;
            }
        }

        public override void applyEvent(int inLoc){
			
			// The requested destination is ignored; the ship stays at its current location.
			destination=currentLocation;
			fuelLost=60+Random.Range(0,30);
			// The loss is capped to leave 5 units of the day.
			fuelLost=Mathf.Min(fuelLost,timeLeftUntilEndOfDay()-5);
			GameTime+=fuelLost;
			travelTime=0;
			// Damage is up to half of current health.
			damage=(int)Random.Range(0,playerShip.shipHealth*0.5f);
			playerShip.shipHealth-=damage;
		}

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues { timeChange = fuelLost, shipDamage = damage };
        }

        public override bool TravelSuccess()
        {
            return false;
        }
    }
	
	/// <summary>
	/// Order matters: it indexes eventChances and sets the achievement offset in travelTo; last is
	/// the count of types.
	/// </summary>
	public enum GameEventType {noEvent,turbulance,asteroids,wreckage,debris,differentPort,noTravelTime,takeOffProblems,enemy,planetoid,last};
	
    public class GameEventFactory {
		/// <summary>
		/// The type of the previous random event, used to avoid drawing the same one twice in a
		/// row.
		/// </summary>
		static GameEventType lastEvent=GameEventType.noEvent;
		
		/// <summary>
		/// Walks the running total of weights until it exceeds r: r = 30 passes noEvent (25) and
		/// turbulance (30) and stops at asteroids (35).
		/// </summary>
		public static GameEventType GetRandEventType(){
			int r=Random.Range(0,chancesSum());
			int rSum=0;
			for(int i=0;i<(int)GameEventType.last;i++) {
				rSum+=eventChances[i];
				if (r<rSum) {
					return (GameEventType)i;
				}
			}
			return GameEventType.noEvent;
		}
		/// <summary>
		/// Any type without its own case, such as last, gets a NoEvent.
		/// </summary>
		public static GameEvent CreateEvent(GameEventType inType) {
				Debug.Log("Event = "+inType);
				switch(inType) {
				case GameEventType.enemy:
					return new GameEventEnemy(inType);
		        case GameEventType.debris:
					return new GameEventDebris(inType);
		        case GameEventType.differentPort:
					return new GameEventDifferentPort(inType);
		        case GameEventType.wreckage:
					return new GameEventWreckage(inType);
				case GameEventType.planetoid:
					return new GameEventPlanetoid(inType);
				case GameEventType.asteroids:
					return new GameEventAsteroids(inType);
				case GameEventType.turbulance:
					return new GameEventTurbulance(inType);
				case GameEventType.takeOffProblems:
					return new GameEventTakeOffProblems(inType);
		        case GameEventType.noTravelTime:
					return new GameEventNoTravelTime(inType);
		        case GameEventType.noEvent:
					return new GameEventNoEvent(inType);
		        default:
					return new GameEventNoEvent(inType);
		        } 
		    }

		public static GameEvent CreateRandomEvent() {
			GameEventType et=GetRandEventType();
			// Repeats are redrawn except for noEvent and enemy, which may come up twice in a row.
			while (et==lastEvent && et!= GameEventType.noEvent && et!= GameEventType.enemy) {
				et=GetRandEventType();

			}
			lastEvent=et;
			return CreateEvent(et);
		}
	}
	
	/// <summary>
	/// Summary of an event's or news item's changes for display; inventoryComodityVec is left null
	/// when nothing changed.
	/// </summary>
	[System.Serializable]
	public class AffectedValues {
		public CommodityVec[] inventoryComodityVec;
		public int timeChange;
		public int moneyChange;
		public int shipDamage;
	}

    /// <summary>
    /// Base of daily news; applyNews changes state, and generateNews calls it as soon as the news
    /// is created.
    /// </summary>
    [System.Serializable]
    public abstract class GameNews {
        public abstract string newsText { get; }
        public abstract NewsType newsType { get; }
		public abstract void applyNews();
        public abstract AffectedValues getAffectedValues();

	}

    /// <summary>
    /// A signed quantity of one commodity; negative amounts are losses.
    /// </summary>
    [System.Serializable]
    public class CommodityVec {
		public int commodity;
		public int amount;
	}
	
	[System.Serializable]
	public class PriceChangeVec:CommodityVec {
        public int location;
	}

    [System.Serializable]
    public class GameNewsNoNews : GameNews
    {
        #region News
        public GameNewsNoNews()
        {
        }

        public override string newsText
        {
            get
            {
                return "No news is good news";
            }
        }

        public override NewsType newsType
        {
            get
            {
                return NewsType.noNews;
            }
        }

        public override void applyNews()
        {
        }

        public override AffectedValues getAffectedValues()
        {
            return new AffectedValues();
        }
        #endregion
    }

    [System.Serializable]
    public class GameNewsFirstNews : GameNews {
        #region News
        public GameNewsFirstNews() {
        }

        public override string newsText {
            get {
                string retVal = "Welcome to Star Shipping Inc.\n";
                retVal += "Buy and sell items, and trade them between stars systems, ";
                retVal += "before you run out of fuel.\nYou only have <green>" + GameLength + "</green> fuel packs.\n";
                retVal += "Your rank is determined by your profits.";
                
                return retVal;
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.firstNews;
            }
        }

        public override void applyNews()
        {
        }

        public override AffectedValues getAffectedValues() {
            return new AffectedValues();
        }
        #endregion
    }
    
	/// <summary>
	/// Offers two cargo upgrades, priced when the news is created at 20% and 50% of cash plus bank.
	/// </summary>
	[System.Serializable]
	public class GameNewsUpgrade:GameNews {

		public bool upgradedToday;
		public int offer1;
		public int offer2;
		public int price1;
		public int price2;
		#region News
		public GameNewsUpgrade() {
            upgradedToday = false;
            offer1 = 10;
            offer2 = 25;
            price1 = (int)((playerShip.cashInBank + playerShip.cash) * 0.2f);
            price2 = (int)((playerShip.cashInBank + playerShip.cash) * 0.5f);
        }

        public override string newsText {
            get {
                return "You get an offer to upgrade your ship\n";
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.upgrade;
            }
        }

        public override void applyNews()
        {
        }

        public override AffectedValues getAffectedValues() {
            return new AffectedValues();
        }

		/// <summary>
		/// Registers the chosen offer under key 999 and buys it with cash if affordable; Buy then
		/// adds key 999 to the ship's items, and the bonus is rebuilt from storeTable. Since
		/// populateStore creates a new table, a later Init drops key 999, and the next recompute
		/// skips it.
		/// </summary>
		public void upgradeShip(bool one) {
		    StoreItem perm=new StoreItem();
			perm.storeIDX=999;
			perm.name="Ship Inventory Upgrade";
			perm.costCash=one ? price1 : price2;
			perm.costCredits=0;
			perm.description="You get an offer to upgrade your ship";
			perm.avalues[0].vType=AffectedShipValueType.shipSize;
			perm.avalues[0].amount=one ? offer1 : offer2;
			// The Hashtable indexer gives null for a missing key and Add throws on a present one,
			// hence the two paths.
			if (storeTable[999]==null) {
				storeTable.Add(999,perm);
			} 
			else {
				storeTable[999]=perm;
			}
			if (!perm.CanBuy()) {
				return;
			}
			Debug.Log("Buying upgrade");
			perm.Buy();
			
			upgradedToday=true;
		}

        #endregion

    }

	/// <summary>
	/// News that changes cash, health and cargo by amounts drawn once in Randomize and added by
	/// applyNews.
	/// </summary>
	[System.Serializable]
	public abstract class GameNewsInventory:GameNews {

		public CommodityVec[] inventoryComodityVec;

        public int timeChange;
        public int moneyChange;
        public int shipDamage;

        #region News
        protected GameNewsInventory() {
        }

		/// <summary>
		/// Each value is drawn between 0 and a fraction of its base, so a negative fraction gives a
		/// loss. Cash losses are limited to the cash on hand. timeChange is always set to 0.
		/// </summary>
		public void Randomize(int timeRand1, int timeRand2,float cashRandPerc,float commondityRandPerc,float shipDamageRandPerc)
		{
			timeChange=0;
			moneyChange=Random.Range(0, (int)(NetWorth() * cashRandPerc));
			if (moneyChange<0) {
				moneyChange=Mathf.Max(moneyChange,-playerShip.cash);
			}
 			// With a negative fraction this is negative and applyNews lowers health: at health 80
 			// and -0.25, between 0 and -20.
 			shipDamage=Random.Range(0,(int)(playerShip.shipHealth*shipDamageRandPerc));
 			inventoryComodityVec=new CommodityVec[NumCommodities];
			for (int i=0;i<NumCommodities;i++) {
				CommodityVec c=new CommodityVec();
				c.commodity=i;
				// A fraction of -0.35 with 20 units carried gives 0 to -7, so the loss never
				// exceeds what is held.
				c.amount=Random.Range(0,(int)(inventoryCommodities[i]*commondityRandPerc));
				inventoryComodityVec[i]=c;
			}
		}
		public override void applyNews()
		{
			// Cash.Add keeps cash at 0 or above.
			Cash.Add(moneyChange);
			GameTime+=timeChange;
			playerShip.shipHealth+=shipDamage;
			foreach(CommodityVec c in inventoryComodityVec) {
				inventoryCommodities[c.commodity]+=c.amount;
			}
		}
	
		public override AffectedValues getAffectedValues() {
			AffectedValues retVal=new AffectedValues();
			retVal.moneyChange=moneyChange;
			retVal.shipDamage=shipDamage;
			retVal.timeChange=timeChange;
			retVal.inventoryComodityVec=new CommodityVec[inventoryComodityVec.Length];
			for (int i=0;i<inventoryComodityVec.Length;i++) {
				retVal.inventoryComodityVec[i]=new CommodityVec();
				retVal.inventoryComodityVec[i].amount=inventoryComodityVec[i].amount;
				retVal.inventoryComodityVec[i].commodity=inventoryComodityVec[i].commodity;
			}
			return retVal;
		}
        #endregion
    }
    [System.Serializable]
    public class GameNewsMutinee:GameNewsInventory {
        #region News
        public GameNewsMutinee() {
            // Takes up to a quarter of cash and of each cargo; health is not touched.
            Randomize(5,10,-0.25f,-0.25f,0);
        }

        public override string newsText {
            get {
                bool needAnd=false;
                string retVal = "<red>Mutiny!</red>\nYour ex-crew stole some goods!\n";
                foreach (CommodityVec c in this.inventoryComodityVec) {
                    if (c.amount==0) {
						continue;
					}
					retVal+=(needAnd?",":string.Empty);
					retVal+="<red>";
					retVal+=c.amount;
					retVal+="</red>";
					retVal=retVal+" "+commoditiesNames[c.commodity];
					needAnd=true;
                }
				if (moneyChange!=0) {
					retVal+=needAnd?"\n" : string.Empty;
				 	retVal=retVal+"<red>-‡"+Mathf.Abs(moneyChange)+"</red> Star Bucks.";
				}
                return retVal;
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.mutinee;
            }
        }
        #endregion
    }

    [System.Serializable]
    public class GameNewsHarborAttack:GameNewsInventory {
        #region News
        public GameNewsHarborAttack() {
            // Insurance pays up to 75% of net worth while up to 15% of the cargo and up to a
            // quarter of health are lost.
            Randomize(1,5,0.75f,-0.15f,-0.25f);
        }

        public override string newsText {
            get {
                bool needAnd=false;
                string retVal = "<red>Harbor Attack!</red>\n";
	            retVal += "You lost some goods:\n";
                foreach (CommodityVec c in this.inventoryComodityVec) {
                    if (c.amount==0) {
						continue;
					}
					retVal+=(needAnd?",":string.Empty);
					retVal+="<red>";
					retVal+=c.amount;
					retVal+="</red>";
					retVal=retVal+" "+commoditiesNames[c.commodity];
					needAnd=true;
                }
				retVal+=needAnd?"\n" : string.Empty;
				retVal+="<red>"+shipDamage+"%</red> damage\n";
				if (moneyChange!=0) {
				 	retVal=retVal+"Your insurance covered <green>+‡"+Mathf.Abs(moneyChange)+"</green>\n";
				}
                return retVal;
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.harborAttack;
            }
        }
        #endregion
    }


    [System.Serializable]
    public class GameNewsBandits:GameNewsInventory {
        #region News
        public GameNewsBandits() {
            // Takes up to 35% of cash and of each cargo.
            Randomize(1,2,-0.35f,-0.35f,0);
        }

        public override string newsText {
            get {
                bool needAnd=false;
                string retVal = "<red>Bandits</red>!\nThe bandits stole some goods\n";
                foreach (CommodityVec c in this.inventoryComodityVec) {
                    if (c.amount==0) {
						continue;
					}
					retVal+=(needAnd?",":string.Empty);
					retVal+="<red>";
					retVal+=c.amount;
					retVal+="</red>";
					retVal=retVal+" "+commoditiesNames[c.commodity];
					needAnd=true;
                }
				if (moneyChange!=0) {
					retVal+=needAnd?"\n" : string.Empty;
					
				 	retVal=retVal+"<red>-‡"+Mathf.Abs(moneyChange)+"</red> Star Bucks.";
				}
                
                return retVal;
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.bandits;
            }
        }

        #endregion
    }

    [System.Serializable]
    public class GameNewsFailedBandits:GameNewsInventory {
        #region News
        public GameNewsFailedBandits() {
            // A reward of up to 20% of net worth; with a fraction of 0 the cargo amounts stay 0.
            Randomize(0,0,0.2f,0,0);
        }

        public override string newsText {
            get {
                string retVal = "<green>Failed Bandits</green>!\nYou caught a group of bandits and got a reward when turning them in to the authorities.\n";
				if (moneyChange!=0) {
				 	retVal=retVal+"<green>+‡"+Mathf.Abs(moneyChange)+"</green> Star Bucks";
				}

                return retVal;
            }
        }

        public override NewsType newsType {
            get {
                return NewsType.failedBandits;
            }
        }

        #endregion
    }

    /// <summary>
    /// Order sets the news achievement offset in generateNews; random draws cover only the first
    /// six values, noNews through failedBandits.
    /// </summary>
    public enum NewsType {noNews,upgrade,mutinee,harborAttack,bandits,failedBandits,priceDiff,closedPort,pirates,guards,commet,firstNews};

    [Serializable]
    public class GameNewsFactory {   
		/// <summary>
		/// The previous random news type, used to avoid drawing the same one twice in a row.
		/// </summary>
		static NewsType lastnews=NewsType.noNews;
        public static NewsType GetRandNewsType() {
			// The int Range excludes 6, so this yields noNews through failedBandits.
			return (NewsType)Random.Range(0,6);
		}
		
		/// <summary>
		/// Types without their own case, priceDiff through commet, produce no news.
		/// </summary>
		public static GameNews CreateNews(NewsType inType) {
            switch(inType) {
				case NewsType.mutinee:
					return new GameNewsMutinee();
		        case NewsType.upgrade:
					return new GameNewsUpgrade();
		        case NewsType.harborAttack:
					return new GameNewsHarborAttack();
		        case NewsType.bandits:
					return new GameNewsBandits();
		        case NewsType.failedBandits:
					return new GameNewsFailedBandits();
		        case NewsType.firstNews:
					return new GameNewsFirstNews();
		        case NewsType.noNews:
		        default:
					return new GameNewsNoNews();
		        } 
		    }

		public static GameNews CreateRandomNews() {
			
			// Range(0,10) above 3 happens 6 times in 10, so a sacrifice is followed by a mutiny
			// 60% of the time; the flag is cleared only when the mutiny happens.
			if (sacrificesLastTurn && UnityEngine.Random.Range(0, 10) > 3) {
				sacrificesLastTurn = false;
				return CreateNews(NewsType.mutinee);
			}
			// Redraws until the type differs from the last random one; the mutiny path above does
			// not update lastnews.
			NewsType nt=GetRandNewsType();
			while (nt==lastnews) {
				nt=GetRandNewsType();
			}
			lastnews=nt;
			return CreateNews(nt);
		}
	}

    /// <summary>
    /// Restricts the binary formatter during save and load to GameStateCS.
    /// </summary>
    public sealed class VersionDeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the type name against the executing assembly instead of the stored one; any
        /// type other than GameStateCS, or a name that fails to resolve, throws
        /// SerializationException. Empty names return null, leaving the formatter to resolve the
        /// type itself.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
			
            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
            {

                Type typeToDeserialize = null;

                assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
       
                // The following line of code returns the type.

                typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

                if (typeToDeserialize == null || typeToDeserialize != typeof(GameStateCS))
                    throw new SerializationException("Type not allowed: " + typeName);

                return typeToDeserialize;
            }
            return null;
        }
    }
	
	#region PlayerShip

	/// <summary>
	/// An int list kept as a plain array so it serializes simply; Add makes a copy one element
	/// longer, and duplicate keys are kept.
	/// </summary>
	[System.Serializable]
	public class MyArrayListStoreItem  {
		public int[] myArray=new int[0];
		public void Add(int obj) {
			int newLen=myArray.Length;
			int[] tempArray=new int[newLen];
			myArrayCopy(tempArray,myArray);
			myArray=new int[newLen+1];
			myArrayCopy(myArray,tempArray);
			myArray[newLen]=obj;
		}
		/// <summary>
		/// Linear scan of the stored store keys.
		/// </summary>
		public bool Contains(int obj) {
			foreach(int i in myArray) {
				if (i==obj) {
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// One stat change carried by a store item.
	/// </summary>
	[System.Serializable]
	public struct AffectedShipValue {
		public AffectedShipValueType vType;
		public int amount;
	}
	
	/// <summary>
	/// Stats, money and owned items of one ship; base stats are set by type, and item bonuses live
	/// in affectedShipValues.
	/// </summary>
	[System.Serializable]
	public class PlayerShip {
	    public string shipName ;
		public PlayerShipType shipType;
		public string shipDescription;
		public int shipSize ;
		public int cash;
		public int cashInBank;
		public int debt;
		public int shipHealth;
		public int shipStrength; // bad guys avoiding, strong enough to fight for special items
		public int shipSpeed;
		public int shipArmor;
		/// <summary>
		/// Store keys of the items bought, turned into bonuses by UpdateAffectedShipValues.
		/// </summary>
		public MyArrayListStoreItem itemsInventory;
		public AffectedShipValues affectedShipValues;
		/// <summary>
		/// Credits needed to unlock this ship type.
		/// </summary>
		public int costCredits;
		
		/// <summary>
		/// Builds a Sparrow, the first ship type; XmlSerializer needs this parameterless
		/// constructor and then overwrites the fields with the saved values.
		/// </summary>
		public PlayerShip() : this(PlayerShipType.ship1)
		{
		}
		/// <summary>
		/// A type without an init method, such as last, leaves the stats at their defaults.
		/// </summary>
		public PlayerShip(PlayerShipType inType) {
			switch(inType) {
			case PlayerShipType.ship1:
				initShip1();
				break;
			case PlayerShipType.ship2:
				initShip2();
				break;
			case PlayerShipType.ship3:
				initShip3();
				break;
			case PlayerShipType.ship4:
				initShip4();
				break;
			case PlayerShipType.ship5:
				initShip5();
				break;
			case PlayerShipType.ship6:
				initShip6();
				break;
			}
			itemsInventory=new MyArrayListStoreItem();
			affectedShipValues=new AffectedShipValues();
        }

        /// <summary>
        /// Cargo capacity: base size plus item bonus, the limit for buying and loot.
        /// </summary>
        public int totalSize {
            get {
                return shipSize + affectedShipValues.affectedShipSize;
            }
        }

        void initShip1() {
			shipName="Sparrow";
			shipDescription="An all round avarage ship.";
			shipType=PlayerShipType.ship1;
			shipSize=50;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 10; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 10;
			shipArmor=10;
	        shipHealth=100;
			costCredits=0;
		}
		
		void initShip2() {
			shipName="Moth";
			shipDescription="A small, but fast ship.";
			shipType=PlayerShipType.ship2;
			shipSize=40;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 8; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 14;
			shipArmor=11;
	        shipHealth=100;
			costCredits=10;
		}

		void initShip3() {
			shipName="Komodo";
			shipDescription="A large, heavy and well fortified vessel.";
			shipType=PlayerShipType.ship3;
			shipSize=60;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 13; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 7;
			shipArmor=10;
	        shipHealth=100;
			costCredits=15;
		}

        void initShip4() {
			shipName="Sparrow MK II";
			shipDescription="A large and heavily fortified freighter that can both defend itself and carry lots of cargo.";
			shipType=PlayerShipType.ship4;
			shipSize=100;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 12; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 10;
			shipArmor=20;
	        shipHealth=100;
			costCredits=40;
		}

		void initShip5() {
			shipName="Warthog";
			shipDescription="A Strong and powerful vessel, but very slow.";
            shipType = PlayerShipType.ship5;
			shipSize=75;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 17; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 5;
			shipArmor=10;
	        shipHealth=100;
			costCredits=80;
		}
		

		void initShip6() {
			shipName="Mosquito";
			shipDescription="A very small, and very fast ship, that can out run enemies quickly.";
			shipType=PlayerShipType.ship6;
			shipSize=30;
	        cash=1000;
	        cashInBank=0; 
	        debt=0;
	        shipStrength = 5; // bad guys avoiding, strong enough to fight for special items
	        shipSpeed = 20;
			shipArmor=7;
	        shipHealth=100;
			costCredits=95;
		}

		/// <summary>
		/// Share of capacity in use: 25 units in a hold of 50 give 0.5.
		/// </summary>
		public float GetSpeedMultipler() {
			return (float)getTotalInv()/totalSize;	
		}

		/// <summary>
		/// Speed penalty from cargo, up to 60% of base speed: half full at speed 10 gives 3.
		/// </summary>
		public int GetSpeedAddition() {
			return (int)(GetSpeedMultipler()*0.6f*shipSpeed);
			
		}

		
		public void AddItem(int idx) {
			itemsInventory.Add(idx);
			// Recomputes every bonus, including the new item's.
			affectedShipValues.UpdateAffectedShipValues();
		}
		/// <summary>
		/// Stat bonuses summed from the owned store items.
		/// </summary>
		[System.Serializable]
		public class AffectedShipValues {
			public int affectedShipSize ;
			public int affectedShipHealth;
			public int affectedShipStrength;
			public int affectedShipSpeed;
			public int affectedShipArmor;
			
			public AffectedShipValues() {
				initVals();
			}
			public void initVals() {
				this.affectedShipSize=0;  
				this.affectedShipHealth=0;  
				this.affectedShipStrength=0;   
				this.affectedShipSpeed=0;
				this.affectedShipArmor=0; 
			}
			
			/// <summary>
			/// Reads the static playerShip, not the ship that owns this object, so it only updates
			/// the ship in play; with no ship or no items it does nothing.
			/// </summary>
			public void UpdateAffectedShipValues() {
                if (playerShip == null || playerShip.itemsInventory==null)
					return;
				Debug.Log("init vals ");
				// Bonuses are rebuilt from the owned item list each time, so removing an item's
				// effect only needs a recompute. A gameTime item adds to GameLength, which initVals
				// does not reset, only when it is the item just added.
				initVals();
				foreach(int idx in playerShip.itemsInventory.myArray) {
                    StoreItem perm = (StoreItem)storeTable[idx];
					// Keys missing from storeTable, such as 999 after a rebuild, are skipped.
					if (perm==null)
						continue;
					Debug.Log("item = "+perm+"name =  "+ perm.name + "idx = "+perm.storeIDX);
					
					foreach (AffectedShipValue affected in perm.avalues) {
                        Debug.Log("item type " + affected.vType + " amount= " + affected.amount);
					switch(affected.vType) {
						case AffectedShipValueType.shipArmor:
                            affectedShipArmor += affected.amount;
							break;
						case AffectedShipValueType.shipSize:
                            affectedShipSize += affected.amount;
							break;
						case AffectedShipValueType.shipSpeed:
                            affectedShipSpeed += affected.amount;
							break;
						case AffectedShipValueType.shipStrength:
                            affectedShipStrength += affected.amount;
							break;
						case AffectedShipValueType.gameTime:
							if (idx == playerShip.itemsInventory.myArray[playerShip.itemsInventory.myArray.Length - 1])
								GameLength+=affected.amount;
							break;
						}
					}
                }
                    
            }
        }
    }

    /// <summary>
    /// last is the count of ship types, used to size the template array.
    /// </summary>
    public enum PlayerShipType {ship1, ship2, ship3, ship4, ship5, ship6, last}; 
	public enum AffectedShipValueType {shipSize,shipStrength,shipSpeed,shipArmor,gameTime};
    #endregion

    #region Credits

    public enum AffectedType {cash, locationPrice, time, inventory, shipSize, health, last};

    /// <summary>
    /// A credit balance kept in PlayerPrefs, so it carries over between runs; with no stored value
    /// GetInt reads 0.
    /// </summary>
    public class Credits
    {
        public static int credits
        {
            get
            {
                return PlayerPrefs.GetInt("Space Chips");
            }
            set
            {
                PlayerPrefs.SetInt("Space Chips", value);
            }
        }

        public static bool hasCredits(int amount)
        {
            return credits >= amount;
        }

        /// <summary>
        /// Fails without change when the balance is too low.
        /// </summary>
        public static bool buy(int amount)
        {
            if (!hasCredits(amount))
                return false;
            credits -= amount;
            return true;
        }

        public static void Add(int amount)
        {
            credits += amount;
        }

        /// <summary>
        /// Gives starting credits once per install, guarded by a PlayerPrefs flag; the amount is 10
        /// or 20 depending on HD.isFreeApp().
        /// </summary>
        public static void FirstTime()
        {
            int gotFree = PlayerPrefs.GetInt("Space Chips FirstTime", 0);
            if (gotFree==0)
            {
                PlayerPrefs.SetInt("Space Chips FirstTime",1);
                credits += HD.isFreeApp() ? 10 : 20;
            }

        }
    }

    /// <summary>
    /// Wrapper over the ship's cash; Add never lets it go below 0.
    /// </summary>
    public class Cash
    {
        public static int cash
        {
            get
            {
                return playerShip.cash;
            }
            set
            {
                playerShip.cash = value;
            }
        }

        public static bool hasCash(int amount)
        {
            return cash >= amount;
        }

        public static bool buy(int amount)
        {
            if (!hasCash(amount))
                return false;
            cash -= amount;
            return true;
        }

        public static void Add(int amount)
        {
            cash += amount;
            if (cash < 0)
                cash = 0;
        }
    }

    /// <summary>
    /// Cash helpers where totalcash also counts the bank.
    /// </summary>
    public class TotalCash
    {
        public static int playercash
        {
            get
            {
                return playerShip.cash;
            }
            set
            {
                playerShip.cash = value;
            }
        }

        public static int totalcash
        {
            get
            {
                return playerShip.cash + playerShip.cashInBank;
            }
            set
            {
                // Setting the total changes only cash, so the bank balance stays the same.
                playerShip.cash = value - playerShip.cashInBank;
            }
        }

        public static bool hasCash(int amount)
        {
			return playercash >= amount;        }

        public static bool buy(int amount)
        {
            if (!hasCash(amount))
                return false;
            playercash -= amount;
            return true;
        }

        /// <summary>
        /// No floor here, unlike Cash.Add.
        /// </summary>
        public static void Add(int amount)
        {
            playercash += amount;
        }
    }

    #endregion

    #region Store

    /// <summary>
    /// An upgrade priced in credits and or cash, with its stat change in avalues.
    /// </summary>
    [Serializable]
    public class StoreItem
    {
		public string name;
        public int costCash;
        public int costCredits;
        public string description;
        public int storeIDX;
        
        public AffectedShipValue[] avalues;
        
        public StoreItem()
        {
            // Holds exactly one stat change; populateStore and upgradeShip fill index 0.
            avalues=new AffectedShipValue[1];
        }

        /// <summary>
        /// Needs both the credits and the cash.
        /// </summary>
        public bool CanBuy() {
			return Credits.hasCredits(costCredits) && Cash.hasCash(costCash);
		}

		public bool HasItem() {
			return playerShip.itemsInventory.Contains(storeIDX);
		}
		
		public bool Buy() {
			if (!CanBuy()) {
				return false;
			}

            // The && means cash is charged only after the credits are taken.
            bool res = Credits.buy(costCredits) && Cash.buy(costCash);
			if (!res) {
				return false;				
			}
            Debug.Log("AddItem" + storeIDX);
			playerShip.AddItem(storeIDX);
			return true;		
		}
	}

    /// <summary>
    /// Input to setGameLength.
    /// </summary>
    public enum GameLengthType { tutorial, quickGame, longGame }

	#endregion

	#region ISerializable Members
	
	/// <summary>
	/// Restores the statics written by GetObjectData; each key must match exactly, including the
	/// names without an underscore. This runs during LoadGame's deserialization.
	/// </summary>
	public GameStateCS (SerializationInfo info, StreamingContext context){
        Debug.Log("called Deserizlize!");
        GameTime = (int)info.GetValue("GameTime", typeof(int));
		GameLength = (int)info.GetValue("GameLength", typeof(int));
		currentLocation = (int)info.GetValue("currentLocation", typeof(int));

		for(int i=0; i<NumCommodities; i++)
        {
            inventoryCommodities [i] = (int)info.GetValue("inventoryCommodities_" + (i), typeof(int));
        }

		for(int i=0; i<NumCommodities; i++)
        {
			commoditiesNames [i] = (info.GetString("commoditiesNames_" + (i)));
        }
		
		for(int i=0; i<NumLocations; i++)
        {
			locationNames [i] = (info.GetString("locationNames" + (i)));
        }
		for (int i=0;i<NumCommodities;i++) {
			for (int j=0;j<NumLocations;j++) {
				commoditiesPriceLocatoinMatrix [i, j] = (int)info.GetValue("commoditiesPriceLocatoinMatrix_" + (i) +"_"+(j), typeof(int));
			}
		}
		for (int i=0;i<NumCommodities;i++) {
			for (int j=0;j<NumLocations;j++) {
				commoditiesQuantitiesLocatoinMatrix [i, j] = (int)info.GetValue("commoditiesQuantitiesLocatoinMatrix"+(i)+"_"+(j), typeof(int));
			}
		}
	}
	
    /// <summary>
    /// Writes the clock, game length, location, cargo, the current names and both matrices under
    /// indexed keys read by the constructor above.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        Debug.Log("called Serialize!");
        info.AddValue("GameTime", GameTime);
		info.AddValue("GameLength", GameLength);
		info.AddValue("currentLocation", currentLocation);
		for(int i=0; i<NumCommodities; i++)
        {
			info.AddValue("inventoryCommodities_" + i, inventoryCommodities[i]);
        }
		for(int i=0; i<NumCommodities; i++)
        {
			info.AddValue("commoditiesNames_" + i, commoditiesNames[i]);
        }
		for(int i=0; i<NumLocations; i++)
        {
			info.AddValue("locationNames" + i, locationNames[i]);
        }
		for (int i=0;i<NumCommodities;i++) {
			for (int j=0;j<NumLocations;j++) {
				info.AddValue("commoditiesPriceLocatoinMatrix_" + i +"_"+ j, commoditiesPriceLocatoinMatrix[i,j]);
			}
		}
		for (int i=0;i<NumCommodities;i++) {
			for (int j=0;j<NumLocations;j++) {
				info.AddValue("commoditiesQuantitiesLocatoinMatrix" + i +"_"+ j, commoditiesQuantitiesLocatoinMatrix[i,j]);
			}
		}
    }
    
	#endregion

    /// <summary>
    /// Writes the three market names as consecutive text with no separators.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {

        Debug.Log("XML Writer");
        for(int i=0; i<NumLocations; i++)
           {
               writer.WriteString(locationNames[i]);
           }
    }

    /// <summary>
    /// Reads the three market names back in order.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        for (int i = 0; i < NumLocations; i++)
        {
            locationNames[i] = reader.ReadString();
        }
        Debug.Log("XML Reader , gametime = " + GameTime);
    }

    /// <summary>
    /// No schema is supplied.
    /// </summary>
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        return null;
    }
}
