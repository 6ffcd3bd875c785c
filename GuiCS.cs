/*
 * Runs the whole immediate-mode interface of a space trading game. Each OnGUI call reads the
 * screenName field, draws that screen and then any open popup windows. Button handlers advance the
 * game by assigning a new screenName, which takes effect on the next GUI event. Game numbers and
 * rules live in static GameStateCS members: this class reads them, calls their trade, travel, bank
 * and repair methods, and stores its own screen, destination and encounter stage in PlayerPrefs
 * beside GameStateCS.SaveGame. Platform services go through PlatformDependent, and purchase
 * results return as a PlayerPrefs string that CheckIfAddCredits polls each call. Start must run
 * LoadResources before screens draw the textures it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GuiCS : MonoBehaviour {
/// <summary>
/// Fraction of the planet sprite size by which a name label sits below the sprite's top edge; with
/// a 100 px planet the label rectangle starts 33 px down.
/// </summary>
private const float labelDistanceFromPlanet = 0.33f;
	/// <summary>
	/// Every value selects one branch of the OnGUI switch. The int value of screenName is written
	/// to PlayerPrefs by SaveGame and cast back in LoadGame, so reordering these names would send
	/// saved games to the wrong screen. `last` sizes screenMenuBGs and also marks "no paused
	/// screen" in beforePauseScreen.
	/// </summary>
	enum ScreenName {mainScreen, charSelect, buySell, map, hangar, repair, gameEvent, OBSOLETE, encounter,news, bank,dayStart,gameTypeChoose,debugScreen, pauseMenu, gameOver, startScreen, travel, inGameStore,escort,arrived, howToPlay , website, last };
	/// <summary>
	/// Chooses what RenderInfo draws in the bottom panel: MarketInfo draws prices, inventory, hull
	/// and cash, while shipInfo draws only the hull.
	/// </summary>
	enum RenderInfoType {noInfo, shipInfo, MarketInfo ,last };
	/// <summary>
	/// Tells RenderInfo which AffectedValues to color the panel with: today's news, the current
	/// travel event, or none.
	/// </summary>
	enum RenderInfoChanges {noInfoChange, newsChange, encounterChange,last };
	/// <summary>
	/// Which hangar action currently owns the central action button; none shows the welcome label
	/// instead.
	/// </summary>
	enum HangarButton {none, repair, refuel};
	/// <summary>
	/// The bank operation picked by the four bank buttons; none shows no slider and no action
	/// button.
	/// </summary>
	enum BankState {none,Deposit,Withdraw,Borrow, Repay};
	/// <summary>
	/// Progress of an enemy encounter. start shows the choice buttons; every other value makes
	/// RenderEncounter draw the outcome of that choice. Stored as an int in PlayerPrefs by
	/// SaveGame.
	/// </summary>
	enum EncounterStage {start, fight, flee, payUp,sacrifice};
	/// <summary>
	/// Each value names one tutorial popup. EnableHint maps a value to its message, and displayedHT
	/// records values whose popup was closed with OK so none is shown twice in a session.
	/// </summary>
	enum HintType {
		noHint,
		welcome,
		pressMapOrTravel,
		mapHint,
		Map1,Map2,Map3,Map4,Map5,
		BeforeTravel1,BeforeTravel2,Drones,
		Event1,
		News1,News2,News3,News4,
		Encounter1,Encounter2,Encounter3,Encounter4,Encounter5,
		Monster1, Pirate1,
		Lose, 
		SoldOut1, SoldOut2, LowFuel, HangarFuel, 
		Bank1, Bank2, Bank3, Bank4, Bank5, Broke, Damage,
		HangarRepair1, HangarRepair2, 
		Shop1, Shop2, Shop3,FullCargo, FullCargo2,
		Shipselect1, Shipselect2, Shipselect3, Shipselect4, Shipselect5,
		Colony1, Colony2, Colony3,
		shopNoCredits1
	};
	
	/// <summary>
	/// Chosen map target: -1 means none, 0 up to GameStateCS.NumLocations - 1 are planets, and the
	/// home button sets 3, which the map and travel code compare with GameStateCS.NumLocations to
	/// detect home.
	/// </summary>
	int destination=-1;
	/// <summary>
	/// Commodity whose buy or sell slider is open on the colony screen; -1 hides the confirm button
	/// and slider.
	/// </summary>
	int selectCommodity =-1;
	/// <summary>
	/// Slider value for the pending trade; kept as a float for the slider and truncated with an int
	/// cast when the trade runs and when its label is built.
	/// </summary>
	float buySellValue = 50f;
	ScreenName screenName;
	HangarButton hangarButton;
	BankState bankState;
	/// <summary>
	/// Amount on the bank slider; reset to 0 when an operation is picked or carried out so a new
	/// operation never starts from the old amount.
	/// </summary>
	int bankValue;
	/// <summary>
	/// Repair percentage on the hangar slider, seeded with GameStateCS.maxRepairAmount() when
	/// Repair is pressed.
	/// </summary>
	int repairValue;
	/// <summary>
	/// Number of drones chosen on the escort slider; cleared after hiring.
	/// </summary>
	int escortsToBuy;
	/// <summary>
	/// 0 plays music and button sounds, 1 silences both; mirrored in PlayerPrefs key "MusicOff".
	/// </summary>
	int musicOff;
	/// <summary>
	/// Taps on the hidden top-left button of the main screen, counted only while debugGame is set;
	/// more than 4 taps reveal the Debug button.
	/// </summary>
	int dbgCount;
	float debugX;
	/// <summary>
	/// Ship highlighted on the ship selection screen; cast to int to index
	/// GameStateCS.availablePlayerShips and shipSelectBG.
	/// </summary>
	GameStateCS.PlayerShipType shipSelected;

	/// <summary>
	/// Planet positions as fractions of the screen, multiplied by Screen.width and Screen.height
	/// when drawn, so the map scales with resolution.
	/// </summary>
	public Vector2 []planetPos = new Vector2[3];
	/// <summary>
	/// Ship marker positions in screen fractions, indexed by GameStateCS.currentLocation, which can
	/// hold the home index as well as a planet index.
	/// </summary>
	public Vector2 []shipPositions = new Vector2[4];
	public Vector2 []planetLabelPos  = new Vector2[4];

	/// <summary>
	/// Public texture slots; LoadResourceTextures overwrites most of them from Resources with the
	/// current prefix.
	/// </summary>
	public Texture logo = new Texture(),
			veldelinLogo = new Texture(),
			speakerOn = new Texture(),
			speakerOff = new Texture(),
			credsIcon = new Texture(),
			GameLost = new Texture(),
			shipSprite = new Texture(),
			homeSprite = new Texture(),
			homeSpriteFocus = new Texture(),
			homeBG = new Texture(),
			homeBGBBlurred = new Texture(),
			bankBG = new Texture(),
			newsBG = new Texture();
	/// <summary>
	/// Position of the home base sprite on the map as fractions of screen width and height.
	/// </summary>
	public Vector2 homePos = new Vector2(0.5f,0.2f);
	/// <summary>
	/// Map sprites per planet: normal, focused when chosen as destination, and gray when the planet
	/// can't be reached today.
	/// </summary>
	public Texture []planetSprites = new Texture[3];
	public Texture []planetFocus = new Texture[3];
	public Texture []planetGO = new Texture[3];
	/// <summary>
	/// Colony backgrounds indexed by location; the slot at GameStateCS.NumLocations holds the space
	/// station background used at home.
	/// </summary>
	public Texture []planetBGs = new Texture[4];
	/// <summary>
	/// Cockpit overlay per planet; RenderHUD falls back to hud when the ship is at home.
	/// </summary>
	public Texture []planetHud = new Texture[3] ;	
	public Texture HudSeperatorCommodities = new Texture(),
			HudSeperatorEventNoLoot = new Texture(),
			HudSeperatorEncounter = new Texture();
	/// <summary>
	/// Event backgrounds indexed by the int value of GameStateCS.travelEvent.eventType.
	/// </summary>
	public Texture []eventBGs = new Texture[10] ;			
	/// <summary>
	/// These three arrays are indexed by the int value of the enemy type: normal, defeated and
	/// fled-from backgrounds.
	/// </summary>
	public Texture []encounterBGs = new Texture[4] ;
	public Texture []encounterSuccessBGs = new Texture[4] ;
	public Texture []encounterFleeBGs = new Texture[4] ;
	public Texture []planetoidBGs = new Texture[3] ;
	/// <summary>
	/// Per-screen backgrounds indexed by ScreenName; several slots share one texture as assigned in
	/// LoadResourceTextures.
	/// </summary>
	public Texture []screenMenuBGs = new Texture[(int)ScreenName.last] ;

	public Texture mapBG = new Texture();
	public Texture []fuelFrame = new Texture[3];
	/// <summary>
	/// Encounter headers: 0 warning, 1 won, 2 lost, 3 got away, 4 and 5 failed to flee pirates or
	/// monsters, 6 paid up, 7 sacrifice.
	/// </summary>
	public Texture []EncounterTitles = new Texture[8];
	/// <summary>
	/// Store icons indexed by StoreItem.storeIDX.
	/// </summary>
	public Texture []storeIcons = new Texture[19];
	/// <summary>
	/// Ship selection backgrounds indexed by the int value of the selected ship type;
	/// LoadResourceTextures fills all six.
	/// </summary>
	public Texture []shipSelectBG = new Texture[6];
	public Texture ShopSeperator = new Texture();
	/// <summary>
	/// Text of the open hint popup; a non-empty value both shows the window and blocks SetUpPopUp
	/// from replacing it.
	/// </summary>
	string popUpMsg = string.Empty;
	/// <summary>
	/// Fill ratio of the animated refuel bar on the news screen; 1.0 means full, and values below 1
	/// grow each call of RenderNews.
	/// </summary>
	float fueling = 1.0f;
	/// <summary>
	/// Tips toggle inside the popup; copied into hints only when OK closes the window.
	/// </summary>
	bool enablehint = true;
	/// <summary>
	/// Hints closed with OK during this session, keyed by HintType; EnableHint skips any hint found
	/// here.
	/// </summary>
	System.Collections.Hashtable displayedHT = new System.Collections.Hashtable();  
	/// <summary>
	/// Screen to return to from the pause menu; ScreenName.last means no game is paused and hides
	/// the main menu's paused-game Resume button.
	/// </summary>
	ScreenName beforePauseScreen = ScreenName.last;
	/// <summary>
	/// Status text shared by ship selection and the store. While non-empty those screens show it
	/// and replace the buy button with an idle "Hold on.." label; purchase failure sets it and
	/// selecting something clears it.
	/// </summary>
	private string labelBelowCharSelect =string.Empty;
	/// <summary>
	/// Screen on which the last vibration fired; VibrateOnce compares it with screenName, and
	/// startScreen serves as the reset value.
	/// </summary>
	ScreenName vibrateOnce = ScreenName.startScreen; 
	/// <summary>
	/// currentBGPos is the smoothed tilt offset of parallax backgrounds; shipPos, startPos and
	/// DestPos are pixel positions for the travel animation.
	/// </summary>
	Vector3 currentBGPos = new Vector3(0f,0f,0f),
	shipPos = new Vector3(0f,0f,0f),
	startPos = new Vector3(0f,0f,0f),
	DestPos = new Vector3(0f,0f,0f);

	/// <summary>
	/// Fraction of the straight-line trip after which RenderTravel switches to the event screen;
	/// startTravel redraws it from 0.4 to 0.7 for each trip.
	/// </summary>
	float eventOccrance = 0.5f;
	/// <summary>
	/// Ship sprite edge in pixels; with a 1024 px wide screen and a ratio of 0.05 this gives 51.
	/// </summary>
	int shipSize()
	{
		return (int) (Screen.width * shipSizeRatio);
	}
	/// <summary>
	/// Planet sprite edge in pixels, derived from screen width like shipSize so sprites keep their
	/// proportion on any resolution.
	/// </summary>
	int planetSize()
	{
		return (int) (Screen.width * planetSizeRatio);
	}
	
	/// <summary>
	/// hints turns tutorial popups on or off; buySell is true for a pending purchase and false for
	/// a sale; renderBuyChips shows the chips window; spaceCreditsAdded makes the game-over award
	/// run once; highScored records that this session set a new high score.
	/// </summary>
	bool hints, 
		 openWebsiteState= false,
		 openWebsiteWhichSite  = false,
	     buySell=false, 
		 renderBuyChips = false,
		 spaceCreditsAdded =  false,
		 highScored = false;
	/// <summary>
	/// Slider minimum, unit price and slider maximum captured when a Buy or Sell button is pressed,
	/// then used by the confirm label and slider on later calls.
	/// </summary>
	int mymin=0, price = 0, mymax=0;
	/// <summary>
	/// lastTime is play time carried over from a saved game and added to Time.time; totalTimePlayed
	/// is the lifetime total read from PlayerPrefs at Start.
	/// </summary>
	float lastTime=0.0f,
		  totalTimePlayed = 0.0f;
	
	public AudioClip MusicTravel,MusicBattle,MusicMenu;
	public AudioClip[] buttonClicks = new AudioClip[4];

	/// <summary>
	/// Splits the text at newlines and lays each line out in its own horizontal group, so colored
	/// runs within a line sit side by side while the lines stack in the caller's layout.
	/// </summary>
	void multiColoredLabelLayout(string instring, GUIStyle normStyle, GUIStyle redStyle, GUIStyle greenStyle)
	{
		string []lines = instring.Split('\n');
		foreach(string thisLine in lines)
		{
			GUILayout.BeginHorizontal();
			multiColoredLabelLayoutOneLine(thisLine,normStyle, redStyle, greenStyle);
			GUILayout.EndHorizontal();
		}
	}
	/// <summary>
	/// Centers one line by putting "StrechSpace" labels on both sides that absorb the spare width
	/// equally.
	/// </summary>
	void multiColoredLabelLayoutCentered(string instring, 
		                                 GUIStyle normStyle,
		                                 GUIStyle redStyle, 
		                                 GUIStyle greenStyle)
	{
			GUILayout.BeginHorizontal();
		
				GUILayout.Label(string.Empty, "StrechSpace");
		
				multiColoredLabelLayoutOneLine(instring,normStyle, redStyle, greenStyle);
		
				GUILayout.Label(string.Empty, "StrechSpace");
		
			GUILayout.EndHorizontal();
	}


	/// <summary>
	/// Draws a line containing &lt;red&gt;...&lt;/red&gt; and &lt;green&gt;...&lt;/green&gt; runs.
	/// For "12&lt;red&gt; -3&lt;/red&gt;" the split on '&lt;' gives "12", "red&gt; -3" and
	/// "/red&gt;"; segment 0 has no '&gt;' and is drawn plain, odd segment 1 opens a red run with
	/// text " -3", and even segment 2 starts with the closing tag and draws whatever follows it in
	/// the normal style. The odd/even rule means opening and closing tags must alternate; nested
	/// tags break the pairing.
	/// </summary>
	void multiColoredLabelLayoutOneLine(string instring, GUIStyle normStyle, GUIStyle redStyle, GUIStyle greenStyle)
	{
		string []striptComponents = instring.Split(new char[]{'<'});
		// No '<' at all: the whole string is one normal label.
		if (striptComponents.Length <= 1)
		{
			GUILayout.Label(instring,normStyle);
			return ;
		}
		// Name of the most recent opening tag, checked against the next closing tag.
		string lastTag = string.Empty;
		for(int i=0;i< striptComponents.Length;i++)
		{
			string []tagAndText = striptComponents[i].Split('>');
			// Segments without '>' are drawn plain whatever their position, which covers leading
			// text and the empty segment after a trailing tag.
			if (tagAndText.Length == 1)
			{
				GUILayout.Label(tagAndText[0],normStyle);
				continue;
			}		
			// Even segments after the first begin with a closing tag; the text after '>' is plain
			// text following the colored run.
			if (i%2 == 0) // this is the tagless section.
			{
				if (tagAndText.Length != 2)
				{
					Debug.Log(string.Concat("Split error in multiColoredLabelLayout 1:",striptComponents[i]," 2(",
						                    tagAndText.Length,") ",tagAndText[0]));
				}
				// A closing tag that doesn't match the last opening tag is only logged; drawing
				// continues.
				if (
				     (i!=0) &&
				     (string.Compare("/"+lastTag,tagAndText[0]) != 0)
				   )
				{
					Debug.Log(string.Concat("error in closing tag ",lastTag," , ",tagAndText[0]," instring :'",instring,"'"));
				}
			
				// Skipping empty text avoids drawing zero-width labels between adjacent tags.
				if (tagAndText[1] != string.Empty)
					GUILayout.Label(tagAndText[1],normStyle);
			}
			else // this is the tag section
			{
				if(tagAndText.Length != 2)
				{
					Debug.Log("Split error in multiColoredLabelLayout 2");
				}
				// Only red and green select a style; any other tag name draws nothing for its text
				// but still becomes lastTag.
				switch(tagAndText[0])
				{
				case "red":
					if (tagAndText[1] != string.Empty)
						GUILayout.Label(tagAndText[1],redStyle);
					break;
				case "green":
					if (tagAndText[1] != string.Empty)
						GUILayout.Label(tagAndText[1],greenStyle);
					break;
				}
				lastTag = tagAndText[0];
			}
		}
	}
	
	/// <summary>
	/// Unity calls OnGUI for each GUI event, often several times a frame, so every screen method
	/// here is both drawing code and input handling, and must keep Begin/End layout calls paired on
	/// every path.
	/// </summary>
	void OnGUI () {
	
		// Starts a default game if no ship exists yet, so every screen can read
		// GameStateCS.playerShip without a null check.
		if (GameStateCS.playerShip == null )
		{
			GameStateCS.InitGame(GameStateCS.PlayerShipType.ship1);
			screenName = ScreenName.mainScreen;
		}

		PlatformDependent.fixFlippedOrientation();
		// Picks the GUI skin for this call; all style names and customStyles indices below refer
		// to whichever skin is set here.
		GUI.skin =  (HD.isHDFonts() ? spaceSkinHD: spaceSkin );
		
		// Polls the store result before drawing, so credits bought elsewhere already show on this
		// call.
		CheckIfAddCredits();
		
		// A zero-size button named "null" gives GUI.FocusControl("null") calls elsewhere a
		// harmless target, which removes the focus highlight from real buttons.
		GUI.SetNextControlName("null");
		GUI.Button( new Rect(0,0,0,0),string.Empty);
		
		//display leader board
		if (PlatformDependent.showLeaderboards && drClient.isReady)
		{
			Rect rect = new Rect(0, 0, Screen.width, Screen.height);
			GUI.Window(2, rect, LeaderboardWindow, "Leaderboard");
		}
		
		// Each case draws one screen and, for in-game screens, the bottom info panel matching it.
		switch (screenName)
		{
		case ScreenName.map:
			RenderMap();
			RenderInfo(RenderInfoType.MarketInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.escort:
			RenderEscort();
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.buySell:
			RenderLocation();
			RenderInfo(RenderInfoType.MarketInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.hangar:
			RenderHangar();
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.noInfoChange);
			RenderCash(RenderInfoChanges.noInfoChange,null);
			break;
		case ScreenName.inGameStore:
			RenderInGameStore();
			break;
		case ScreenName.mainScreen:
			RenderMainScreen();
			break;
		case ScreenName.charSelect:
			RenderCharSelect();
			break;
		case ScreenName.encounter:
			RenderEncounter();
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.arrived:
			// The arrived text is rebuilt every call; ArrivedStr depends on GameTime, so the
			// trivia line is stable only while GameTime stays the same.
			RenderArrived("Arrived at destination.\n"+ArrivedStr());
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.gameEvent:
			RenderGameEvent();
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.encounterChange);
			// Requested every call; EnableHint ignores the request after the hint was confirmed or
			// while another popup is open.
			EnableHint(HintType.Event1);
			break;
		case ScreenName.travel:
			// RenderTravel returns true when it has just switched to the event screen; returning
			// early skips the market panel and the popups for this call.
			if (RenderTravel())
			{
				Debug.Log("returning true");
				return;
			}
			RenderInfo(RenderInfoType.MarketInfo, RenderInfoChanges.noInfoChange);
			break;
		case ScreenName.news:
			RenderNews();
			RenderInfo(RenderInfoType.MarketInfo, RenderInfoChanges.newsChange);
			break;
		// dayStart draws nothing apart from any open popups.
		case ScreenName.dayStart:
			break;
		case ScreenName.bank:
			RenderBank();
			RenderInfo(RenderInfoType.shipInfo, RenderInfoChanges.noInfoChange);
			RenderCash(RenderInfoChanges.noInfoChange,null);
			break;
		case ScreenName.gameOver:
			RenderGameOver();
			break;
		case ScreenName.gameTypeChoose:
			RenderGameTypeChoose();
			break;
		case ScreenName.debugScreen:
			RenderDebug();
			break;
		case ScreenName.pauseMenu:
			RenderPause();
			break;
		case ScreenName.startScreen:
			RenderStartScreen();
			break;
		case ScreenName.website:
			RenderWebsite();
			break;
		}
		// Popups are drawn after the screen so their windows sit above it; both may be open at
		// once.
		RenderPopUp();
		RenderPopUpChips();
	}
	
	/// <summary>
	/// Fills the leaderboard window with one header row and one row per entry, each cell 80 px
	/// wide.
	/// </summary>
	void LeaderboardWindow(int i)
	{
		drLeaderboard leaderboard = drLeaderboards.GetLeaderboard(PlatformDependent.leaderboardId);
		
		// A missing leaderboard still gets a Close button so the full-screen window can be
		// dismissed.
		if (leaderboard == null)
		{
			GUILayout.Label("No leaderboard with ID " + PlatformDependent.leaderboardId + " exists.");
			if (GUILayout.Button("Close"))
				PlatformDependent.showLeaderboards = false;
			return;
		}
		GUILayout.BeginHorizontal();
			GUILayout.Label("Rank", GUILayout.Width(80));
			GUILayout.Label("Name", GUILayout.Width(80));
			GUILayout.Label("Score", GUILayout.Width(80));
			GUILayout.Label(leaderboard.val1Name, GUILayout.Width(80));
			GUILayout.Label(leaderboard.val2Name, GUILayout.Width(80));
			GUILayout.Label(leaderboard.val3Name, GUILayout.Width(80));
		GUILayout.EndHorizontal();
		
		foreach(drLeaderboardEntry entry in leaderboard.entries)
		{
			GUILayout.BeginHorizontal();
				GUILayout.Label(entry.rank.ToString(), GUILayout.Width(80));
				GUILayout.Label(entry.user.username, GUILayout.Width(80));
				GUILayout.Label(entry.score.ToString(), GUILayout.Width(80));
				GUILayout.Label(entry.val1, GUILayout.Width(80));
				GUILayout.Label(entry.val2, GUILayout.Width(80));
				GUILayout.Label(entry.val3, GUILayout.Width(80));
			GUILayout.EndHorizontal();
		}
		
		if (GUILayout.Button("Close"))
			PlatformDependent.showLeaderboards = false;
	}
	
	/// <summary>
	/// Startup order matters: musicOff is read before PlayMusic, which checks it; the game state
	/// exists before HD.Init and LoadResources; the store list is requested last.
	/// </summary>
	void Start()
	{
		Debug.Log("Start!");
		musicOff = PlayerPrefs.GetInt("MusicOff", 0);
		Debug.Log("Music Off "+musicOff);

		PlayMusic(MusicMenu);
		// Hints default on only while "NotFirstTimePlaying" is 0 or absent; RenderGameOver sets it
		// to 1 when the first game finishes.
		hints = PlayerPrefs.GetInt("NotFirstTimePlaying",0)==0;
		Debug.Log("calling GameStateCS.Init()");
		GameStateCS.InitGame(GameStateCS.PlayerShipType.ship1);
		// Lifetime play time is stored as whole seconds, so fractions from earlier sessions are
		// dropped.
		totalTimePlayed = PlayerPrefs.GetInt("TotalTimePlayed",0);
		Debug.Log("called GameStateCS.Init()");
		HD.Init();
		Debug.Log("called HD .Init()");
		LoadResources();
		PlatformDependent.ListStore();
		if (Application.isEditor)
		{
			debugGame = true;
		}
	}

	void Update () 
	{
	}

	/// <summary>
	/// Coroutine that posts a score only when it beats the player's stored leaderboard entry. With
	/// no entry the old score counts as 0, so any positive score is posted.
	/// </summary>
	IEnumerator PostDrScore(int newScore)
	{	
		//get the local user
		drUser localUser = drUsers.localUser;
		//get the local user's entry on the leaderboards
		drLeaderboardEntry userEntry = drLeaderboards.userEntry;
		int oldScore = 0;
		
		//if the user doesnt have an entry, then posting a score will mean they
		//automatically rank #1 - so make the score shown in-game 0
		if (userEntry != null)
			oldScore = userEntry.score;
		
		//only if the new score is better than old score, submit it
		if (newScore > oldScore)
		{
			Debug.Log("Submitting socre + "+newScore);
			// Waits for the post to finish before fetching, so the fetched entry reflects the new
			// score.
			yield return StartCoroutine(drLeaderboards.PostScore(PlatformDependent.leaderboardId, newScore));
			
			//fetch the entry to display the current player's entry
			StartCoroutine(drLeaderboards.FetchEntry(PlatformDependent.leaderboardId, localUser.id));
			Debug.Log("Done!");
		}
	}

	/// <summary>
	/// Shows a loading screen while an external site is open. openWebsiteState is a one-shot flag
	/// set by openWebsite, so the site is opened on the first call here and not on every later GUI
	/// event. The screen returns to the main menu once "sb_result" reads "webViewDone" or Back is
	/// pressed.
	/// </summary>
	void RenderWebsite()
	{
		RenderAcceleratedBGFS(screenMenuBGs[(int)screenName]);
		GUI.Label( new Rect(0,0,Screen.width,Screen.height),
			        ( PlatformDependent.WaitForWebsite()? "Loading...":"Opening Website...\nPress Back when done."),
			        "VeryBigOrangeLabel" );

		string shareResult = PlayerPrefs.GetString("sb_result");
		// Raw "sb_result" text is shown so the platform's reply is visible on this screen.
		GUILayout.Label(string.Empty+shareResult);

		if (openWebsiteState)
		{
			if (openWebsiteWhichSite)
			{
				PlatformDependent.OpenWebsiteMoreGames();
			}
			else 
			{
				PlatformDependent.OpenWebsite();			
			}
			openWebsiteState = false;
		}
		if (GUI.Button(new Rect(Screen.width*0.4f,Screen.height*0.75f, Screen.width *0.25f,Screen.height*0.15f),"Back") )
		{
			shareResult = "webViewDone";
		}
		if (shareResult == "webViewDone")
			screenName = ScreenName.mainScreen;

	}


	/// <summary>
	/// First message wins: while a popup is open, later requests are dropped. The window rectangle
	/// is reset so each popup opens at its initial place and size.
	/// </summary>
	void SetUpPopUp(string inStr)
	{
		if (popUpMsg != string.Empty) return;
		PopUpwindowRect = PopUpwindowInitialRect();

		popUpMsg = inStr;
	}
	
	/// <summary>
	/// Centered horizontally with 20% margins on both sides; 15% from the top and 60% of the
	/// height, leaving 25% below.
	/// </summary>
	Rect PopUpwindowInitialRect()
	{	
		return new Rect(Screen.width*0.2f, Screen.height*0.15f,  Screen.width*0.6f, Screen.height*0.6f);
	}

	/// <summary>
	/// Shared by both popup windows; GUILayout.Window returns the rectangle after layout, and it is
	/// stored so the next call starts from it.
	/// </summary>
	Rect PopUpwindowRect;
	void RenderPopUp()
	{
		if (popUpMsg == string.Empty) return;
		PopUpwindowRect  =  GUILayout.Window(0, 
			                                PopUpwindowRect, 
			                                PopUpWindowFunction, 
			                                string.Empty);
	}
	
	/// <summary>
	/// Body of the hint window. OK records currentHint in displayedHT, closes the popup and applies
	/// the tips toggle. EnableHint never sets a hint already in displayedHT, which keeps
	/// Hashtable.Add from meeting a duplicate key.
	/// </summary>
	void PopUpWindowFunction(int windowID)
	{
		if (GUILayout.Button(enablehint? "Disable Tips":"Enable Tips",(enablehint? "HintDisableLabel":"HintEnableLabel")))
		{
			// Only flips the pending toggle; hints changes when OK is pressed.
			enablehint = (enablehint? false:true);
		}
		GUILayout.Label(popUpMsg,"HintContent");
		GUILayout.BeginHorizontal();
		// Empty labels on both sides of OK stretch to center the button.
		GUILayout.Label(string.Empty);
		if (GUILayout.Button("OK","HintButton",GUILayout.Width(PopUpwindowInitialRect().width/2.0f)))
		{
			displayedHT.Add(currentHint,true);
			popUpMsg = string.Empty;
			currentHint = HintType.noHint;
			hints = enablehint;	
		}
		GUILayout.Label(string.Empty);
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Opens the chips window and resets the shared popup rectangle.
	/// </summary>
	void SetupPopUpChips()
	{
		renderBuyChips = true;
		PopUpwindowRect = PopUpwindowInitialRect();
	}
	void RenderPopUpChips()
	{
		if (!renderBuyChips) return;
		PopUpwindowRect  =  GUILayout.Window(1, 
			                                PopUpwindowRect, 
											PopUpWindowChipsFunction, 
			                                string.Empty);
	}
	
	/// <summary>
	/// Body of the chips window; the text and the Buy Chips button appear only when in-app purchase
	/// is available.
	/// </summary>
	void PopUpWindowChipsFunction(int windowID)
	{
		if (PlatformDependent.isInAppAvailable())
		{
			GUILayout.Label("Not enough Space Chips." +
				            "\nYou can earn more Space Chips by completing a game of starshipping. " +
				            "The higher your score, the more chips you get." +
				            "\nYou can also click \"Buy Chips\" to buy 100 Space Chips.",
							"HintContent");

		}
		else 
		{
			GUILayout.Label("Not enough Space Chips." +
				"\nYou can earn more Space Chips by completing a game of starshipping. " +
				"The higher your score, the more chips you get." +
				"\n",
				"HintContent");
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label(string.Empty);
		if (PlatformDependent.isInAppAvailable())
		{
			if (GUILayout.Button("Buy Chips","HintButton",GUILayout.Width(PopUpwindowInitialRect().width/3.0f)))
			{
				// Starts a purchase and closes the window; the result arrives later through
				// "sb_result" in CheckIfAddCredits, and the status text stays until then.
				PlatformDependent.BuyCredits();
				labelBelowCharSelect = "Accessing App Store. Please Wait.";
				renderBuyChips = false;
			}
		}

		if (GUILayout.Button("Close","HintButton",GUILayout.Width(PopUpwindowInitialRect().width/3.0f)))
		{
			renderBuyChips = false;
		}
		
		GUILayout.Label(string.Empty);
		GUILayout.EndHorizontal();
	}

	
	HintType currentHint;
	/// <summary>
	/// Shows one tutorial popup. Guards run in order: tips enabled, no hint already open, hint not
	/// yet confirmed. Screens call this every GUI event, so a hint turned away because another is
	/// open is asked for again later; Encounter1 to Encounter3 therefore appear one after another
	/// as each is confirmed.
	/// </summary>
	void EnableHint(HintType inHint)
	{
		if (!hints) return ;
		if (currentHint != HintType.noHint) return;
		if (displayedHT.Contains(inHint)) return;
		// currentHint is set before the message is built, so later requests are refused until OK
		// clears it.
		currentHint = inHint;
		string NamePre = PlatformDependent.GetPlayerName();
		// The player name is added with a leading " ,"; a name X makes the welcome text "Welcome
		// to Star Shipping ,X!". No name leaves the greeting without one.
		if (NamePre != string.Empty) NamePre = " ," + NamePre;	
		switch (currentHint)
		{
		case HintType.welcome: 
			SetUpPopUp("Welcome to Star Shipping"+NamePre+"!");
			break;
		case HintType.pressMapOrTravel: 
			SetUpPopUp("To Travel Press Map or Travel");
			break;
		case HintType.mapHint: 
			SetUpPopUp("To Travel, choose a star on the map then hit continue");
			break;
		case HintType.Map1: 
			SetUpPopUp("This is the navigation map, from here you can travel between colonies"+
			"\nTo choose where you want to go, you should look at the commodity board at the bottom of the screen." +
			"\nYou can see there are 3 commodities and their price varies between colonies.");
			break;
		case HintType.Map2: 
			SetUpPopUp(string.Empty);
			break;
		case HintType.Map3: 
			SetUpPopUp(string.Empty);
			break;
		case HintType.Map4: 
			SetUpPopUp("Travel where you can buy in the lowest price and then travel where you can sell in highest price - thus making money");
			break;
		case HintType.Map5: 
			SetUpPopUp("To travel, simply tap the colony of your choosing and press travel.");
			break;
		case HintType.BeforeTravel1: 
			SetUpPopUp("Space is full of monsters and pirates. If you have low firepower and lots of goods you should consider hiring drones.\n" +
					   "To hire drones, simply press the 'Hire drones' button on your left before tapping the travel button.");
			break;

		case HintType.BeforeTravel2: 
			SetUpPopUp(string.Empty);
			break;

		case HintType.Drones: 
			SetUpPopUp("Use the slider on your right to set the amount of drones you want to hire" +
			           "\nWhen your done tap the button to confirm");
			break;
			
		case HintType.Event1: 
			SetUpPopUp("You have encountered something in space" +
			          "\nSome encounters can be good, some aren't as good, and some can even get you killed.");
			break;
			
		case HintType.News1: 
			SetUpPopUp("You are currently refueling" +
			           "\nYou can see the number of fuel packs left decreased when you are done." +
			           "\nWhen the number of packs reaches 0 and you are our of fuel, the game ends.\n"+
			           "Get more fuel packs by winning fights against pirates and monsters.");
			break;


		case HintType.News2: 
			SetUpPopUp(string.Empty);
			break;

		case HintType.News3: 
			SetUpPopUp(string.Empty);
			break;
			
		case HintType.News4: 
			SetUpPopUp("While refueling - Incoming messages are displayed\n" +
			         "Some of these will be good and some will be... less good.");
			break;
			
		case HintType.Encounter1: 
			SetUpPopUp("You are under attack!\n" +
			"You have several options at your disposal." +
			"\nBefore choosing, look at the bottom of the hud:\nThe 'Difficulty' level will determine your ability to win the battle.");
			break;
		case HintType.Encounter2: 
			SetUpPopUp("If you choose to fight, we hope you bought some drones or some weapons at shop, as they increase Fire power and improve your survival chances." +
			"\nHowever you can always choose to flee.\n");
			break;
		case HintType.Encounter3: 
			SetUpPopUp("If you thinking to flee, the faster your ship speed is vs. your enemy's, you stand a better chance at fleeing." +
			"\nBut if it catches up to you, You'll pay dearly...");
			break;

		case HintType.Encounter4: 
			SetUpPopUp(string.Empty);
			break;

		case HintType.Encounter5: 
			break;

		case HintType.Monster1: 
			SetUpPopUp("Monsters will leave you alone if you sacrifice a few crew members" +
				"\nIt is bad luck though, and use it as your last resort.");
			break;
			
		case HintType.Pirate1: 
			SetUpPopUp("Pirates are only after loot." +
				"\nIf you think you can't win and can't flee, just surrender, it'll be less painful than losing.");
			break;				
			
		case HintType.Lose: 
			SetUpPopUp("You got damaged! Your ship armor is helping to reduce shield damage" +
			"\nThe higest armor you have, the lesser the damage to your hull");
			break;

		case HintType.SoldOut1: 
			SetUpPopUp("Uh-oh. Seems like this planet has ran out of a commodity" + 
			"\nwhen that happens you will see the buy button saying 'Sold Out'. ");
			break;

		case HintType.SoldOut2: 
			SetUpPopUp("This will usually mean the prices for that commodity will also be higher in this planet soon, due to supply and demand rules" +
			"\nCheck out the prices after refueling.");
			break;

		case HintType.LowFuel: 
			SetUpPopUp("Looks like you need to refuel" +
			"\nTo do so, Go to Star Shipping Inc. ");
			break;

		case HintType.HangarFuel: 
			SetUpPopUp("Your fuel is low. This is your time to refuel"+
			"\nJust click the button once you're ready.");
			break;

		case HintType.Bank1: 
			SetUpPopUp("This is the bank screen"+
			"\nYou can withdraw or deposit Star Bucks to your bank account"+
			"\nPirates and bandits can't steal money from your bank account.");
			break;
			
		case HintType.Bank2: 
			SetUpPopUp("However you need Star Bucks on you to buy and sell stuff, so you need to consider how much money to carry on you and how much to put in the bank.");
			break;
			
		case HintType.Bank3: 
			SetUpPopUp("For example, you might get an offer to upgrade your ship, if you don't have Star Bucks on you when that happens, you might not be able to afford it.");
			break;
			
		case HintType.Bank4: 
			SetUpPopUp("You can borrow money from the bank, with interest" +
			"\nOther than an interest on the loan itself, the interest raises every time you refuel" +
			"\n Your debt is subtracted from your final score.");
			break;
			
		case HintType.Bank5: 
			SetUpPopUp("After selecting an option, use the slider on your right to set the amount"+
			"\nWhen your done tap the middle button");
			break;
			
		case HintType.Broke: 
			SetUpPopUp("Oh no! You are broke! Hurry to the bank in the Star Shipping inc. to borrow some Star Bucks.");
			break;

		case HintType.Damage: 
			SetUpPopUp("Your hull was damaged! You can always repair you hull at Star Shipping inc. If your hull get below 0%, the game is over.");
			break;		
		
		case HintType.HangarRepair1: 
			SetUpPopUp("You ship needs repair" + 
			"\nDon't forget to repair before leaving Star Shipping Inc.");
			break;
		
		case HintType.HangarRepair2: 
			SetUpPopUp("Use the slider on your right to set up the amount you want to repair and tap middle button to confirm.");
			break;
			
			
		case HintType.Shop1: 
			SetUpPopUp("In Shop you can buy various upgrades to increase your speed, fire power, cargo hold, and armor. ");
			break;
			
		case HintType.Shop2: 
			SetUpPopUp("These upgrades cost space chips, which you gain by completing a session of the game, or by purchasing.");
			break;
			
		case HintType.Shop3: 
			SetUpPopUp("You can buy more than one item from the same criteria, for example: 2 cargo items");
			break;
			
		case HintType.FullCargo: 
			SetUpPopUp("You ship's cargo size determined how many commodities you can carry. ");
			break;
			
		case HintType.FullCargo2: 
			SetUpPopUp("Sometimes you'll get a chance to upgrade your cargo" +
			"\nAlso, you can always go to Shop and upgrade");
			break;
			
		case HintType.Shipselect1: 
			SetUpPopUp("Welcome to Star Shipping Inc."+NamePre);
			break;

		case HintType.Shipselect2: 
			SetUpPopUp("To begin playing, you need to choose a ship. Each ship has 4 properties" +
			         "\nSpeed, Fire power, Armor, and Cargo." +
					 "\nYou can also upgrade your ship later, at the shop in the hangar.");
			break;
		
		case HintType.Shipselect3: 
			SetUpPopUp(string.Empty);
			break;

		case HintType.Shipselect4:
			SetUpPopUp(string.Empty);
			break;
			
		case HintType.Shipselect5:
			SetUpPopUp("Feel free to choose the Sparrow now and click the Play button to start playing.");
			break;
			
		case HintType.Colony1: 
			// Shown on the colony screen, where currentLocation is a planet index, so
			// locationNames can be indexed directly.
			SetUpPopUp("Welcome to "+GameStateCS.locationNames[GameStateCS.currentLocation]+
				      "\nYou can buy and sell commodities here, just choose which one you want to buy or sell." +
					  "\nYou can see the commodity rates in all the colonies at the bottom of the screen.");
			break;
		
		case HintType.Colony2: 
			SetUpPopUp(string.Empty);
			break;		

		case HintType.Colony3: 
			SetUpPopUp("After choosing an option, use the slider on your right to set up the amount you want and tap middle button to confirm.");
			break;		
			
		case HintType.shopNoCredits1:
			// Message text depends on whether in-app purchase is offered on this platform.
			if (PlatformDependent.isInAppAvailable())
			{
				SetUpPopUp("You do not have enough Space Chips to buy this ship upgrade. "+
		   		           "Space credits are earned when finishing a game of Star Shipping Inc. But you can "+
			               "also purchase them at the in game app store."+
				           "\nClick 'Buy Chips' to access the appstore and buy more Space Chips." );
			}
			else 
			{
				SetUpPopUp("You do not have enough Space Chips to buy this ship upgrade. "+
		   		          "Space credits are earned when finishing a game of Star Shipping Inc. " );
			}
			break;
		}
	}

	/// <summary>
	/// Fuel packs left, as text. Integer division throughout: with DayLength 12 and GameTime 1500,
	/// 1500/60 is 25, 25/12 is 2, plus 1 gives 3 packs used, and a GameLength of 10 shows "7".
	/// </summary>
	string timeString()
	{
		int packsUsed = GameStateCS.GameTime/60/GameStateCS.DayLength + 1;
		return string.Empty+(GameStateCS.GameLength - packsUsed);
	}

	/// <summary>
	/// Hangar background with tilt parallax, blurred when a panel is drawn over it.
	/// </summary>
	void RenderHangarBG(bool Blurred)
	{
		RenderAcceleratedBG(Blurred ? homeBGBBlurred : homeBG);
	}

	/// <summary>
	/// Top-right menu button; saves the current screen in beforePauseScreen so the pause menu and
	/// main menu can return to it.
	/// </summary>
	void RenderMenuButton()
	{
		if (GUI.Button(new Rect(Screen.width*0.88f, Screen.height*0.01875f, Screen.width*0.1333333f, Screen.height*0.2f),
		               string.Empty, "MenuButton"))
		{
			beforePauseScreen = screenName;
			screenName = ScreenName.pauseMenu;
			PlatformDependent.HideAdmob();
		}
	}

	/// <summary>
	/// Cockpit overlay plus menu button. On a planet the per-planet cockpit is used; at home, where
	/// currentLocation equals NumLocations, the generic hud.
	/// </summary>
	void RenderHUD()
	{
		Texture hudTex = hud;
		if (GameStateCS.currentLocation < GameStateCS.NumLocations)
			hudTex = planetHud[GameStateCS.currentLocation];
		RenderBG(hudTex);
		RenderMenuButton();
	}

	void RenderHUDEncounter()
	{
		RenderBG(hudEncounter);
		RenderMenuButton();
	}

	void RenderHUDEvent()
	{
		RenderBG(hudEvent);
		RenderMenuButton();
	}

	void RenderHUDEscort()
	{
		RenderBG(hudEscort);
		RenderMenuButton();
	}

	/// <summary>
	/// Locations up to and including NumLocations pass the guard; NumLocations itself selects the
	/// station background in the extra planetBGs slot.
	/// </summary>
	void RenderPlanetBG()
	{
		if (GameStateCS.currentLocation > GameStateCS.NumLocations) return;
		RenderAcceleratedBG(planetBGs[GameStateCS.currentLocation]);
	}

	void RenderMapBG()
	{
		RenderBG(mapBG);
	}

	void RenderTimeLocattion()
	{
		RenderTimeLocattion(GameStateCS.GetLocationName());
	}

	void RenderTimeLocattion(string locStr)
	{
		RenderTimeLocattion(locStr, timeString());
	}

	/// <summary>
	/// Frame drawn over the fuel bars; home uses fuelFrame[0]. 3x4 HD textures get a taller
	/// rectangle lower on the screen.
	/// </summary>
	void RenderFuelFrame()
	{
		Texture frameTex = fuelFrame[0];
		if (GameStateCS.currentLocation < GameStateCS.NumLocations)
			frameTex = fuelFrame[GameStateCS.currentLocation];
		UnityEngine.Rect frameRect = new Rect(0, Screen.height * 0.125f, Screen.width * 0.53333336f, Screen.height * 0.1f);
		if (HD.isHDTextures3x4())
			frameRect = new Rect(0, Screen.height * 0.138f, Screen.width * 0.5f, Screen.height * 0.33333334f);
		GUI.DrawTexture(frameRect, frameTex);
	}

	/// <summary>
	/// Horizontal fuel bar whose width is ratio times 20.2% of screen width: on an 800 px screen
	/// the full width is 161 px and a ratio of 0.5 draws 80.5 px. Ratios of 0.2 and below swap in
	/// the red texture. Callers stack several calls, drawing later bars over earlier ones.
	/// </summary>
	void RenderFuel(float inRatio, Texture inTex)
	{
		int fullWidth = (int)(Screen.width * 0.202f);
		float barWidth = fullWidth * inRatio;
		float barY = HD.isHDTextures3x4() ? Screen.height * 0.138f : Screen.height * 0.125f;
		GUI.DrawTexture(new Rect(Screen.width * 0.075f, barY, barWidth, Screen.height * 0.0625f),
		                inRatio > 0.2 ? inTex : fuelBarRed);
	}

	/// <summary>
	/// Draws the fuel-pack counter and fuel gauge and the centered title. Order is the layering:
	/// black full bar, then current fuel ratio, then the frame on top, so the frame always covers
	/// the bar edges.
	/// </summary>
	void RenderTimeLocattion(string locStr, string Timestr)
	{
		GUI.DrawTexture(new Rect(Screen.width * 0.041666668f, Screen.height * 0.03125f, Screen.width * 0.13333334f, Screen.height * 0.2f),
		                GameStateCS.lastDay ? packsLeftRed : packsLeft);
		GUI.Label(new Rect(Screen.width * 0.2083f, Screen.height * 0.04375f, Screen.width * 0.03333f, Screen.height * 0.0375f),
		          Timestr, "PacksLeft");
		GUI.DrawTexture(new Rect(Screen.width * 0.041666668f, Screen.height * 0.078125f, Screen.width * 0.13333334f, Screen.height * 0.2f),
		                GameStateCS.stilTime() ? fuelLevel : fuelLevelRed);
		RenderFuel(1f, fuelBarBlack);
		RenderFuel(GameStateCS.timeLeftTillDayInRatio(), fuelBar);
		RenderFuelFrame();
		GUI.Label(HeadTitleRect(), locStr, "OrangeBigLabel");
	}

	void RenderHeadboard()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), headBoard);
	}

	/// <summary>
	/// Rank is the index of the first limit above the score: 300 passes 50, 100 and 250 and stops
	/// at 500, giving rank 3. Scores of 50000 and above get 14, one past the last limit.
	/// </summary>
	int GetRank(int score)
	{
		int[] rankLimits = new int[]{50, 100, 250, 500, 1000, 1500, 2000, 3000, 5000, 7500, 10000, 15000, 20000, 50000};
		for (int rank = 0; rank < rankLimits.Length; rank++)
		{
			if (score < rankLimits[rank])
				return rank;
		}
		return rankLimits.Length;
	}

	/// <summary>
	/// Shows the score's components in parentheses, each as a value over a caption; only nonzero
	/// parts appear except the fixed "-1000" start cash. Debt is shown times 1.2 and truncated, so
	/// 500 shows as 600. These labels are only a display; the total comes from
	/// GameStateCS.calculateScore.
	/// </summary>
	void renderScore(int score)
	{
		GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.28875f, Screen.width * 0.41666666f, Screen.height * 0.046875f),
		          "Total Score: ", "GameOverLabel");
		GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.338125f, Screen.width * 0.41666666f, Screen.height * 0.075f),
		          score.ToString(), "ScoreData");
		GUILayout.BeginArea(new Rect(Screen.width * 0.37916666f, Screen.height * 0.415f, Screen.width * 0.52666664f, Screen.height * 0.075f));
		GUILayout.BeginHorizontal();
		// Leading stretch label pushes the row to the right edge of the area.
		GUILayout.Label(string.Empty, "StrechSpace");
		renderScorePart("(", " ", "ScoreData");
		int damage = 100 - GameStateCS.playerShip.shipHealth;
		if (GameStateCS.playerShip.cash > 0)
			renderScorePart(GameStateCS.playerShip.cash.ToString(), "Cash", "ScoreDataGreen");
		renderScorePart("-1000", "Start Cash", "ScoreDataRed");
		if (GameStateCS.playerShip.cashInBank > 0)
			renderScorePart(" + " + GameStateCS.playerShip.cashInBank, "Cash in bank", "ScoreDataGreen");
		if (GameStateCS.playerShip.debt > 0)
			renderScorePart(" - " + (int)(GameStateCS.playerShip.debt * 1.2f), "Debt", "ScoreDataRed");
		int inventoryValue = GameStateCS.calculateCommoditiesValues();
		if (inventoryValue > 0)
			renderScorePart(" + " + inventoryValue, "Inventory", "ScoreDataGreen");
		if (damage > 0)
			renderScorePart(" - " + GameStateCS.repairPrice(), "Damagae", "ScoreDataRed");
		renderScorePart(")", " ", "ScoreData");
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// One score component: the value over its caption in a vertical group, so components line up
	/// as columns.
	/// </summary>
	void renderScorePart(string scorePart, string scorePartName, string style)
	{
		GUILayout.BeginVertical();
		GUILayout.Label(scorePart, style);
		GUILayout.Label(scorePartName, "ScoreDataLabel");
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Fifteen names against fourteen limits, so GetRank's largest result, 14, indexes the last
	/// name.
	/// </summary>
	string GetRankString(int score)
	{
		string[] rankNames = new string[]{"Space Amoeba", "Ship Wrecker", "Red Shirt", "Roger Wilco", "Economic Disaster",
		                                  "Master of Orion", "Chart blower", "Mastermind", "Merchant Prince", "Stock Overlord",
		                                  "Obi One  Commodity", "Wealth Catalyst", "Privateer", "Coin Lord", "Merchant King"};
		return rankNames[GetRank(score)];
	}

	/// <summary>
	/// Runs on every GUI event while the game-over screen is shown, so one-time work sits behind
	/// guards. Chips earned are half the game length plus the natural log of score/100: length 10
	/// with score 5000 gives 5 + (int)ln 50 = 5 + 3 = 8, and the free app divides that by 4 to 2.
	/// Scores under 200 add nothing because ln 1 is 0.
	/// </summary>
	void RenderGameOver()
	{
		// Clears the saved game so Resume can't reload a finished game.
		GameStateCS.ResetSaveGame();
		int score = GameStateCS.calculateScore();
		int chipsEarned = GameStateCS.GameLength / 2 + (int)Mathf.Log(Mathf.Max(score / 100, 1));
		if (HD.isFreeApp())
			chipsEarned /= 4;

		UnityEngine.Rect titleRect = new Rect(Screen.width * 0.42916667f, Screen.height * 0.1f, Screen.width * 0.41666666f, Screen.height * 0.046875f);
		// Health below zero means death: the lost background and a fixed award of 1 chip. Health
		// of exactly 0 takes the out-of-fuel branch.
		if (GameStateCS.playerShip.shipHealth < 0)
		{
			RenderBG(GameLost);
			GUI.Label(titleRect, "You died.", "GameOverLabel");
			chipsEarned = 1;
		}
		else
		{
			RenderScreenBG();
			GUI.Label(titleRect, "Out of fuel packs.", "GameOverLabel");
			GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.norepair);
			GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.notloseanybattle);
			GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.Finished);
			// Rank achievements exist for ranks 0 to 12, numbered on from rank0, so higher ranks
			// unlock none here.
			if (GetRank(score) < 13)
			{
				GameStateCS.achivements.unlockAchivement((Achivements.AchivementType)((int)Achivements.AchivementType.rank0 + GetRank(score)));
			}
		}
		renderScore(score);
		// Rank is shown only above zero health, so a dead player sees no rank.
		if (GameStateCS.playerShip.shipHealth > 0)
		{
			GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.505f, Screen.width * 0.41666666f, Screen.height * 0.046875f),
			          "Your Rank: ", "GameOverLabel");
			GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.55125f, Screen.width * 0.41666666f, Screen.height * 0.0625f),
			          GetRankString(score), "GameOverData");
		}

		int highScore = PlayerPrefs.GetInt("High Score");
		// Once saved, later calls read the new high score and no longer enter here, so the score
		// is submitted once per new record.
		if (score > highScore)
		{
			highScore = score;
			PlayerPrefs.SetInt("High Score", highScore);
			PlatformDependent.SubmitScore(score);
			if (PlatformDependent.isLeaderboardsAvailable())
				StartCoroutine(PostDrScore(score));
			highScored = true;
		}
		GUI.Label(new Rect(Screen.width * 0.06458333f, Screen.height * 0.1f, Screen.width * 0.28125f, Screen.height * 0.046875f),
		          "High Score: " + highScore, "GameOverHighScore");
		GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.6375f, Screen.width * 0.41666666f, Screen.height * 0.046875f),
		          "Space Chips Earned: ", "GameOverLabel");
		GUI.Label(new Rect(Screen.width * 0.42916667f, Screen.height * 0.696875f, Screen.width * 0.41666666f, Screen.height * 0.0625f),
		          "+" + chipsEarned.ToString(), "GameOverData");

		// Chip award, statistics and play counters happen once per finished game; startGame clears
		// the flag for the next one.
		if (!spaceCreditsAdded)
		{
			spaceCreditsAdded = true;
			GameStateCS.Credits.credits += chipsEarned;
			GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.earnMoreThan1000Credits, chipsEarned);
			PlatformDependent.SubmitChips(GameStateCS.Credits.credits);
			PlatformDependent.SubmitAllTimeChips(GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.earnMoreThan1000Credits]);
			Debug.Log("Criteria standging earned chips" + GameStateCS.achivements.criteriaStanding[(int)Achivements.AchivementType.earnMoreThan1000Credits]);
			// Marks the first game as done, so Start turns tutorial hints off on later launches.
			PlayerPrefs.SetInt("NotFirstTimePlaying", 1);
			int timesPlayed = PlayerPrefs.GetInt("TimePlaying", 0);
			PlayerPrefs.SetInt("TimePlaying", timesPlayed + 1);
			PlatformDependent.SubmitGamesPlayed(timesPlayed + 1);
			// Session time is this run's Time.time plus time carried from a loaded save.
			PlatformDependent.SubmitSessionTime((int)(Time.time + lastTime));
			PlatformDependent.SubmitTime((int)(Time.time + totalTimePlayed));
			PlayerPrefs.SetInt("TotalTimePlayed", (int)(totalTimePlayed + Time.time));
			PlatformDependent.CheckChallange(score);
		}

		GUILayout.BeginArea(new Rect(Screen.width * 0.31458333f, Screen.height * 0.8125f, Screen.width * 0.62916666f, Screen.height * 0.125f));
		GUILayout.BeginHorizontal();
		// The Button call is last in each && chain, so the button is only drawn when leaderboards
		// are available.
		if (PlatformDependent.isLeaderboardsAvailable() && GUILayout.Button("Share"))
		{
			PlatformDependent.ShareScore(score, GetRankString(score));
		}
		if (PlatformDependent.isLeaderboardsAvailable() && GUILayout.Button("Challenge"))
		{
			PlatformDependent.Challange(score);
		}
		if (GUILayout.Button("New Game"))
		{
			startNewGame();
		}
		if (GUILayout.Button("Main Menu"))
		{
			screenName = ScreenName.mainScreen;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Asks for a review after more than 3 finished games, or after more than 2 when this session
	/// set a high score.
	/// </summary>
	void TryToAskForReview()
	{
		int timesPlayed = PlayerPrefs.GetInt("TimePlaying", 0);
		if (timesPlayed > 3 || (timesPlayed > 2 && highScored))
			PlatformDependent.AskForReview();
	}

	/// <summary>
	/// Draws a loading screen for this call and switches to the website screen, which opens the
	/// site once; site1 true opens the more-games site.
	/// </summary>
	void openWebsite(bool site1)
	{
		openWebsiteState = true;
		openWebsiteWhichSite = site1;
		GUI.DrawTexture(new Rect(0, 0, Screen.height * 2, Screen.height), screenMenuBGs[(int)ScreenName.pauseMenu]);
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Loading...", "VeryBigOrangeLabel");
		screenName = ScreenName.website;
	}

	/// <summary>
	/// Rectangle with a 10% margin on every side.
	/// </summary>
	UnityEngine.Rect mostOfTheScreen()
	{
		return new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f);
	}

	/// <summary>
	/// The whole screen is one transparent button; any tap initializes and lists the store and
	/// moves to the main menu.
	/// </summary>
	void RenderStartScreen()
	{
		RenderScreenBG();
		if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "TransparantButton"))
		{
			PlatformDependent.InitStore();
			PlatformDependent.ListStore();
			screenName = ScreenName.mainScreen;
		}
	}

	void RenderMainScreen()
	{
		RenderAcceleratedBGFS(screenMenuBGs[(int)screenName]);
		GUI.Label(new Rect(0, 0, Screen.width * 0.2f, Screen.width * 0.2f), "Version: 24-11-10.008");
		// Hidden tap target in the top-left corner; taps count only while debugGame is set.
		if (GUI.Button(new Rect(0, 0, Screen.width * 0.2f, Screen.width * 0.2f), string.Empty, "TransparantButton") && debugGame)
		{
			dbgCount++;
		}
		GUI.DrawTexture(new Rect(Screen.width * 0.6f, Screen.height * 0.0625f, Screen.width * 0.53333336f, Screen.height * 0.8f), logo);
		UnityEngine.Rect makerLogoRect = new Rect(Screen.width * 0.65f, Screen.height * 0.853125f, Screen.width * 0.26666668f, Screen.height * 0.4f);
		GUI.DrawTexture(makerLogoRect, veldelinLogo);
		// The maker logo doubles as a link: tapping it unlocks an achievement and opens the
		// website screen.
		if (GUI.Button(makerLogoRect, string.Empty, "TransparantButton"))
		{
			GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.logo);
			openWebsite(false);
		}
		RenderMusicOnOffButtion(new Rect(Screen.width * 0.06458333f, Screen.height * 0.865625f, Screen.width * 0.06666667f, Screen.height * 0.1f));

		if (!HD.isHD() && GUI.Button(new Rect(Screen.width * 0.03f, Screen.height * 0.7f, Screen.width * 0.25f, Screen.height * 0.13f), "Upgrade to HD+"))
		{
			PlatformDependent.BuyHD();
		}
		if (HD.isFreeApp())
		{
			if (GUI.Button(new Rect(Screen.width * 0.03f, Screen.height * 0.5f, Screen.width * 0.25f, Screen.height * 0.13f), "Buy Full Game"))
			{
				PlatformDependent.BuyFull();
			}
			UnityEngine.Rect adRect = new Rect(0, Screen.height * 0.5f, Screen.width * 0.7305f, Screen.height * 0.15f);
			// Arguments are passed as x, y, height, width in that order.
			PlatformDependent.ShowAdmob((int)adRect.x, (int)adRect.y, (int)adRect.height, (int)adRect.width);
		}

		GUILayout.BeginArea(new Rect(Screen.width * 0.59583336f, Screen.height * 0.290625f, Screen.width * 0.35416666f, Screen.height * 0.6f));
		GUILayout.BeginVertical();
		// A paused game takes precedence; otherwise a saved game can be resumed when "SaveGame" is
		// "Yes" and HD.isFreeApp() returns false.
		if (beforePauseScreen != ScreenName.last)
		{
			if (GUILayout.Button("Resume Game"))
			{
				PlatformDependent.HideAdmob();
				playRandomButtonSound();
				screenName = beforePauseScreen;
				// Clearing beforePauseScreen hides Resume until the next pause.
				beforePauseScreen = ScreenName.last;
			}
		}
		else if (PlayerPrefs.GetString("SaveGame") == "Yes" && !HD.isFreeApp() && GUILayout.Button("Resume Game"))
		{
			PlatformDependent.HideAdmob();
			playRandomButtonSound();
			LoadGame();
		}
		if (GUILayout.Button("New Game"))
		{
			PlatformDependent.HideAdmob();
			playRandomButtonSound();
			startNewGame();
		}
		if (PlatformDependent.isLeaderboardsAvailable() && GUILayout.Button("Leaderboards"))
		{
			PlatformDependent.HideAdmob();
			playRandomButtonSound();
			PlatformDependent.ShowLeaderBoards();
		}
		int highScore = PlayerPrefs.GetInt("High Score");
		if (highScore > 0 && PlatformDependent.isLeaderboardsAvailable() && GUILayout.Button("Challenge A Friend"))
		{
			PlatformDependent.HideAdmob();
			PlatformDependent.Challange(highScore);
		}
		// Debug button needs more than four hidden taps and debugGame, which Start sets in the
		// editor.
		if (dbgCount > 4 && debugGame && GUILayout.Button("Debug"))
		{
			PlatformDependent.HideAdmob();
			playRandomButtonSound();
			screenName = ScreenName.debugScreen;
		}
		if (GUILayout.Button("More games"))
		{
			PlatformDependent.HideAdmob();
			openWebsite(true);
		}
		if (HD.AllowQuit() && GUILayout.Button("Quit"))
		{
			Application.Quit();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Resets per-run interface state and opens the game type screen. The game itself starts later
	/// in startGame, once a ship is chosen, and the quick game length set here is replaced by the
	/// player's choice.
	/// </summary>
	void startNewGame()
	{
		GameStateCS.Credits.FirstTime();
		GameStateCS.setGameLength(GameStateCS.GameLengthType.quickGame);
		shipSelected = GameStateCS.PlayerShipType.ship1;
		labelBelowCharSelect = string.Empty;
		destination = -1;
		fueling = 1.0f;
		screenName = ScreenName.gameTypeChoose;
		shipUpgraded = false;
		GameStateCS.achivements.NewGame();
		// HD builds pick new planet art for each game; all builds move planet positions.
		if (HD.isHD())
			RandomizePlanets(HD.getResourcesPrefix());
		RandomizePlanetPos();
	}

	/// <summary>
	/// Starts the run with the chosen ship; clearing spaceCreditsAdded lets the next game over
	/// award chips again.
	/// </summary>
	void startGame(GameStateCS.PlayerShipType inShip)
	{
		spaceCreditsAdded = false;
		GameStateCS.InitGame(inShip);
		screenName = ScreenName.news;
	}

	/// <summary>
	/// Ship selection with cost in chips. The selected ship's button keeps keyboard focus to show
	/// it highlighted, which is reapplied on each call. The bottom bar has three states: affordable
	/// with a Play or Rent button, unaffordable with a chips button, or a status text while a
	/// purchase is pending.
	/// </summary>
	void RenderCharSelect()
	{
		GameStateCS.PlayerShip ship = GameStateCS.availablePlayerShips[(int)shipSelected];
		RenderBG(shipSelectBG[(int)shipSelected]);
		if (GUI.Button(StoreExitButtonRect(), "Back", "ShopExitButton"))
		{
			shipSelected = GameStateCS.PlayerShipType.ship1;
			GUI.FocusControl("null");
			screenName = ScreenName.mainScreen;
			playRandomButtonSound();
			return;
		}
		float heightOffset = 0f;
		// HD layouts that aren't 3x4 raise the header and list by 5% of screen height.
		if (HD.isHD() && !HD.isHDTextures3x4())
			heightOffset = Screen.height * 0.05f;

		GUI.Label(new Rect(Screen.width * 0.060416665f, Screen.height * 0.090625f - heightOffset, Screen.width * 0.25f, Screen.height * 0.053125f),
		          "Choose Your Ship", "shipSelectHeader");
		GUILayout.BeginArea(new Rect(Screen.width * 0.060416665f, Screen.height * 0.153125f - heightOffset, Screen.width * 0.25f, Screen.height * 0.625f + heightOffset));
		GUILayout.BeginVertical();
		foreach (GameStateCS.PlayerShip availableShip in GameStateCS.availablePlayerShips)
		{
			// Ships after ship3 are listed only when HD.isHD() returns true.
			if (!HD.isHD() && availableShip.shipType > GameStateCS.PlayerShipType.ship3) continue;
			GUI.SetNextControlName("Button" + availableShip.shipName);
			if (GUILayout.Button(availableShip.shipName))
			{
				shipSelected = availableShip.shipType;
				playRandomButtonSound();
				GUI.FocusControl("Button" + availableShip.shipName);
			}
			// Refocusing every call keeps the highlight on the selected ship even after other
			// controls take focus.
			if (shipSelected == availableShip.shipType)
				GUI.FocusControl("Button" + availableShip.shipName);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(Screen.width * 0.7083333f, Screen.height * 0.1875f, Screen.width * 0.14583333f, Screen.height * 0.203125f));
		GUILayout.BeginVertical();
		GUILayout.Label("Speed", "shipSelectStat");
		GUILayout.Label("Fire Power:", "shipSelectStat");
		GUILayout.Label("Armor:", "shipSelectStat");
		GUILayout.Label("Cargo:", "shipSelectStat");
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(Screen.width * 0.86041665f, Screen.height * 0.1875f, Screen.width * 0.054166667f, Screen.height * 0.203125f));
		GUILayout.BeginVertical();
		GUILayout.Label(string.Empty + ship.shipSpeed, "shipSelectStat");
		GUILayout.Label(string.Empty + ship.shipStrength, "shipSelectStat");
		GUILayout.Label(string.Empty + ship.shipArmor, "shipSelectStat");
		GUILayout.Label(string.Empty + ship.shipSize, "shipSelectStat");
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(Screen.width * 0.7083333f, Screen.height * 0.434375f, Screen.width * 0.25f, Screen.height * 0.0625f));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Cost: ", "shipSelectStat");
		GUILayout.Label(credsIcon, "shipSelectStat", GUILayout.Height(Screen.height * 0.06f), GUILayout.Width(Screen.width * 0.035f));
		string costText = ship.costCredits > 0 ? string.Empty + ship.costCredits : "Free";
		GUILayout.Label(costText, "shipSelectStat");
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		GUILayout.BeginArea(StoreCreditsArea());
			GUILayout.Label("Space Chips: ","inGameStoreCreditsLabel");
			GUILayout.BeginHorizontal();
				GUILayout.Label(string.Empty+GameStateCS.Credits.credits.ToString("000"),"inGameStoreCredits");
				GUILayout.Label(ship.costCredits == 0 ? string.Empty : "-"+ship.costCredits, "inGameStoreCreditsAdd");
			GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Credits.buy runs only when the button was pressed, because && stops at a false
		// GUI.Button result; a failed buy leaves the player on this screen.
		if (GameStateCS.Credits.hasCredits(ship.costCredits))
		{
			labelBelowCharSelect = string.Empty;
			GUI.Label(inGameStoreRect(), ship.shipDescription, "inGameStoreInfo");
			if (GUI.Button(BuyButtonArea(), ship.costCredits == 0 ? "Play" : "Rent", "inGameStoreBuyButton") &&
			    GameStateCS.Credits.buy(ship.costCredits))
			{
				GUI.FocusControl("null");
				playRandomButtonSound();
				startGame(ship.shipType);
				if (ship.shipType == GameStateCS.PlayerShipType.ship2)
					GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.Moth);
				if (ship.shipType == GameStateCS.PlayerShipType.ship3)
					GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.Komodo);
				GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.spend100cred, ship.costCredits);
				// Returns straight after startGame so nothing more is drawn for the old screen in
				// this call.
				return;
			}
		}
		else if (labelBelowCharSelect == string.Empty)
		{
			GUI.Label(inGameStoreRect(), ship.shipDescription, "inGameStoreInfoRed");
			if (GUI.Button(BuyButtonArea(), PlatformDependent.isInAppAvailable() ? "Buy Chips" : "Rent", "inGameStoreBuyButton"))
			{
				SetupPopUpChips();
			}
		}
		else
		{
			GUI.Label(inGameStoreRect(), labelBelowCharSelect, "inGameStoreInfo");
			GUI.Label(BuyButtonArea(), "Hold on..", "inGameStoreBuyButtonIdle");
		}
		EnableHint(HintType.Shipselect1);
		EnableHint(HintType.Shipselect2);
		EnableHint(HintType.Shipselect5);
	}

	/// <summary>
	/// Toggles music, saves the setting, and starts or stops the AudioSource on the "MusicObj"
	/// object straight away.
	/// </summary>
	void RenderMusicOnOffButtion(UnityEngine.Rect inRect)
	{
		Texture speakerTex = musicOff == 0 ? speakerOn : speakerOff;
		if (GUI.Button(inRect, speakerTex, "TransparantButton"))
		{
			musicOff = (musicOff == 0) ? 1 : 0;
			PlayerPrefs.SetInt("MusicOff", musicOff);
			GameObject musicObj = GameObject.Find("MusicObj");
			AudioSource musicAudio = (AudioSource) musicObj.GetComponent("AudioSource");
			if (musicOff == 0)
				musicAudio.Play();
			else
				musicAudio.Stop();
		}
	}

	/// <summary>
	/// Flips hints directly, unlike the popup toggle, which waits for OK.
	/// </summary>
	void RenderTipsOnOffButton()
	{
		if (GUILayout.Button("Turn Tips " + (hints ? "Off" : "On")))
		{
			hints = (hints ? false : true);
		}
	}

	/// <summary>
	/// Developer screen with timers and buttons that reset or change stored settings, credits,
	/// saves and ads.
	/// </summary>
	void RenderDebug()
	{
		RenderScreenBG();
		GUILayout.BeginArea(mostOfTheScreen());
		GUILayout.BeginVertical();
		float sessionTime = Time.time + lastTime;
		float allTime = Time.time + totalTimePlayed;
		// Minutes and seconds; 125.7 s of session time shows as "02:05".
		GUILayout.Label("time:" + ((int)(sessionTime / 60f)).ToString("00") + ":" + ((int)(sessionTime % 60f)).ToString("00") +
		                " total time: " + ((int)(allTime / 60f)).ToString("00") + ":" + ((int)(allTime % 60f)).ToString("00"));
		if (GUILayout.Button("Back"))
			screenName = ScreenName.mainScreen;

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("show ad"))
			PlatformDependent.ShowAd();
		if (GUILayout.Button("hide ad"))
			PlatformDependent.HideAd();
		if (GUILayout.Button("show admob " + debugX))
			PlatformDependent.ShowAdmob((int)debugX, 0, 0, 0);
		if (GUILayout.Button("hide admob"))
			PlatformDependent.HideAdmob();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("submit Score"))
			StartCoroutine(PostDrScore(99));
		if (GUILayout.Button("Reset High Score"))
			PlayerPrefs.SetInt("High Score", 0);
		if (GUILayout.Button("Reset Achi"))
		{
			GameStateCS.achivements.Reset();
			GameStateCS.achivements.Save();
		}
		if (GUILayout.Button("Gamelevn=1"))
			GameStateCS.GameLength = 1;
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Reset credits"))
			GameStateCS.Credits.credits = 0;
		if (GUILayout.Button("Add credits"))
			GameStateCS.Credits.Add(100);
		if (GUILayout.Button("Reset HD"))
			PlayerPrefs.DeleteKey("HD");
		if (GUILayout.Button("add HD"))
			PlayerPrefs.SetInt("HD", 1);
		if (GUILayout.Button("Reset Full"))
			PlayerPrefs.DeleteKey("Full");
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Get Product List"))
			PlatformDependent.ListStore();
		if (GUILayout.Button("First Time Playing"))
		{
			PlayerPrefs.SetInt("NotFirstTimePlaying", 0);
			PlayerPrefs.SetInt("TimePlaying", 0);
		}
		if (GUILayout.Button("Ask For Review"))
			PlatformDependent.AskForReviewForced();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Save"))
			SaveGame();
		if (GUILayout.Button("Load"))
			LoadGame();
		if (GUILayout.Button("Reset"))
			GameStateCS.ResetSaveGame();
		GUILayout.EndHorizontal();

		string storeMessage = PlayerPrefs.GetString("sb_command");
		GUILayout.Label("command: " + storeMessage);
		storeMessage = PlayerPrefs.GetString("sb_result");
		GUILayout.Label("Result: " + storeMessage);
		GUILayout.Label("Time playing: " + PlayerPrefs.GetInt("TimePlaying", 0));
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Writes interface state next to GameStateCS.SaveGame. It writes nothing on the news,
	/// encounter, event and main screens. From the pause menu it stores the screen paused from, so
	/// loading returns to the game and not to the menu. lastTime plus Time.time accumulates play
	/// time across saves.
	/// </summary>
	void SaveGame()
	{
		if (screenName == ScreenName.news || screenName == ScreenName.encounter ||
		    screenName == ScreenName.gameEvent || screenName == ScreenName.mainScreen)
			return;
		PlayerPrefs.SetInt("SaveGame_destination", destination);
		if (screenName == ScreenName.pauseMenu)
			PlayerPrefs.SetInt("SaveGame_screenName", (int)beforePauseScreen);
		else
			PlayerPrefs.SetInt("SaveGame_screenName", (int)screenName);
		PlayerPrefs.SetInt("SaveGame_encounterStage", (int)encounterStage);
		PlayerPrefs.SetFloat("SaveGame_lastTime", lastTime + Time.time);
		GameStateCS.SaveGame();
	}

	/// <summary>
	/// Restores a save only when "SaveGame" is "Yes" and "SaveGameVersion" is "1.0".
	/// GameStateCS.LoadGame runs first, so the restored screen finds the game state in place.
	/// </summary>
	public void LoadGame()
	{
		if (PlayerPrefs.GetString("SaveGame") != "Yes" || PlayerPrefs.GetString("SaveGameVersion") != "1.0")
			return;
		GameStateCS.LoadGame();
		lastTime = PlayerPrefs.GetFloat("SaveGame_lastTime");
		destination = PlayerPrefs.GetInt("SaveGame_destination");
		encounterStage = (EncounterStage)PlayerPrefs.GetInt("SaveGame_encounterStage");
		screenName = (ScreenName)PlayerPrefs.GetInt("SaveGame_screenName");
	}

	/// <summary>
	/// Pause menu. Back to Game restores beforePauseScreen; Main menu leaves it set, so the main
	/// menu shows Resume.
	/// </summary>
	void RenderPause()
	{
		RenderAcceleratedBGFS(screenMenuBGs[(int)screenName]);
		RenderMusicOnOffButtion(new Rect(0, Screen.height * 0.85625f, Screen.width, Screen.height * 0.1f));
		GUI.Label(new Rect(0, Screen.height * 0.109375f, Screen.width, Screen.height * 0.075f), "Pause", "VeryBigOrangeLabel");
		GUILayout.BeginArea(new Rect(Screen.width * 0.30833334f, Screen.height * 0.25f, Screen.width * 0.38541666f, Screen.height * 0.546875f));
		GUILayout.BeginVertical();
		if (GUILayout.Button("Back to Game"))
		{
			screenName = beforePauseScreen;
			beforePauseScreen = ScreenName.last;
		}
		if (GUILayout.Button("Main menu"))
		{
			screenName = ScreenName.mainScreen;
		}
		RenderTipsOnOffButton();
		if (PlatformDependent.isLeaderboardsAvailable() && GUILayout.Button("Leaderboards"))
		{
			PlatformDependent.ShowLeaderBoards();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Game length choice; Tutorial forces hints on and the other two force them off, whatever the
	/// first-time setting was.
	/// </summary>
	void RenderGameTypeChoose()
	{
		RenderScreenBG();
		GUILayout.BeginArea(mostOfTheScreen());
		GUILayout.BeginVertical();
		GUILayout.Label("Game Type");
		if (GUILayout.Button("Tutorial"))
		{
			GameStateCS.setGameLength(GameStateCS.GameLengthType.tutorial);
			hints = true;
			labelBelowCharSelect = string.Empty;
			screenName = ScreenName.charSelect;
		}
		if (GUILayout.Button("Quick Game"))
		{
			GameStateCS.setGameLength(GameStateCS.GameLengthType.quickGame);
			hints = false;
			labelBelowCharSelect = string.Empty;
			screenName = ScreenName.charSelect;
		}
		if (GUILayout.Button("Long Game"))
		{
			GameStateCS.setGameLength(GameStateCS.GameLengthType.longGame);
			hints = false;
			labelBelowCharSelect = string.Empty;
			screenName = ScreenName.charSelect;
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Base rectangle for the bottom panels; the other InfoPanel methods copy it and change only x
	/// or width, so all share its top at 75.1% and height of 23% of the screen.
	/// </summary>
	UnityEngine.Rect InfoPanelRight()
	{
		return new Rect(Screen.width * 0.52f, 
			Screen.height * 0.751f,
			Screen.width * 0.21458334f,
            Screen.height * 0.23f);
	}

	UnityEngine.Rect InfoPanelRightBig()
	{
		UnityEngine.Rect rect = InfoPanelRight();
		rect.width = Screen.width  * 0.31f;
		return rect;
	}

	UnityEngine.Rect InfoPanelMiddle()
	{
		UnityEngine.Rect rect = InfoPanelRight();
		rect.x = Screen.width  * 0.28f;
		return rect;
	}

	UnityEngine.Rect InfoPanelLeft()
	{
		UnityEngine.Rect rect = InfoPanelRight();
		rect.x = Screen.width  * 0.05625f;
		return rect;
	}

	UnityEngine.Rect InfoPanelLeftAndMiddle()
	{
		UnityEngine.Rect rect = InfoPanelRight();
		rect.x = Screen.width  * 0.05625f;
		rect.width = Screen.width * 0.45f;
		return rect;
	}

	UnityEngine.Rect InfoPanelFull()
	{
		UnityEngine.Rect rect = InfoPanelRight();
		rect.x =  Screen.width *  0.041666f;
		rect.width = Screen.width *(0.64f);
		return rect;
	}

	/// <summary>
	/// Stat names go in one area and values in ShipInfoInventoryRect; both columns add one row per
	/// stat in the same order so each value lines up with its name, and cargo adds a fourth row to
	/// both.
	/// </summary>
	void RenderShipInfoNoArmor(bool cargo)
	{
		GUILayout.BeginArea(InfoPanelRight());
		GUILayout.BeginVertical();
		GUILayout.Label("Ship Speed", "ShipInfoLabelLeft"); 
		GUILayout.Label("Fire Power", "ShipInfoLabelLeft");
		GUILayout.Label("Armor", "ShipInfoLabelLeft");
		if (cargo)
			GUILayout.Label("Cargo", "ShipInfoLabelLeft");
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(ShipInfoInventoryRect());
		GUILayout.BeginVertical();
		RenderSpeedStr(true);
		RenderFirePowerStr(true);
		RenderArmorStr(string.Empty,true);
		if (cargo)
			RenderCargoStr(true);
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Builds armor markup for multiColoredLabelLayout. With no bonus, an empty green run keeps the
	/// markup the same shape. The style triples are normal, red and green: 85, 83, 84 for
	/// left-aligned and 47, 45, 46 for centered.
	/// </summary>
	void RenderArmorStr(string label,bool left)
	{
		string strAdd = "<green> </green>";
		int added = GameStateCS.playerShip.affectedShipValues.affectedShipArmor;
		if (added > 0)
		{
			strAdd = "<green> +"+added+"</green>";
		}

		if (left)
			multiColoredLabelLayout(label+GameStateCS.playerShip.shipArmor+strAdd, GUI.skin.customStyles[85], GUI.skin.customStyles[83], GUI.skin.customStyles[84]);
		else
			multiColoredLabelLayoutCentered(label+GameStateCS.playerShip.shipArmor+strAdd, GUI.skin.customStyles[47], GUI.skin.customStyles[45], GUI.skin.customStyles[46]);
	}

	void RenderCargoStr(bool left)
	{
		string strAdd = "<green> </green>";
		int added = GameStateCS.playerShip.affectedShipValues.affectedShipSize;
		if (added > 0)
		{
			strAdd = "<green> +"+added+"</green>";
		}
		if (left)
			multiColoredLabelLayout(string.Empty+GameStateCS.playerShip.shipSize+strAdd, GUI.skin.customStyles[85], GUI.skin.customStyles[83], GUI.skin.customStyles[84]);
		else 
			multiColoredLabelLayoutCentered(string.Empty+GameStateCS.playerShip.shipSize+strAdd, GUI.skin.customStyles[47], GUI.skin.customStyles[45], GUI.skin.customStyles[46]);
	}

	/// <summary>
	/// Fire power markup: upgrade bonus and hired escorts each get their own green run, so 10 with
	/// a +2 upgrade and 3 escorts reads "10 +2 +3".
	/// </summary>
	void RenderFirePowerStr(bool left)
	{
		string strAdd = "<green></green>";
		string strAddEscort = "<green> </green>";
		if (GameStateCS.escorts > 0)
		{
			strAddEscort = "<green> +"+(GameStateCS.escorts)+"</green>";
		}
		int added = GameStateCS.playerShip.affectedShipValues.affectedShipStrength;
		if (added > 0)
		{
			strAdd = "<green> +"+added+"</green>";
		}
		if (left)
			multiColoredLabelLayout(string.Empty+(GameStateCS.playerShip.shipStrength)+strAdd+strAddEscort, 
				GUI.skin.customStyles[85], 
				GUI.skin.customStyles[83],
				GUI.skin.customStyles[84]);	
		else
			multiColoredLabelLayoutCentered(string.Empty+(GameStateCS.playerShip.shipStrength)+strAdd+strAddEscort, 
			                       GUI.skin.customStyles[47], 
			                       GUI.skin.customStyles[45],
			                       GUI.skin.customStyles[46]);	
	}

	/// <summary>
	/// Speed markup: GetSpeedAddition is shown as a red minus and upgrades as a green plus. Speed 5
	/// with 2 and 1 gives "5&lt;red&gt; -2&lt;/red&gt;&lt;green&gt; &lt;/green&gt;&lt;green&gt;
	/// +1&lt;/green&gt;", whose tags still alternate open and close as the parser needs.
	/// </summary>
	void RenderSpeedStr(bool left)
	{
		string strAdd = "<red></red>";
		string strAdd2 = "<green> </green>";
		int minus = GameStateCS.playerShip.GetSpeedAddition();
		if (minus > 0)
		{
			strAdd = "<red> -"+(minus)+"</red>";
		}
		int added = GameStateCS.playerShip.affectedShipValues.affectedShipSpeed;
		if (added > 0)
		{
			strAdd2 += "<green> +"+(added)+"</green>";
		}
		if (left)
			multiColoredLabelLayout(string.Empty+GameStateCS.playerShip.shipSpeed+strAdd+strAdd2, GUI.skin.customStyles[85], GUI.skin.customStyles[83], GUI.skin.customStyles[84]);
		else
			multiColoredLabelLayoutCentered(string.Empty+GameStateCS.playerShip.shipSpeed+strAdd+strAdd2, GUI.skin.customStyles[47], GUI.skin.customStyles[45], GUI.skin.customStyles[46]);
	}

	
	/// <summary>
	/// Speed and fire power in the right panel, centered; armor goes next to the cash position at
	/// the bottom right.
	/// </summary>
	void RenderShipInfo()
	{
		GUILayout.BeginArea(InfoPanelRight());
		GUILayout.BeginVertical();
		GUILayout.Label("Ship Speed", "ShipInfoLabel"); 
		RenderSpeedStr(false);
		
		GUILayout.Label("Fire Power", "ShipInfoLabel");
		RenderFirePowerStr(false);
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(Screen.width * 0.81f, Screen.height * 0.91f,Screen.width *0.17f, Screen.height * 0.078f ));
		RenderArmorStr("Armor: ", false);
		GUILayout.EndArea();
	}

	/// <summary>
	/// Vibrates once per screen: further calls on the same screen return early until ResetVibrate
	/// runs, which ActionButton does on every press.
	/// </summary>
	void VibrateOnce()
	{
		if (vibrateOnce == screenName) return;
		PlatformDependent.Vibrate();
		vibrateOnce = screenName;
	}

	void ResetVibrate()
	{
		vibrateOnce = ScreenName.startScreen;
	}
	
	EncounterStage encounterStage;
	/// <summary>
	/// Draws the result of the choice stored in encounterStage. The header comes from
	/// EncounterTitles by stage and outcome, and losing fights or failed escapes vibrate once.
	/// Continue hands over to PerformTravel, which decides between game over, arrival and map.
	/// </summary>
	void RenderEncounterOutcome()
	{
		GameStateCS.GameEventEnemy enemyEvent = (GameStateCS.GameEventEnemy) GameStateCS.travelEvent;
				
		RenderEncounterOverBG(enemyEvent.enemyType,enemyEvent.outcome);

		RenderHUDEncounter();
		RenderTimeLocattion(string.Empty);
		renderMapUnavailableButton();
		RenderTravelFuel();
		GameStateCS.GameEventEnemy.Outcome outcome = enemyEvent.outcome;

		Texture EncounterTitle = EncounterTitles[0];
		switch(encounterStage)
		{
		case EncounterStage.fight:
			EncounterTitle = enemyEvent.outcome.won ? EncounterTitles[1]:EncounterTitles[2];
			if (!enemyEvent.outcome.won)
			{
				VibrateOnce();
			}
			break;
		case EncounterStage.flee:
			if (enemyEvent.outcome.won)
			{
				EncounterTitle = EncounterTitles[3];
			}
			else
			{
				EncounterTitle = (enemyEvent.enemyType == GameStateCS.GameEventEnemy.EnemyType.Pirates? EncounterTitles[4]: EncounterTitles[5]);
				VibrateOnce();
			}
			break;
		case EncounterStage.payUp:
			EncounterTitle = EncounterTitles[6];
			break;
		case EncounterStage.sacrifice:
			EncounterTitle = EncounterTitles[7];
			break;
		}
		GUI.DrawTexture(EncounterTitleArea() , EncounterTitle);
				
		RenderLootLose(enemyEvent.OutcomeText(outcome),enemyEvent.OutcomeLootLose(outcome));
		RenderCash(RenderInfoChanges.encounterChange, enemyEvent.getAffectedValues() );

		RenderHudSeperator(HudSeperatorEventNoLoot);

		if(ActionButton("Continue"))
		{
			PerformTravel();
		}

		// Hints follow the outcome: Lose after a loss, then the pirate or monster advice for the
		// enemy type.
		if (!enemyEvent.outcome.won)
			EnableHint(HintType.Lose);
		if (enemyEvent.enemyType == GameStateCS.GameEventEnemy.EnemyType.Pirates)
			EnableHint(HintType.Pirate1);
		else
			EnableHint(HintType.Monster1);
	}
	
	/// <summary>
	/// Converts a location's ship marker position from screen fractions to pixels.
	/// </summary>
	Vector3 setPosVect(int planet)
	{
		return new Vector3(0,0,0){x = Screen.width * shipPositions[planet].x,
								  y =  Screen.height * shipPositions[planet].y};
	}
	/// <summary>
	/// Prepares the travel animation and moves to the travel screen. Fuel after the trip and the
	/// start position are taken before GameStateCS.startTravel is called; each trip gets a fresh
	/// event point between 40% and 70% of the way.
	/// </summary>
	void startTravel()
	{
		FuelAfterTravel = GameStateCS.timeLeftAfterTravel(destination);
		shipPos = setPosVect(GameStateCS.currentLocation);
		startPos = shipPos;
		DestPos = setPosVect(destination);
		eventOccrance = Random.Range(0.4f,0.7f);
		GameStateCS.startTravel(destination);
		screenName = ScreenName.travel;
		startTravelTime = Time.time;
		displayAdInfoPane();
	}
	
	float startTravelTime; 

	/// <summary>
	/// In the free app, shows a banner ad in the lower-left panel area.
	/// </summary>
	private void displayAdInfoPane()
	{
		if (HD.isFreeApp())
		{
			UnityEngine.Rect rect = InfoPanelLeftAndMiddle();
			PlatformDependent.ShowAdmob((int)rect.x,(int)rect.y,(int)rect.height,(int)rect.width);
		}
	}
	/// <summary>
	/// Ends a trip. Health below zero ends the game; otherwise GameStateCS.travelTo runs, and only
	/// when it succeeds and the event allows travel does the player arrive, with menu music. Any
	/// other result returns to the map.
	/// </summary>
	void PerformTravel()
	{
		if (GameStateCS.playerShip.shipHealth < 0)
			screenName = ScreenName.gameOver;
		else
		{
			bool success = GameStateCS.travelTo();
			if (success && GameStateCS.travelEvent.TravelSuccess())
			{
				PlayMusic(MusicMenu);
				displayAdInfoPane();
				screenName = ScreenName.arrived;
			}
			else 
				screenName = ScreenName.map;
		}
	}
	
	/// <summary>
	/// Event text goes left and loot or loss text right; with no right text the left side takes the
	/// full panel width.
	/// </summary>
	void RenderLootLose(string leftText, string rightText)
	{
		UnityEngine.Rect leftRect = InfoPanelLeftAndMiddle();
		if (rightText == string.Empty)
			leftRect = InfoPanelFull();
		GUILayout.BeginArea(leftRect);
		multiColoredLabelLayout(leftText,GUI.skin.customStyles[48],GUI.skin.customStyles[49],GUI.skin.customStyles[50]);
		GUILayout.EndArea();
		if (rightText == string.Empty) return;
		
		GUILayout.BeginArea(InfoPanelRightBig());
		multiColoredLabelLayout(rightText,GUI.skin.customStyles[48],GUI.skin.customStyles[49],GUI.skin.customStyles[50]);
		GUILayout.EndArea();
	}


	Rect EncounterTitleArea()
	{
		return new Rect(Screen.width*(0.2625f),Screen.height*0.04375f,Screen.width*(0.533333f),Screen.height*0.8f);
	}
	/// <summary>
	/// Enemy encounter screen. At the start stage it shows both ships and the choices; each choice
	/// resolves the fight through enemyEvent, stores the stage and saves, and the next call draws
	/// the outcome through RenderEncounterOutcome.
	/// </summary>
	void RenderEncounter()
	{
		// Only enemy events can be cast to GameEventEnemy below, so anything else stops here.
		if (GameStateCS.travelEvent.eventType != GameStateCS.GameEventType.enemy)
		{
			Debug.Log("Not a encounter event!");
			return;
		}
		if (encounterStage != EncounterStage.start)
		{
			RenderEncounterOutcome();
			return;
		}
		GameStateCS.GameEventEnemy enemyEvent = (GameStateCS.GameEventEnemy) GameStateCS.travelEvent;
		
		RenderEncounterBG(enemyEvent.enemyType);

		RenderHUDEncounter();
		RenderTimeLocattion(string.Empty);
		renderMapUnavailableButton();
		RenderTravelFuel();

		RenderHudSeperator(HudSeperatorEncounter);

		GUI.DrawTexture(EncounterTitleArea() , EncounterTitles[0]);

		RenderShipInfo();
	
		GUILayout.BeginArea(InfoPanelMiddle());
		GUILayout.BeginVertical();
		GUILayout.Label(enemyEvent.EnemyName(),"ShipInfoLabelEnemyName");
		multiColoredLabelLayoutCentered(enemyEvent.Difficulty(),GUI.skin.customStyles[47],GUI.skin.customStyles[45],GUI.skin.customStyles[46]);
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(InfoPanelLeft());
		GUILayout.BeginVertical();
		GUILayout.Label("Enemy Speed", "ShipInfoLabel"); 
		GUILayout.Label(string.Empty+enemyEvent.enemySpeed ,"ShipInfoLabel");				
		GUILayout.Label("Enemy Power", "ShipInfoLabel");
		GUILayout.Label(string.Empty+enemyEvent.enemyStrength,"ShipInfoLabel");
		GUILayout.EndVertical();
		GUILayout.EndArea();

		ActionLabel("What do we do, Sir?");
		GUILayout.BeginArea(GetBuysellButtonArea());
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Fight", fightButtonWidth(), fightButtonHeight()))
		{
			enemyEvent.Fight();
			encounterStage = EncounterStage.fight;
			SaveGame();
			playRandomButtonSound();
		}
		if (GUILayout.Button("Flee", fightButtonWidth(), fightButtonHeight()))
		{
			enemyEvent.Flee();
			encounterStage = EncounterStage.flee;
			SaveGame();
			playRandomButtonSound();
		}
		// Pirates and competitors can be paid off; every other enemy type gets Sacrifice instead.
		if (enemyEvent.enemyType == GameStateCS.GameEventEnemy.EnemyType.Pirates ||
			enemyEvent.enemyType == GameStateCS.GameEventEnemy.EnemyType.Competitor)
			{
				if (GUILayout.Button("Pay Up", fightButtonWidth(), fightButtonHeight()))
				{
					enemyEvent.PayUp();
					encounterStage = EncounterStage.payUp;
					SaveGame();
					playRandomButtonSound();
				}
			}
			else 
			{
				if (GUILayout.Button("Sacrifice", fightButtonWidth(), fightButtonHeight()))
				{
					enemyEvent.Sacrifice();
					encounterStage = EncounterStage.sacrifice;
					SaveGame();
					playRandomButtonSound();
				}
			}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		EnableHint(HintType.Encounter1);
		EnableHint(HintType.Encounter2);
		EnableHint(HintType.Encounter3);
	}
	/// <summary>
	/// Three choice buttons share the action area, each a third of its width.
	/// </summary>
	GUILayoutOption fightButtonWidth()
	{
		return GUILayout.Width(GetBuysellButtonArea().width/3.0f);
	}
	GUILayoutOption fightButtonHeight()
	{
		return GUILayout.Height(GetBuysellButtonArea().height);
	}
	
	int maxMoveX()
	{
		return (int) (Screen.width * 0.33333f);
	}
	int maxMoveY()
	{
		return (int) (Screen.height * 0.125f);
	}
	/// <summary>
	/// Tilt parallax. Tilt on accelerometer y moves horizontally by up to a third of the screen
	/// width, clamped both ways: on a 960 px screen maxMoveX is 319, and a reading of 0.5 targets
	/// 159.5. Vertical tilt is doubled and biased by 0.6, or -1.5 for 3x4 HD textures, then clamped
	/// to an eighth of the height. Lerp by deltaTime*3 moves part of the way each call, smoothing
	/// jitter.
	/// </summary>
	void getAcceleratedPos()
	{
		float xAcce = PlatformDependent.GetAcceleration().y;
		float xPos = Mathf.Min(xAcce * maxMoveX() , maxMoveX());
		xPos = Mathf.Max(xPos, -1 * maxMoveX());

		float magicLevel = 0.6f;
		if (HD.isHDTextures3x4())
			magicLevel = -1.5f;

		float yAcce = PlatformDependent.GetAcceleration().x;
		float yPos  = Mathf.Min((yAcce*2+magicLevel)*maxMoveY(), maxMoveY());
		yPos = Mathf.Max(yPos, -1 * maxMoveY());
		Vector3 newPos = new Vector3(xPos,yPos,0f);
		currentBGPos = Vector3.Lerp(currentBGPos, newPos , Time.deltaTime*3.0f);
	}
	/// <summary>
	/// Tilt background at 0.75 scale: the texture is two max-moves wider and taller than the screen
	/// before scaling, so on a 960 px screen it is 0.75*(960+638) = 1198.5 px wide. Its offset is
	/// also scaled, so it moves less than the full-screen version.
	/// </summary>
	void RenderAcceleratedBG(Texture tex)
	{
		getAcceleratedPos();
		UnityEngine.Rect StarFieldBGRect = new UnityEngine.Rect(0.375f*(currentBGPos.x - maxMoveX()) , 0.75f*(currentBGPos.y  - maxMoveY()) ,
		                                        0.75f*(Screen.width + maxMoveX() * 2)  , 0.75f*(Screen.height + maxMoveY() * 2) );
		GUI.DrawTexture( StarFieldBGRect, tex);
	}
	
	/// <summary>
	/// Full-scale tilt background. The texture is 2*maxMoveX wider than the screen and its x runs
	/// from -2*maxMoveX to 0, so its right edge never falls inside the screen; the same holds
	/// vertically.
	/// </summary>
	void RenderAcceleratedBGFS(Texture tex)
	{
		getAcceleratedPos();
		GUI.DrawTexture( new UnityEngine.Rect(currentBGPos.x - maxMoveX() ,currentBGPos.y - (maxMoveY()), (Screen.width + maxMoveX() * 2)
		                                      ,(Screen.height + maxMoveY() * 2)), tex);	
	}
	
	/// <summary>
	/// Planetoid events use the found commodity's background, asteroid events the origin planet's
	/// background under the closed-port overlay, and other events the background at their event
	/// type index.
	/// </summary>
	void RenderEventBG()
	{
		Debug.Log("event " + (int)GameStateCS.travelEvent.eventType);
		if (GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.planetoid)
		{
			int resourceIndex = ((GameStateCS.GameEventPlanetoid) GameStateCS.travelEvent).commodityFound; 
			RenderAcceleratedBG(planetoidBGs[resourceIndex]);
		}
		else if (GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.asteroids) {
			int resourceIndex = ((GameStateCS.GameEventAsteroids) GameStateCS.travelEvent).OrigLocation; 
			RenderAcceleratedBG(planetBGs[resourceIndex]);
			RenderBG(AsteriodsLayover);
		}
		else
		{
			RenderAcceleratedBG(eventBGs[(int)GameStateCS.travelEvent.eventType]);
		}	
	}

	/// <summary>
	/// Draws a static texture anchored at the top-left and larger than the screen: 100% by 133% for
	/// 3x4 HD textures, otherwise 106.7% by 160%. On a 640 px tall screen the texture is drawn 1024
	/// px tall, so its lower part lies off screen.
	/// </summary>
	void RenderBG(Texture tex)
	{
		if (HD.isHDTextures3x4()) 
		{
			GUI.DrawTexture( new UnityEngine.Rect(0 ,0 , Screen.width*1f ,Screen.height*1.3333f),tex);
		}
		else	
		{
			GUI.DrawTexture( new UnityEngine.Rect(0 ,0 , Screen.width*(1.066666f) ,Screen.height*(1.6f)),tex);
		}
	}

	/// <summary>
	/// Background chosen by the current screen from screenMenuBGs.
	/// </summary>
	void RenderScreenBG()
	{
		RenderBG(screenMenuBGs[(int)screenName]);
	}
	
	void RenderEncounterBG(GameStateCS.GameEventEnemy.EnemyType inEenemyType)
	{
		Texture tex = encounterBGs[(int)inEenemyType];
		RenderAcceleratedBG(tex);
	}
	
	/// <summary>
	/// Outcome background: a won fight shows the defeated enemy, a successful escape the fleeing
	/// view, and other outcomes the normal enemy art. A sacrifice adds its own overlay on top.
	/// </summary>
	void RenderEncounterOverBG(GameStateCS.GameEventEnemy.EnemyType inEenemyType, GameStateCS.GameEventEnemy.Outcome inOutcome)
	{
		Texture tex = encounterBGs[(int)inEenemyType];
		switch(encounterStage)
		{
		case EncounterStage.fight:
			tex = inOutcome.won? encounterSuccessBGs[(int)inEenemyType]: encounterBGs[(int)inEenemyType];
			break;
		case EncounterStage.flee:
			if (inOutcome.won)
			{
				tex = encounterFleeBGs[(int)inEenemyType];
			}
			break;
		}
		RenderAcceleratedBG(tex);
		if (encounterStage == EncounterStage.sacrifice)
	    	RenderBG(monsterSacrificeBG);
	}
	
	/// <summary>
	/// Routes the event reached during travel. Enemy events move to the encounter screen at the
	/// start stage with battle music, drawing it this same call. A no-event trip calls
	/// PerformTravel, which sets the next screen, and draws the arrival text for this call. Other
	/// events show success or failure panels.
	/// </summary>
	void RenderGameEvent()
	{
		if (GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.enemy)
		{
			screenName = ScreenName.encounter;
			encounterStage = EncounterStage.start;
			PlayMusic(MusicBattle);
			RenderEncounter();
			return;
		}
		if (GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.noEvent)
		{
			PerformTravel();
			RenderArrived(GameStateCS.travelEvent.eventText+ArrivedStr());
			return ;
		}
		if (GameStateCS.travelEvent.TravelSuccess())
			RenderGameEventSuccess();
		else 
			RenderGameEventFailure();
	}


	
	/// <summary>
	/// Event whose outcome stops the trip; Continue still goes through PerformTravel, which returns
	/// to the map when travel fails.
	/// </summary>
	void RenderGameEventFailure()//Event
	{
		RenderEventBG();
		RenderHUDEvent();
		RenderHeadboard();
		RenderTimeLocattion(GameStateCS.travelEvent.eventName);
		renderMapUnavailableButton();

		RenderTravelFuel();

		RenderLootLose(GameStateCS.travelEvent.eventText,GameStateCS.travelEvent.LootLossText);
		RenderCash(RenderInfoChanges.encounterChange, GameStateCS.travelEvent.getAffectedValues() );
		
		RenderHudSeperator(HudSeperatorEventNoLoot);

		if(ActionButton("Continue"))
		{
			PerformTravel();
		}
	}
	
	/// <summary>
	/// Event whose outcome allows the trip; Continue reaches the arrival screen through
	/// PerformTravel.
	/// </summary>
	void RenderGameEventSuccess()//Event
	{
		RenderEventBG();
		RenderHeadboard();
		RenderHUDEvent();
		
		RenderTimeLocattion(GameStateCS.travelEvent.eventName);
		RenderTravelFuel();
		renderMapUnavailableButton();
		RenderLootLose(GameStateCS.travelEvent.eventText,GameStateCS.travelEvent.LootLossText);
		RenderCash(RenderInfoChanges.encounterChange, GameStateCS.travelEvent.getAffectedValues() );
		
		RenderHudSeperator(HudSeperatorEventNoLoot);
		
		if(ActionButton("Continue"))
		{
			PerformTravel();
		}
	}

	/// <summary>
	/// Tip chosen by (GameTime/60) modulo 6, so it changes as GameTime advances; cases 3 and 4
	/// share the same text.
	/// </summary>
	string RandomTip()
	{
		string  tip= "Tip: ";
		switch( (GameStateCS.GameTime/60) % 6 )
		{
		case 0:
			tip += "To make the most money, travel to where you can buy in the lowest price and then travel to where you can sell in highest price";
			break;
		case 1:
			tip += "The space is full of monster, and if you have low firepower and lots of goods you should consider hiring drones";
			break;
		case 2:
			tip += "In your travels you will encounter things in space. Some encounters can be good, some aren't as good, " +
				   "and some can even get you killed.";
			break;
		case 3:
			tip += "Cargo inventory amount effects your speed. The more you carry, the slower you are.";
			break;
		case 4:
			tip += "Cargo inventory amount effects your speed. The more you carry, the slower you are.";
			break;
		case 5:
			tip += "You can loan some money from the bank. Do it when you need to, but be weary - you pay a high interest rate.";
			break;
		}
		return tip;
	}
	/// <summary>
	/// Arrival text. Home gets a tip; planets get trivia chosen by (GameTime/60) modulo 5. Numbers
	/// are derived from the location index: location 1 gives 45 + 13 = 58% and 13 + 3 = 16 words.
	/// The birds and flags arrays have three entries, one per planet index.
	/// </summary>
	string ArrivedStr()
	{
		if (GameStateCS.currentLocation == GameStateCS.NumLocations)
			return RandomTip();
		int femalePercent;
		string[] birds = new string[]{"Konkrateeka","Wakachoochoo","Gonzo"};
		string[] flags = new string[]{"Magenta, Yellow, and Cyan" , "Orange and Black" , "Pink, Purple, and Violet"};
		string funfact = "Trivia: Did you know that ";
		switch( (GameStateCS.GameTime/60) % 5 )
		{
		case 0:
			femalePercent = 45+GameStateCS.currentLocation * 13;
			funfact += "the population of "+
				GameStateCS.GetLocationName()+" are "+
				femalePercent+" % female?";
			break;
		case 1:
			femalePercent =  (13+ (GameStateCS.currentLocation * 3));
			funfact += "in the native language of "+
 			           GameStateCS.GetLocationName()+" there are "+
				         femalePercent +" words for rain";
			break;
		case 2:
			funfact += "the most common bird on "+GameStateCS.GetLocationName()+" is called "+
				 birds[GameStateCS.currentLocation];
			break;
		case 3:
			funfact += "there is a fruit on "+GameStateCS.GetLocationName()+
			           " that looks like a common apple but is deadly poisoness";
			break;
		case 4:
			funfact += "the colors of planet "+GameStateCS.GetLocationName()+"'s flags are "+flags[GameStateCS.currentLocation];
			break;
		}
		return funfact+"?";
	}
	
	/// <summary>
	/// Arrival screen; Continue goes to the hangar at home and to the colony trade screen on a
	/// planet.
	/// </summary>
	void RenderArrived(string inText)
	{
		RenderPlanetBG();
		RenderHeadboard();
		RenderHUDEvent();

		RenderTimeLocattion();
		renderMapUnavailableButton();

		RenderHudSeperator(HudSeperatorEventNoLoot);
		RenderLootLose(inText,string.Empty);
		RenderCash(RenderInfoChanges.noInfoChange, null );

		if (HD.isFreeApp())
			PlatformDependent.ShowAdmob();

		if(ActionButton("Continue"))
		{
			PlatformDependent.HideAdmob();
			if (GameStateCS.currentLocation == GameStateCS.NumLocations )
				screenName = ScreenName.hangar;
			else 
				screenName = ScreenName.buySell;
		}
	}
	
	/// <summary>
	/// Set when an upgrade offer is taken, so finishing the refuel without one can unlock the
	/// noUpgrade achievement.
	/// </summary>
	bool shipUpgraded = false;

	/// <summary>
	/// News screen shown while refuelling. A finished game redirects to game over first. The refuel
	/// bar rises by deltaTime/10 on each call, so a bar starting at 0.5 needs about five seconds of
	/// summed deltaTime to fill. Upgrade news adds two offers.
	/// </summary>
	void RenderNews()
	{
		if (GameStateCS.gameOver) 
		{
			screenName =ScreenName.gameOver;
			RenderGameOver();
			return;
		}
		RenderHangarBG(true);
		RenderBG(newsBG);
		RenderHUD();
		RenderTimeLocattion(string.Empty);
		renderMapUnavailableButton();

		if (fueling < 1.0f)
		{
			fueling += (Time.deltaTime / 10.0f);
		}
		RenderFuel(fueling,fuelBar);
		RenderFuelFrame();
		GUILayout.BeginArea(mainNewsBankRect());
		GUILayout.BeginVertical();
		multiColoredLabelLayout(GameStateCS.todaysNews.newsText, GUI.skin.customStyles[27], GUI.skin.customStyles[29], GUI.skin.customStyles[28]);
		if (GameStateCS.todaysNews.newsType == GameStateCS.NewsType.upgrade)
		{
			GameStateCS.GameNewsUpgrade gNU = (GameStateCS.GameNewsUpgrade) GameStateCS.todaysNews;
			if (!gNU.upgradedToday)
			{
				// Offers appear only when cash covers the first price; otherwise its cost is shown
				// with a note.
				if (gNU.price1 > GameStateCS.playerShip.cash)
					GUILayout.Label("minimal upgrade cost "+gNU.price1+",\nand you don't have enough Star Bucks.");
				else 
				{
					GUILayout.BeginHorizontal();
					if (GUILayout.Button(gNU.offer1+" for ‡"+gNU.price1))
					{
						gNU.upgradeShip(true); 
						shipUpgraded = true;
					}
					if (GUILayout.Button(gNU.offer2+" for ‡"+gNU.price2))
					{
						gNU.upgradeShip(false); 
						shipUpgraded = true;
					}
					GUILayout.EndHorizontal();
				}
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		// GameTime 0 means the run has just started: Embark leads to the map, and the refuel step
		// is skipped.
		if(GameStateCS.GameTime == 0)
		{
			if (ActionButton("Embark"))
				screenName = (GameStateCS.GameTime == 0 ? ScreenName.map : ScreenName.hangar);
		}
		else if(ActionButton("Finish Refueling. Back to Hangar."))
		{
			// Finishing the refuel advances the day and shuffles planet positions before returning
			// to the hangar.
			GameStateCS.NewDay();
			RandomizePlanetPos();
			screenName = ScreenName.hangar;
			if (GameStateCS.todaysNews.newsType == GameStateCS.NewsType.upgrade && !shipUpgraded)
				GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.noUpgrade);
		}
		// The refuel hints are skipped on the opening news.
		if (GameStateCS.todaysNews.newsType != GameStateCS.NewsType.firstNews)
		{
			EnableHint(HintType.News1);
			EnableHint(HintType.News4);
		}
	}

	/// <summary>
	/// Description strip at the bottom left of store and ship selection screens.
	/// </summary>
	UnityEngine.Rect inGameStoreRect()
	{
		return new UnityEngine.Rect(Screen.width * 0.03f, Screen.height*(0.865f),
		                            (Screen.width*(0.62f)), (Screen.height*0.1f));
	}
	/// <summary>
	/// Bottom-right buy button rectangle shared by store and ship selection.
	/// </summary>
	UnityEngine.Rect BuyButtonArea()
	{
		return new UnityEngine.Rect(Screen.width * 0.8f, Screen.height*(0.86f),
		                            (Screen.width*(0.2f)), (Screen.height*0.11f));		
	}
	UnityEngine.Rect StoreCreditsArea()
	{
		return new UnityEngine.Rect(Screen.width * 0.65833336f, Screen.height*(0.852f),
		                            (Screen.width*(0.13f)), (Screen.height*0.11f));		
		
	}
	UnityEngine.Rect StoreExitButtonRect()
	{
		return new UnityEngine.Rect(Screen.width * 0.85f, Screen.height*(0.016f),
		                            (Screen.width*(0.09583333f)), (Screen.height*0.09f));
	}

	/// <summary>
	/// Scroll position of the store list, kept between calls so the list doesn't jump back to the
	/// top.
	/// </summary>
	Vector2 storeScrollViewVector = Vector2.zero;
	/// <summary>
	/// Item shown in the bottom bar; null means nothing selected, and leaving the store clears it.
	/// </summary>
	GameStateCS.StoreItem selectedStoreItem;

	/// <summary>
	/// Store screen: a scrolling list of items and a bottom bar for the selected one. Items with
	/// storeIDX 999 are left out of the list. Each row has four buttons (owned mark, icon, name,
	/// cost), and any of them selects the item. The style shows selection and whether the player
	/// has the chips.
	/// </summary>
	void RenderInGameStore()
	{
		RenderAcceleratedBGFS(homeBGBBlurred);
		RenderBG(StoreBG);
		if (GUI.Button(StoreExitButtonRect() ,"Exit","ShopExitButton"))
		{
			selectedStoreItem = null;
			screenName = ScreenName.hangar;
		}
		GUILayout.BeginArea(new Rect(Screen.width * (0.0395833f), Screen.height*(0.175f),
			                         Screen.width*(0.90416664f), Screen.height*(0.64f)));
		
		// Sets the width on the shared skin, so it also applies to any later scroll view using
		// that skin.
		GUI.skin.verticalScrollbar.fixedWidth =  Screen.width  * 0.13333334f;
		storeScrollViewVector = GUILayout.BeginScrollView(storeScrollViewVector);
		GUILayout.BeginVertical();
			foreach (System.Collections.DictionaryEntry myDE in GameStateCS.storeTable)
			{
				GameStateCS.StoreItem item = (GameStateCS.StoreItem) myDE.Value;
				if (item.storeIDX == 999) continue;
				GUILayout.Label(ShopSeperator, GUILayout.Height(4)  , 
				                GUILayout.Width(Screen.width*(0.7f)));
				GUILayout.BeginHorizontal();
					string useStyle = (selectedStoreItem == item ? (GameStateCS.Credits.hasCredits(item.costCredits) ? "inGameStoreItemButtonSelected":"inGameStoreItemButtonUNavailableRed")
				                                   :(GameStateCS.Credits.hasCredits(item.costCredits) ? "inGameStoreItemButton":"inGameStoreItemButtonUNavailable")
					                );
					string buttontext = " ";
					// "V" marks items already in the ship inventory.
					if (GameStateCS.playerShip.itemsInventory.Contains(item.storeIDX))
						buttontext = "V";
					if (GUILayout.Button(buttontext,useStyle,
					                     GUILayout.Width(Screen.width*(0.0625f)),GUILayout.Height(Screen.height*(0.0625f)))
					    ||
					    GUILayout.Button(storeIcons[item.storeIDX],useStyle,
						                GUILayout.Width(Screen.width*(0.0625f)),GUILayout.Height(Screen.height*(0.0625f)))
					    ||
						GUILayout.Button(item.name,useStyle,
					                     GUILayout.Width(Screen.width*0.5375f),GUILayout.Height(Screen.height*0.1f))
					    ||
						GUILayout.Button(string.Concat(string.Empty,item.costCredits,string.Empty),
					                     useStyle,
					                     GUILayout.Width(Screen.width*0.1f),GUILayout.Height(Screen.height*0.1f)) 
				       )
					{
						selectedStoreItem = item;
						labelBelowCharSelect = string.Empty;
						Debug.Log(selectedStoreItem.name);
				}
				GUILayout.EndHorizontal();
			}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();

		GUI.Label(new UnityEngine.Rect(Screen.width * 0.1645833f, Screen.height*(0.121875f),
		                               Screen.width*(0.0875f), Screen.height*(0.028125f)),
				  "Name","inGameStoreTableHeader");
		GUI.Label(new UnityEngine.Rect(Screen.width * 0.7020833f, Screen.height*(0.121875f),
		                               Screen.width*(0.0875f), Screen.height*(0.028125f)),
				  "Cost","inGameStoreTableHeader");

		GUILayout.BeginArea(StoreCreditsArea());
			GUILayout.Label("Space Chips: ","inGameStoreCreditsLabel");
			GUILayout.BeginHorizontal();
				GUILayout.Label(string.Empty+GameStateCS.Credits.credits.ToString("000"),"inGameStoreCredits");
				GUILayout.Label(selectedStoreItem == null? string.Empty:  "-"+selectedStoreItem.costCredits,
				                "inGameStoreCreditsAdd");
			GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Bottom bar states: owned, status message pending, affordable with Buy, or unaffordable
		// with a chips button.
		if (selectedStoreItem != null)
		{
			if (selectedStoreItem.HasItem())
			{
				GUI.Label( inGameStoreRect()  ,"Already Purchased Item.","inGameStoreInfo");
				GUI.Label( BuyButtonArea() , "Owned","inGameStoreBuyButtonIdle");
			}
			else 
			{
				if (labelBelowCharSelect != string.Empty)
					GUI.Label( inGameStoreRect(), labelBelowCharSelect,"inGameStoreInfo");
				else 
				{
					GUILayout.BeginArea(inGameStoreRect());
						GUILayout.BeginHorizontal();
							GUILayout.Label(storeIcons[selectedStoreItem.storeIDX],"InventorySmallabel",
						(GUILayout.Height(inGameStoreRect().height)),(GUILayout.Width(inGameStoreRect().height)));
							GUILayout.Label(string.Empty,(GUILayout.Width(Screen.width*0.01f)));
							GUILayout.Label(selectedStoreItem.description,
						(selectedStoreItem.CanBuy()?"inGameStoreInfo":"inGameStoreInfoRed"),
						(GUILayout.Height(inGameStoreRect().height)));
						GUILayout.EndHorizontal();
					GUILayout.EndArea();
				}
				if (selectedStoreItem.CanBuy())
				{
					if ( GUI.Button( BuyButtonArea() ,"Buy","inGameStoreBuyButton"))
					{
						// Buy() returning true means the purchase went through; then achievements
						// are updated. Each category's flag array is indexed by storeIDX minus
						// that category's start index, so item order in the store table must keep
						// categories in contiguous runs.
						if (selectedStoreItem.Buy())
						{
							if (selectedStoreItem.storeIDX == 0)
								GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.Cardboard);
							else
								GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.buyShop);
							GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.spend100cred,
						                                                 selectedStoreItem.costCredits);
							GameStateCS.achivements.setAchivementCriteria(Achivements.AchivementType.cargoo200, 
							                                              GameStateCS.playerShip.shipSize);
							GameStateCS.achivements.setAchivementCriteria(Achivements.AchivementType.highFirePower, 
							                                              GameStateCS.playerShip.shipStrength);
							GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.ownall,
						                                                 1);
							if (selectedStoreItem.avalues[0].vType == GameStateCS.AffectedShipValueType.shipSize)
							{
								Debug.Log(string.Concat("selectedStoreItem.storeIDX",selectedStoreItem.storeIDX,
								          " GameStateCS.storeCargoStartIdx",GameStateCS.storeCargoStartIdx));
								GameStateCS.achivements.storeCargo[selectedStoreItem.storeIDX-GameStateCS.storeCargoStartIdx] = true;
								GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.cargo);
							}
							if (selectedStoreItem.avalues[0].vType == GameStateCS.AffectedShipValueType.shipSpeed)
							{
								GameStateCS.achivements.storeSpeed[selectedStoreItem.storeIDX-GameStateCS.storeSpeedStartIdx] = true;
								GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.speed);
							}
							if (selectedStoreItem.avalues[0].vType == GameStateCS.AffectedShipValueType.shipStrength)
							{
								GameStateCS.achivements.storeStr[selectedStoreItem.storeIDX-GameStateCS.storeStrStartIdx] = true;
								GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.firepower);
							}
							if (selectedStoreItem.avalues[0].vType == GameStateCS.AffectedShipValueType.shipArmor)
							{
								GameStateCS.achivements.storeArmor[selectedStoreItem.storeIDX-GameStateCS.storeArmorStartIdx] = true;
								GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.armor);
							}
							GameStateCS.achivements.checkAchivementCriteria(Achivements.AchivementType.allitem);
						}
						// Selection is cleared and the game saved whether or not Buy() succeeded.
						selectedStoreItem = null;
						SaveGame();
						playRandomButtonSound();
					}
				}
				else //not enough funds.
				{
					EnableHint(HintType.shopNoCredits1);
					if (labelBelowCharSelect != string.Empty)
						GUI.Label( BuyButtonArea() , "Hold on..","inGameStoreBuyButtonIdle");
					else  
					{
						if ( GUI.Button( BuyButtonArea()  , PlatformDependent.isInAppAvailable()? "Buy Chips":"Buy" ,"inGameStoreBuyButton"))
						{
							SetupPopUpChips();
						}
					}
				}
			}
		}
		else 
		{
			GUI.Label( inGameStoreRect(), "Please select an item." , "inGameStoreInfo");
			GUI.Label( BuyButtonArea() , "Buy","inGameStoreBuyButtonIdle");
		}
		EnableHint(HintType.Shop1);
		EnableHint(HintType.Shop2);
		EnableHint(HintType.Shop3);
	}
	
	/// <summary>
	/// Reads the platform result in "sb_result", formatted as "kind|product". Each handled result
	/// is cleared from PlayerPrefs so it isn't applied again on the next GUI event. Returns true
	/// only when chip credits were added; unrecognized results stay stored.
	/// </summary>
	bool CheckIfAddCredits()
	{
		string shareResult = PlayerPrefs.GetString("sb_result");
		if (shareResult == string.Empty) return false;
		
		string []resultComponents = shareResult.Split('|');
		if ( resultComponents.Length >0 && resultComponents[0] == "purchaseComplete")
		{
			// Product names with the HD and Free suffixes grant the same 100 chips as the plain
			// one.
			if (resultComponents[1] == "100creds" || resultComponents[1] == "100credsHD"  || resultComponents[1] == "100credsFree")
			{
				GameStateCS.Credits.Add(100);
				GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.earnMoreThan1000Credits,
				                                                 100);
				PlayerPrefs.SetString("sb_result",string.Empty);	
				return true;
			}
			if (resultComponents[1] == "1000creds"|| resultComponents[1] == "1000credsHD" || resultComponents[1] == "1000credsFree")
			{
				GameStateCS.Credits.Add(1000);	
				GameStateCS.achivements.updateAchivementCriteria(Achivements.AchivementType.earnMoreThan1000Credits,
				                                                 100);
				
				PlayerPrefs.SetString("sb_result",string.Empty);	
				return true;
			}
			// HD purchases reload every texture with the new prefix from HD.getResourcesPrefix
			// after HD.Init.
			if (resultComponents[1] == "HD")
			{
				PlayerPrefs.SetInt("HD", 1);
				HD.Init ();
				LoadResources();
				PlayerPrefs.SetString("sb_result",string.Empty);	
			}
			if (resultComponents[1] == "HDFree")
			{
				PlayerPrefs.SetInt("HD", 1);
				PlayerPrefs.SetInt("Full", 1);
				HD.Init ();
				LoadResources();
				PlayerPrefs.SetString("sb_result",string.Empty);	
			}
			if (resultComponents[1] == "FreeToFull")
			{
				PlayerPrefs.SetInt("Full", 1);
				HD.Init ();
				PlayerPrefs.SetString("sb_result",string.Empty);	
			}
		}
		// A failed purchase shows its message through labelBelowCharSelect, which the store and
		// ship selection screens display.
		if ( resultComponents.Length >0 && resultComponents[0] == "purchaseFailed")
		{
			labelBelowCharSelect =  "Unable to connect to App Store. Please try again later. Note - You must be online to purchase chips.";
			PlayerPrefs.SetString("sb_result",string.Empty);	
			return false;
		}
		
		// A failed ad load hides the ad banner.
		if ( resultComponents.Length >0 && resultComponents[0] == "didFailToReceiveAd")  
		{
			PlatformDependent.HideAdmob();
			PlayerPrefs.SetString("sb_result",string.Empty);	
			return false;
		}
		return false;
	}

	/// <summary>
	/// Bank screen. Operations are hidden when less than 60 remains in the day. The chosen
	/// operation opens a slider limited by what is possible: withdraw up to the bank balance,
	/// deposit up to cash, borrow up to min(10000, total cash * 5, MaxDebt - debt), repay up to
	/// min(cash, debt).
	/// </summary>
	void RenderBank()
	{
		RenderHangarBG(true);
		RenderBG(bankBG);
		RenderHUD();
		RenderHudSeperator(HudSeperatorEventNoLoot);
		RenderTimeLocattion(string.Empty);
		renderHangarButton();
		//title
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f,Screen.height*0.0625f,Screen.width*(0.31458f),Screen.height*(0.096f)));
		GUILayout.Label("Balance","BankBalanceTitle");
		GUILayout.Label("‡"+GameStateCS.playerShip.cashInBank,"BankBalance");
		GUILayout.EndArea();
		//buttons

		GUILayout.BeginArea(lowerMainButtonArea());
		GUILayout.BeginVertical();
		if (GameStateCS.timeLeftUntilEndOfDay() < 60 )
		{
			GUILayout.Label("Bank is closed. Come back after refueling.","HangarRedLabel");
		}
		else 
		{
			if (GameStateCS.playerShip.debt > 0)
			{
				GUILayout.Label("Debt: "+GameStateCS.playerShip.debt,"HangarRedLabel");
			}
			else 
			{
				GUILayout.Label(string.Empty,"HangarRedLabel");
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Deposit",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
			{
				bankValue = 0;
				bankState = BankState.Deposit;
				playRandomButtonSound();
			}
			if (GUILayout.Button("Withdraw",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
			{
				bankValue = 0;
				bankState = BankState.Withdraw;
				playRandomButtonSound();
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Loan",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
			{
				bankValue = 0;
				bankState = BankState.Borrow;
				playRandomButtonSound();
			}
			if (GUILayout.Button("Repay",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
			{
				bankValue = 0;
				bankState = BankState.Repay;
				playRandomButtonSound();
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		switch (bankState)
		{
		case BankState.Withdraw:
			if (GameStateCS.playerShip.cashInBank > 0)
			{
				renderSliderActiveBackground();
				bankValue = (int)renderSlider(bankValue, GameStateCS.playerShip.cashInBank,0);	
				if (ActionButton("Withdraw ‡"+bankValue))
				{
					GameStateCS.Withdraw(bankValue);
					bankValue = 0;
				}
				EnableHint(HintType.Bank5);
			}
			break;
		case BankState.Deposit:
			if (GameStateCS.playerShip.cash > 0)
			{
				renderSliderActiveBackground();
				bankValue = (int)renderSlider(bankValue, GameStateCS.playerShip.cash, 0);	
				if (ActionButton("Deposit ‡"+bankValue))
				{
					GameStateCS.Deposit(bankValue);
					bankValue = 0 ;
				}
				EnableHint(HintType.Bank5);
			}
			break;
		case BankState.Borrow:
			// With total cash 800, MaxDebt 5000 and debt 2000 this gives min(10000, 4000, 3000) =
			// 3000.
			int maxBorrow = Mathf.Min(10000,
			                          Mathf.Min(GameStateCS.TotalCash.totalcash * 5, 
			                                    GameStateCS.MaxDebt - GameStateCS.playerShip.debt));
			if (maxBorrow > 0)
			{
				renderSliderActiveBackground();
				bankValue = (int)renderSlider( bankValue,maxBorrow,0);	
				if (ActionButton("Borrow ‡"+bankValue)) {
					GameStateCS.Borrow(bankValue);
					bankValue = 0 ;
				}
			}
			else
				ActionButton("Maximum amount borrowed");

			EnableHint(HintType.Bank4);
			EnableHint(HintType.Bank5);
			break;
		case BankState.Repay:
			renderSliderActiveBackground();
			int maxRePay  = Mathf.Min(GameStateCS.playerShip.cash, GameStateCS.playerShip.debt);
			if (maxRePay > 0)
			{
				bankValue = (int)renderSlider(bankValue, maxRePay ,0);	
				if (ActionButton("Repay ‡"+bankValue))
				{
					GameStateCS.Repay(bankValue);
					bankValue = 0 ;
				}
			}
			break;
		}
		// These rates only appear in the text below. The loan rate comes from the multiplier: 1.15
		// shows as 15.00%.
		float commissionWithdraw = 0.5f/100.0f,
		commissionDeposite = 2f/100.0f,
		refuelInterest = 5f/100.0f,
		interestRate = (GameStateCS.DebtMultiplier()-1)*100;
		
		GUI.Label(InfoPanelFull(),
		          "The bank will take [good care of] your money.\n"+
		          "Commisions: Deposit "+(commissionDeposite*100).ToString("0.00")+
		          "% Widthdraw "+(commissionWithdraw*100).ToString("0.00")+"%\n"+
		          "The current standing loan interest is:"+interestRate.ToString("0.00")+"% with an additional "+
		          (refuelInterest*100).ToString("0.00")+"% after every refuel");

		EnableHint(HintType.Bank1);
		EnableHint(HintType.Bank2);
		EnableHint(HintType.Bank3);
	}
	
	/// <summary>
	/// Central area of the colony screen holding the commodity rows.
	/// </summary>
	UnityEngine.Rect mainAreaRect()
	{
		return new Rect(Screen.width * 0.31f, 
		                   Screen.height * 0.17f,
		                   Screen.width  * 0.43f, 
		                   Screen.height * 0.35f);
	}
	
	/// <summary>
	/// Central area used for the news text and upgrade offers.
	/// </summary>
	UnityEngine.Rect mainNewsBankRect()
	{
		return new Rect(Screen.width * 0.22f, 
		                Screen.height * 0.23f,
		                   Screen.width  * 0.64f, 
		                   Screen.height * 0.28f);	
	}

	/// <summary>
	/// Drops focus and hides the repair or refuel action.
	/// </summary>
	void clearHangarState()
	{
		GUI.FocusControl("null");
		hangarButton = HangarButton.none;
	}
	private UnityEngine.Rect lowerMainButtonArea(){
		return new Rect(Screen.width * 0.304f, 
		                Screen.height*(0.2656f),
		                Screen.width*(0.3958f),
		                Screen.height*(0.2656f));
	}
	private GUILayoutOption baseButtonWidth()
	{
		return GUILayout.Width(Screen.width*(0.208f));
	}
	private GUILayoutOption baseButtonHeight()
	{
		return GUILayout.Height(Screen.height*(0.109375f));
	}
	/// <summary>
	/// Hangar screen. Buttons open repair, bank, travel or refuel, and shop. Travel is offered only
	/// at the start of a day, otherwise Refuel, which reads End game on the last day. Up to five
	/// owned upgrades are listed below, or a welcome text when there are none.
	/// </summary>
	void RenderHangar()
	{
		RenderHangarBG(false);
		RenderHeadboard();
		RenderHUD();
		RenderHudSeperator(HudSeperatorEventNoLoot);
		RenderTimeLocattion(GameStateCS.homeName);
		renderMapButton();
		// Another zero-size control named "null" so focus can be cleared on this screen too.
		GUI.SetNextControlName("null");
		GUI.Label( new Rect(0,0,0,0),string.Empty);
		PlayMusic(MusicMenu);
		if (GameStateCS.playerShip.shipHealth < 100 && (hangarButton == HangarButton.none))
		{
			GUI.Label(GetBuysellButtonArea(),"Your ship is damaged!","HangarRedLabel");
		}
		GUILayout.BeginArea(lowerMainButtonArea());
		GUILayout.BeginVertical();
		// Empty red label keeps the same top row as the bank screen, whose button grid sits in the
		// same area.
		GUILayout.Label("","HangarRedLabel");
		GUILayout.BeginHorizontal();
		GUI.SetNextControlName( "RepairButton" ); 
		if (GUILayout.Button("Repair",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
		{
			// Repair only opens when the hull is damaged; the slider starts at the largest
			// affordable amount.
			if (GameStateCS.playerShip.shipHealth < 100) 
			{
				GUI.FocusControl("RepairButton");
				repairValue = GameStateCS.maxRepairAmount();
				hangarButton = HangarButton.repair;
				playRandomButtonSound();
			}
			else
				clearHangarState();
		}
		if (GUILayout.Button("Bank",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
		{
			clearHangarState();
			screenName = ScreenName.bank;
			playRandomButtonSound();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if (GameStateCS.isStartOfDay())
			{
				if (GUILayout.Button("Travel",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
				{
					screenName = ScreenName.map;
					playRandomButtonSound();
				}
			}
			else
			{			
				GUI.SetNextControlName( "RefuelButton" );  
				string str = (GameStateCS.IsLastDay()? "End game" : "Refuel");
				if (GUILayout.Button(str,UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
				{
					GUI.FocusControl("RefuelButton");
					hangarButton = HangarButton.refuel;
					playRandomButtonSound();
				}
			}
		if (GUILayout.Button("Shop",UnityEngine.GUI.skin.customStyles[7],baseButtonWidth(),baseButtonHeight()))
		{
			clearHangarState();
			selectedStoreItem = null;
			screenName = ScreenName.inGameStore;
			playRandomButtonSound();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		RenderHangarActionButton();
		RenderShipInfoNoArmor(true);
		
		GUILayout.BeginArea(InfoPanelLeftAndMiddle());
		GUILayout.BeginHorizontal();
		int shopItemsNum = 0;
		foreach(int pos in GameStateCS.playerShip.itemsInventory.myArray)
		{
			GameStateCS.StoreItem item = (GameStateCS.StoreItem) GameStateCS.storeTable[pos];
			if (item == null) continue;
			if (pos == 999) continue;
			// Only five icons fit in the panel, so later items are left off.
			if (shopItemsNum >= 5) break;
			GUILayout.BeginVertical();
				GUILayout.Label(storeIcons[item.storeIDX],"InventorySmallabel",
				                GUILayout.Height(Screen.height*0.13f),GUILayout.Width(Screen.height*0.13f));
				GUILayout.Label(item.name,"InventorySmallabel",GUILayout.Width(Screen.height*0.13f));
			GUILayout.EndVertical();
			shopItemsNum++;
		}

		if (shopItemsNum <=0)
		{
			string damage = string.Empty;
			if (GameStateCS.playerShip.shipHealth < 100) damage = " and damaged";
			GUILayout.Label("Welcome home, Sir.\nOur ship is weak"+damage+".\nHave you considered buying upgrades in the shop?",UnityEngine.GUI.skin.customStyles[48]);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		if (GameStateCS.timeLeftTillDayInRatio() < 0.5f)
		{
			EnableHint(HintType.HangarFuel);
		}
		if (GameStateCS.playerShip.shipHealth < 100)
		{
			EnableHint(HintType.HangarRepair1);
		}
		if (GameStateCS.playerShip.shipHealth < 100 && hangarButton == HangarButton.repair)
		{
			EnableHint(HintType.HangarRepair2);			
		}
		// Warns when cargo is within 10 units of capacity: with a total size of 100, 91 units in
		// the hold trigger it.
		if (GameStateCS.getTotalInv() > (GameStateCS.playerShip.totalSize - 10) )
		{
			EnableHint(HintType.FullCargo);
			EnableHint(HintType.FullCargo2);			
		}
	}
	
	/// <summary>
	/// Action button for the chosen hangar action. Refuel seeds the news-screen bar with the share
	/// of the day left: 360 left of 720 gives 0.5. News is generated before the screen changes.
	/// Repair offers a slider when some repair is affordable.
	/// </summary>
	void RenderHangarActionButton()
	{
		switch (hangarButton)
		{
		case HangarButton.refuel:
			if (ActionButton(GameStateCS.IsLastDay() ? "End the game ?" : "Are you sure you're ready to refuel?")) {
				fueling = GameStateCS.timeLeftUntilEndOfDay() / 720f;
				Debug.Log("Initial Fueling: "+fueling+" "+GameStateCS.timeLeftUntilEndOfDay()+" "+GameStateCS.GameTime);
				clearHangarState();
				GameStateCS.generateNews();
				screenName = ScreenName.news;
			}
			break;
		
		case HangarButton.repair:
			if (GameStateCS.maxRepairAmount() > 0 && GameStateCS.playerShip.shipHealth < 100)
			{
				renderSliderActiveBackground();
				repairValue = (int)renderSlider(repairValue, GameStateCS.maxRepairAmount() , 0);
				if (ActionButton("Repair "+repairValue+"% of the ship for ‡"+GameStateCS.repairPrice(repairValue)))
				{
					GameStateCS.repairShip(repairValue);
				}
			}
			else if (GameStateCS.playerShip.shipHealth < 100)	
			{
				// Damaged but nothing affordable: a red label replaces the slider and focus is
				// dropped.
				GUI.Label( GetBuysellButtonArea() , "Not enough bucks to repair!","HangarRedLabel");
				GUI.FocusControl("null");	
			}
			break;
		
		default: 
			// No action chosen: only the small welcome label is shown.
			ActionLabel("Welcome home, Sir.");
			break;
		}
	}

	/// <summary>
	/// Plays a click from the first three clips, re-rolling until it differs from the clip last
	/// played so two presses in a row don't sound alike. Returns quietly if the sound object or its
	/// AudioSource can't be found.
	/// </summary>
	void playRandomButtonSound()
	{
		GameObject buttonSfxObj = GameObject.Find( "GUISFXObj" );
		if ( buttonSfxObj == null ) return;
		AudioSource buttonAudio = (AudioSource) buttonSfxObj.GetComponent( "AudioSource" );
		if ( buttonAudio == null ) return;
		//choose a random sound;
		int pos = UnityEngine.Random.Range(0,3);
		AudioClip useClip = buttonClicks[pos];
		while (buttonAudio.clip == useClip)
		{
			pos = UnityEngine.Random.Range(0,3);
			useClip = buttonClicks[pos];
		}
		buttonAudio.clip = useClip;
		// The music setting also silences button clicks.
		if (musicOff == 1)
			buttonAudio.Stop();
		else 
			buttonAudio.Play();
	}

	/// <summary>
	/// Central confirm button with the default hint text below it.
	/// </summary>
	bool ActionButton(string inStr)
	{
		return ActionButton(inStr,"Tap Above To Confirm");
	}
	void ActionLabel(string smallLabel)
	{
		GUI.Label(new Rect(Screen.width * 0.40625f,Screen.height * 0.634375f,Screen.width*0.1875f,Screen.height*0.0375f),
			      smallLabel,"ActionButtonInfoLabel");		
	}
	/// <summary>
	/// On a press it plays a click, re-arms vibration, drops focus and saves, all before the caller
	/// acts on the result, so SaveGame records the screen on which the button was drawn.
	/// </summary>
	bool ActionButton(string inStr, string smallLabel)
	{
		ActionLabel(smallLabel);
		
		bool ret =  GUI.Button(GetBuysellButtonArea(), inStr);
		if (ret)
		{
			Debug.Log("Action Button Pressed");
			playRandomButtonSound();
			ResetVibrate();
			GUI.FocusControl("null");
			SaveGame();
		}
		
		return ret;
	}
	/// <summary>
	/// Central action area shared by confirm buttons, choice buttons and warning labels.
	/// </summary>
	UnityEngine.Rect  GetBuysellButtonArea()
	{
		return new UnityEngine.Rect(Screen.width * 0.25f ,
		                            Screen.height * 0.53f ,
		                            Screen.width * 0.51f , 
		                            Screen.height * 0.12f );		
	}

	/// <summary>
	/// Colony trade screen. Each commodity row has Buy and Sell, and pressing one opens a slider
	/// with its limits. Buy allows at most floor(cash / price), capped by free cargo and the
	/// planet's stock: cash 1000 at price 30 gives 33, 20 free units cut that to 20, and a stock of
	/// 50 leaves 20. Sell allows the whole held amount. Both start the slider at the maximum.
	/// </summary>
	void RenderLocation()
	{
		// At home there are no commodities, so the map is drawn instead.
		if (GameStateCS.currentLocation >= GameStateCS.NumLocations)
		{
			Debug.Log("location isn't a planet");
			screenName = ScreenName.map;
			RenderMap();
			return;
		}
		RenderPlanetBG();
		
		GUI.DrawTexture( new Rect(Screen.width*0.27708334f,Screen.height*0.13125f,Screen.width*0.53333336f,Screen.height*0.8f) ,buySellHeadboard);		
		
		RenderHUD();
		RenderTimeLocattion(GameStateCS.locationNames[GameStateCS.currentLocation]);
		renderMapButton();
		
		bool isSoldOut = false;
		GUILayout.BeginArea(mainAreaRect());
		GUILayout.BeginVertical();
		for (int commodity =0; commodity < GameStateCS.NumCommodities ; commodity++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(GameStateCS.commoditiesNames[commodity],UnityEngine.GUI.skin.customStyles[6]);
			
			// In the free app the third commodity row is a purchase button.
			if (HD.isFreeApp() && commodity == 2)
			{
				if (GUILayout.Button("Available in Full Game",UnityEngine.GUI.skin.customStyles[21],GUILayout.ExpandWidth(true)))
					PlatformDependent.BuyFull();
				GUILayout.EndHorizontal();
				continue;
			}
			int commodityPrice = GameStateCS.commoditiesPriceLocatoinMatrix[GameStateCS.currentLocation,commodity];
			int amount = GameStateCS.commoditiesQuantitiesLocatoinMatrix[GameStateCS.currentLocation,commodity];
			int amountDue = (int)Mathf.Floor(GameStateCS.playerShip.cash / commodityPrice);
			int spareInv = (GameStateCS.playerShip.totalSize - GameStateCS.getTotalInv() );
			amountDue = Mathf.Min(spareInv,amountDue);
			amountDue = Mathf.Min(amount,amountDue);
			string lblBuy = "Buy";
			if (amountDue > 0)
			{
				if ( GUILayout.Button(lblBuy,UnityEngine.GUI.skin.customStyles[7],
				                       GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false),
				                       GUILayout.Width(Screen.width*(0.146f)), GUILayout.Height(Screen.height*(0.125f))))
				{
					mymin = 0;
					price = commodityPrice;
					mymax = Mathf.Min(amount,amountDue);
					buySellValue = mymax;
					if (buySellValue < 0.0f) 
						buySellValue = 0.0f;
					selectCommodity = commodity;
					buySell = true;
					playRandomButtonSound();
					EnableHint(HintType.Colony3);
				}
			}
			else  //disable button
			{
				// "Sold Out" appears only for stock below zero; any other case where nothing can
				// be bought shows a disabled "Buy".
				if (amount <0)
				{
					lblBuy = "Sold Out";
					isSoldOut =true;
				}
				GUILayout.Label(lblBuy,UnityEngine.GUI.skin.customStyles[21],GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false),
				GUILayout.Width(Screen.width*(0.146f)), GUILayout.Height(Screen.height*(0.125f)));
			}
			string lblSell = "Sell";
			if (GameStateCS.inventoryCommodities[commodity] > 0)
			{
				if ( GUILayout.Button( lblSell ,UnityEngine.GUI.skin.customStyles[7]  ,
				                       GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false),
				                       GUILayout.Width(Screen.width*(0.146f)), GUILayout.Height(Screen.height*(0.125f))))
				{
					mymin = 0;
					price = GameStateCS.commoditiesPriceLocatoinMatrix[GameStateCS.currentLocation,commodity];
					mymax = GameStateCS.inventoryCommodities[commodity];
					buySellValue = mymax;
					selectCommodity = commodity;
					buySell = false;
					playRandomButtonSound();
					EnableHint(HintType.Colony3);
				}
			}
			else 
			{
				GUILayout.Label(lblSell,UnityEngine.GUI.skin.customStyles[21],GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false),
				GUILayout.Width(Screen.width*(0.146f)), GUILayout.Height(Screen.height*(0.125f)));
			}
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();

		UnityEngine.Rect ActionArea = GetBuysellButtonArea();
		
		// The confirm area is a button with an empty caption, and a label drawn into the same area
		// afterwards supplies its text. Both branches end their area before returning so Begin/End
		// calls stay paired.
		if ( selectCommodity >= 0 )
		{
			ActionLabel("Tap Above To Confirm");
			GUILayout.BeginArea(ActionArea);
			if (buySell) {
				if (GUILayout.Button(string.Empty, UnityEngine.GUI.skin.customStyles[10]))
				{
					GameStateCS.buyCommodity(selectCommodity,
					                         (int)buySellValue);
					// Clearing the selection closes the slider and confirm button after the trade.
					selectCommodity = -1;
					SaveGame();
					playRandomButtonSound();
					GUILayout.EndArea();
					return;
				}
				GUILayout.EndArea();
				GUILayout.BeginArea(ActionArea);
				GUILayout.Label("Buy "+(int)buySellValue+" "+GameStateCS.commoditiesNames[selectCommodity]+
								" for ‡"+(price * (int)buySellValue)+string.Empty
								,UnityEngine.GUI.skin.customStyles[11]);
			} else {
				if (GUILayout.Button(string.Empty, UnityEngine.GUI.skin.customStyles[10]))
				{
					GameStateCS.sellCommodity(selectCommodity,
					                         (int)buySellValue);
					selectCommodity = -1;
					SaveGame();
					playRandomButtonSound();
					GUILayout.EndArea();
					return;
				}
				GUILayout.EndArea();
				GUILayout.BeginArea(ActionArea);
				GUILayout.Label("Sell "+(int)buySellValue+" "+GameStateCS.commoditiesNames[selectCommodity]+
								" for ‡"+(price * (int)buySellValue)+string.Empty
								,UnityEngine.GUI.skin.customStyles[11]);
			}
			GUILayout.EndArea();
			renderSliderActiveBackground();
			// Slider drawn last; its return value becomes the trade amount on the next call.
			buySellValue = renderSlider(buySellValue,mymax,mymin);							
		}
		if (isSoldOut)
		{
			EnableHint(HintType.SoldOut1);
			EnableHint(HintType.SoldOut2);
			GameStateCS.achivements.unlockAchivement(Achivements.AchivementType.sellot);
		}
		EnableHint(HintType.Colony1);
	}
	
	/// <summary>
	/// Highlighted track drawn behind the slider area.
	/// </summary>
	void renderSliderActiveBackground()
	{
		GUI.DrawTexture( new Rect(Screen.width*0.875f,Screen.height*0.23125f,Screen.width*0.03333f,Screen.height*0.425f),sliderActiveTexure);
	}
	
	UnityEngine.Rect sliderArea()
	{
		return new UnityEngine.Rect(Screen.width * 0.80625f ,
		                            Screen.height * 0.203125f ,
		                            Screen.width * 0.133f , 
		                            Screen.height * 0.48125f );
	}
	
	/// <summary>
	/// Vertical slider with the maximum on top and the minimum below, both labeled. It also adjusts
	/// the shared skin's thumb size and label offset on each call, so every slider uses the same
	/// sizes.
	/// </summary>
	float renderSlider(float Value,int mymax,int mymin)
	{
		GUI.skin.verticalSliderThumb.fixedWidth =  Screen.width  * 0.13333334f;
		GUI.skin.verticalSliderThumb.fixedHeight =  Screen.height * 0.2f;
		Vector2 offset = GUI.skin.customStyles[9].contentOffset;
		offset.x = Screen.width * 0.02f;
		GUI.skin.customStyles[9].contentOffset = offset;
		GUILayout.BeginArea(sliderArea());
		GUILayout.Label(string.Concat(string.Empty,mymax,string.Empty)  ,UnityEngine.GUI.skin.customStyles[9]);
		float ret = GUILayout.VerticalSlider(Value ,mymax,mymin);
		GUILayout.Label(string.Concat(string.Empty,mymin,string.Empty)  ,UnityEngine.GUI.skin.customStyles[9]);
		GUILayout.EndArea();
		return ret;
	}
	
	float FuelAfterTravel;
	/// <summary>
	/// Fuel gauge during travel. myPos is remaining distance divided by total, and the fuel still
	/// to be used follows it: with 0.8 now and 0.5 after the trip, halfway gives 0.5 + 0.3 * 0.5 =
	/// 0.65 for the blue bar. Layers: black current level, blue remaining, then the level left
	/// after arrival.
	/// </summary>
	void RenderTravelFuel()
	{
		//draw fuel
		float myPos = Vector3.Distance(DestPos,shipPos)/Vector3.Distance(DestPos ,startPos);
		float fuelTraveling = GameStateCS.timeLeftTillDayInRatio() - FuelAfterTravel;
		float fuelTraveled = fuelTraveling * myPos;
		RenderFuel(GameStateCS.timeLeftTillDayInRatio(),fuelBarBlack);
		RenderFuel(FuelAfterTravel+fuelTraveled,fuelBarBlue);
		RenderFuel(FuelAfterTravel,fuelBar);
		RenderFuelFrame();

	}

	/// <summary>
	/// Travel animation. The ship slides toward the destination and particle and sphere objects
	/// follow the distance. The screen switches to the event screen at the first of: a take-off or
	/// no-time event, another real event once the traveled fraction passes eventOccrance, arrival
	/// within 3% of screen width, or Continue. The last three tests are ordered so the checks
	/// needing HD.isFreeApp() false come first; the free app waits five seconds before offering
	/// Continue. Returns true after switching.
	/// </summary>
	bool RenderTravel()
	{
		RenderMapBG();
		RenderHUD();
		lowerRaiseDronesButton();
		GUI.Label(dronesButtonRect(), string.Empty, "DronesButton");
		renderMapUnavailableButton();
		
		GUI.DrawTexture( new Rect(Screen.width * homePos.x , 
		                          Screen.height * homePos.y,
		                          planetSize(), planetSize() ), 
		                 destination == GameStateCS.NumLocations ?homeSpriteFocus:homeSprite);	
		GUI.Label(new Rect(Screen.width * homePos.x , 
		                   Screen.height * homePos.y + planetSize()  * labelDistanceFromPlanet, 
		                   planetSize(), planetSize()),
		          GameStateCS.homeName,
		          UnityEngine.GUI.skin.customStyles[5]);
		
		for (int p=0;p<GameStateCS.NumLocations;p++)
		{
			GUI.DrawTexture( new Rect(Screen.width * planetPos[p].x , 
			                          Screen.height * planetPos[p].y,
			                          planetSize(), planetSize() ),
			                 planetGO[p]);
			GUI.Label(new Rect(Screen.width * planetPos[p].x, 
			                   Screen.height * planetPos[p].y + planetSize()  * labelDistanceFromPlanet,
			                   planetSize(), planetSize()),
			          GameStateCS.locationNames[p],"PlanetNameMapLabel");
		}
		// Slerp with deltaTime/5 covers a share of the remaining gap each call, so the ship slows
		// as it nears the target.
		shipPos = Vector3.Slerp(shipPos , DestPos , Time.deltaTime/5f);
		GUI.DrawTexture( new Rect(shipPos.x , shipPos.y,shipSize(), shipSize() ),
		                 shipSprite);

		float distance = Vector3.Distance(DestPos,shipPos);
		//particle effect
		GameObject sun = GameObject.Find( "ParticleSrc" );
		if(sun)
		{
			ParticleAnimator pa = (ParticleAnimator) sun.GetComponent("ParticleAnimator");
			if (pa)
			{
				Vector3 forceVector = pa.force;
				// Particle force on z shrinks as the ship closes in, reaching zero at a distance
				// of 0.035.
				forceVector.z = (distance-0.035f)/-10f;
				pa.force =  forceVector;
			}
		}

		GameObject sphere = GameObject.Find( "Sphere" );
		if (sphere)
		{
			Vector3 pos = sphere.transform.position;
			float newDist = (distance/Screen.width);
			// Sphere moves from z -8 toward the camera as the distance shrinks; distance is first
			// divided by screen width.
			pos.z = -8f +((newDist)*60.0f);
			sphere.transform.position = pos;
		}
		
		RenderTimeLocattion("Traveling...");
		RenderTravelFuel();
		bool  okToDrawContinue = true;

		if (HD.isFreeApp())
		{
			okToDrawContinue = (startTravelTime < Time.time-5.0f);
			PlatformDependent.ShowAdmob();
		}

		if (GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.takeOffProblems ||
			GameStateCS.travelEvent.eventType == GameStateCS.GameEventType.noTravelTime)
		{
			Debug.Log("changing scree");
			PlatformDependent.HideAdmob();
			screenName = ScreenName.gameEvent;
			return true;
		}
		else if (GameStateCS.travelEvent.eventType != GameStateCS.GameEventType.noEvent &&
				 GameStateCS.travelEvent.eventType != GameStateCS.GameEventType.turbulance &&
				 !HD.isFreeApp() &&
				 ( Vector3.Distance(startPos,shipPos) / Vector3.Distance(DestPos,startPos) > eventOccrance ))
		{
			PlatformDependent.HideAdmob();
			screenName = ScreenName.gameEvent;
			return true;
		}
		else if (Vector3.Distance(DestPos,shipPos) < Screen.width * .03f && !HD.isFreeApp())
		{
			PlatformDependent.HideAdmob();
			screenName = ScreenName.gameEvent;
			return true;
		}
		else if (okToDrawContinue && ActionButton("Continue"))
		{
			PlatformDependent.HideAdmob();
			screenName = ScreenName.gameEvent;
			return true;
		}

		return false;
	}
	
	void RenderEmptySpaceBG()
	{
		RenderAcceleratedBG(emptySpace);
	}
	/// <summary>
	/// Raised y position of the drones button: 14% of height for 3x4 HD textures, 13% otherwise.
	/// </summary>
	static float dronesButtonRectHighest()
	{
		if (HD.isHDTextures3x4())
			return Screen.height * 0.14f;

		return Screen.height * 0.13f;
	}
	
	/// <summary>
	/// Lowered position and size of the drones button for each layout.
	/// </summary>
	static UnityEngine.Rect dronesButtonRectLowest()
	{
		if (HD.isHDTextures3x4())
			return new Rect(Screen.width * 0.0703125f, 
			                Screen.height * 0.23f ,
			                Screen.width * 0.25f , 
			                Screen.height * 0.083333336f );
		return new Rect(Screen.width * 0.075f, 
										Screen.height * 0.21875f ,
										Screen.width * 0.26666668f , 
										Screen.height * 0.1f );
	}
	
	/// <summary>
	/// Initialized when the component is created, from the screen height at that moment; the button
	/// starts raised.
	/// </summary>
	float dronesButtonRecty = dronesButtonRectHighest();
	/// <summary>
	/// true slides the drones button up to its raised position, false down to its lowered one.
	/// </summary>
	bool lowerRaise = true;
	UnityEngine.Rect dronesButtonRect()
	{
		UnityEngine.Rect rect = dronesButtonRectLowest();
		rect.y = dronesButtonRecty;
		return rect;
	}
	
	/// <summary>
	/// Moves the drones button one pixel per call toward the position lowerRaise selects, so it
	/// slides in over several calls.
	/// </summary>
	void lowerRaiseDronesButton()
	{
		if (lowerRaise)
		{
			if (dronesButtonRecty > dronesButtonRectHighest())
			{
				dronesButtonRecty--;
			}
		}
		else 
		{
			if (dronesButtonRecty < (dronesButtonRectLowest().y))
			{
				dronesButtonRecty++;
			}
		}
	}
	
	/// <summary>
	/// Map screen. Reachable planets are clickable and become the destination; planets that can't
	/// be reached today are drawn gray and ignore clicks. Choosing another planet lowers the drones
	/// button. The home button sets destination to 3. The travel button and fuel preview appear
	/// once a destination exists.
	/// </summary>
	void RenderMap()
	{
		PlayMusic(MusicTravel);
		RenderPlanetBG();
		RenderMapBG();
		RenderHUD();
		lowerRaiseDronesButton();

		// The drones button only opens the escort screen for a planet other than the current one.
		if ( GUI.Button(dronesButtonRect(), string.Empty, "DronesButton") && 
			(destination >=0 && destination < GameStateCS.NumLocations && destination != GameStateCS.currentLocation))
		{
			playRandomButtonSound();
			screenName = ScreenName.escort;
		}
		
		RenderTimeLocattion(string.Empty);
		
		GUI.DrawTexture( new Rect(Screen.width * homePos.x , 
		                          Screen.height * homePos.y,
		                          planetSize(), planetSize() ), 
		                 destination == GameStateCS.NumLocations ?homeSpriteFocus:homeSprite);	
		
		if (GUI.Button(new Rect(Screen.width * homePos.x , 
		                        Screen.height * homePos.y,
			                    planetSize(), planetSize() ),
		               string.Empty,
				      "TransparantButtonStrech")
		   ||
		   GUI.Button( new Rect(Screen.width * homePos.x , 
					            Screen.height * homePos.y + planetSize()  * labelDistanceFromPlanet,
					            planetSize(), planetSize()),
				      GameStateCS.homeName,
				      UnityEngine.GUI.skin.customStyles[5])
		  )
		{
			destination = 3;
			lowerRaise = true;
		}
		
		for (int p=0;p<GameStateCS.NumLocations;p++)
		{
			// canAddTime false means the default trip to this planet doesn't fit in the day.
			if (!GameStateCS.canAddTime(GameStateCS.defaultTravelTime(p)))
			{
				GUI.DrawTexture( new Rect(Screen.width * planetPos[p].x , 
				                          Screen.height * planetPos[p].y,
				                          planetSize(), planetSize() ),
				                 planetGO[p]);
				GUI.Label(new Rect(Screen.width * planetPos[p].x, 
				                   Screen.height * planetPos[p].y + planetSize()  * labelDistanceFromPlanet,
				                   planetSize(), planetSize()),
				          GameStateCS.locationNames[p],"PlanetNameMapLabel");
			}
			else 
			{
				GUI.DrawTexture( new Rect(Screen.width * planetPos[p].x , 
				                          Screen.height * planetPos[p].y,
				                          planetSize(), planetSize() ), 
				                 destination == p ?planetFocus[p]:planetSprites[p]);
				if (GUI.Button(new Rect(Screen.width * planetPos[p].x, 
			                            Screen.height * planetPos[p].y , planetSize(), planetSize()),
				               string.Empty,
				             "TransparantButtonStrech")
				   ||
				    GUI.Button(new Rect(Screen.width * planetPos[p].x, 
				                        Screen.height * planetPos[p].y + planetSize()  * labelDistanceFromPlanet,
				                        planetSize(), planetSize()),
				               GameStateCS.locationNames[p],"TransparantButton")
				  )
				{
					destination = p;
					if (destination != GameStateCS.currentLocation)
						lowerRaise = false;
					else
						lowerRaise = true;
				}
			}
		}
		
		GUI.DrawTexture( new Rect(Screen.width * shipPositions[GameStateCS.currentLocation].x , 
		                          Screen.height * shipPositions[GameStateCS.currentLocation].y,
		                          shipSize(), shipSize() ),
		                 shipSprite);
		renderMapBackButton();
		
		if (destination == -1)
		{
			ActionLabel("Where to, Captain?");
		}
		
		RenderTravelToButton();
		EnableHint(HintType.Map1);
		EnableHint(HintType.Map5);
		if (destination >= 0)
		{
			EnableHint(HintType.BeforeTravel1);
		}
		
		if (GameStateCS.timeLeftTillDayInRatio() < 0.2f)
		{
			EnableHint(HintType.LowFuel);
		}
		if (GameStateCS.playerShip.shipHealth < 100)
		{
			EnableHint(HintType.Damage);
		}
		if (GameStateCS.TotalCash.totalcash <100 && GameStateCS.getTotalInv()
		    < 2)
		{
			EnableHint(HintType.Broke);
		}
	}
	
	/// <summary>
	/// Drone slider. The price is max(100, net worth / 30), so a net worth of 6000 gives 200.
	/// Hiring is capped by affordable drones and by 5 minus drones already hired: cash of 700
	/// allows 3, and 3 drones already hired cut it to 2.
	/// </summary>
	void rednderMapSlider()
	{
		if (destination < 0 || destination == GameStateCS.NumLocations) return;//case home - no drones
		renderSliderActiveBackground();
		
		GameStateCS.escortPrice = Mathf.Max(100 , GameStateCS.NetWorth() / 30 );
		
		int maxBuy = Mathf.Min( GameStateCS.playerShip.cash / GameStateCS.escortPrice, 5 - GameStateCS.escorts);
		escortsToBuy = (int)renderSlider( escortsToBuy , maxBuy,0);
	}
	
	/// <summary>
	/// Fuel preview for the chosen destination: current level in blue and level after the trip on
	/// top. A home trip that would end below zero shows an empty bar.
	/// </summary>
	void RenderDestinationFuel()
	{
		if (destination  == GameStateCS.NumLocations && GameStateCS.timeLeftAfterTravel(destination) < 0.0f)
		{
			RenderFuel(0.0f,fuelBarBlue);
			RenderFuelFrame();			
			return;
		}
		if (destination >= 0 )
		{
			RenderFuel(GameStateCS.timeLeftTillDayInRatio(),fuelBarBlue);
			RenderFuel(GameStateCS.timeLeftAfterTravel(destination),fuelBar);
			RenderFuelFrame();
		}
	}
	/// <summary>
	/// Travel button. Choosing the current location reads "Stay at" and opens that location's
	/// screen without travelling. A planet destination is reset to -1 only after startTravel has
	/// read it.
	/// </summary>
	void RenderTravelToButton()
	{
		if (destination >=  0)
		{
			RenderDestinationFuel();
			
			string strTravel = "Travel to ";
			if (destination == GameStateCS.currentLocation)
				strTravel = "Stay at ";
			if (destination == GameStateCS.NumLocations)
			{
				if(ActionButton(strTravel+GameStateCS.homeName))
				{
					if (destination == GameStateCS.currentLocation)
					{
						screenName = ScreenName.hangar;
					}
					else
						startTravel();
				}
			}
			else 
			{
				if(ActionButton(strTravel+GameStateCS.locationNames[destination]))
				{
					Debug.Log("destination = "+destination+" currentLocation= "+GameStateCS.currentLocation);
					if (destination == GameStateCS.currentLocation )
					{
						screenName = ScreenName.buySell;
						destination  = -1;
						lowerRaise = true;
					}
					else 
					{
						lowerRaise = true;
						startTravel();
						destination = -1;
					}
				}
			}
		}
	}
	/// <summary>
	/// Escort hiring screen, reached from the map with a planet destination; any other destination
	/// sends the player back to the map. The drones button gets focus to show it pressed. The
	/// action button hires the slider amount, which may be zero, and returns to the map.
	/// </summary>
	void RenderEscort()
	{
		if (destination  >= GameStateCS.NumLocations || destination < 0)
		{
			screenName = ScreenName.map;
			return;
		}
		else 
		{
			RenderAcceleratedBG(screenMenuBGs[(int)screenName]);
		}
		
		RenderHeadboard();
		RenderHUDEscort();
		
		GUI.SetNextControlName( "droneBurron" );
		GUI.Button(dronesButtonRect(), string.Empty, "DronesButton");
		GUI.FocusControl("droneBurron");
		
		RenderTimeLocattion(string.Empty);
		renderMapUnavailableButton();
		RenderDestinationFuel();
		
		RenderHudSeperator(HudSeperatorEventNoLoot);

		GUILayout.BeginArea(HeadTitleRect());
		GUILayout.Label("Setting Course To","BigLabel");
		GUILayout.Label(GameStateCS.locationNames[destination],"OrangeBigLabel");
		GUILayout.EndArea();

		RenderShipInfoNoArmor(false);
		RenderCash(RenderInfoChanges.noInfoChange,null);		
		
		GUILayout.BeginArea(InfoPanelLeftAndMiddle());
		GUILayout.Label("Sir, space is risky, and is filled with pirates and monsters. We should ready ourselves","Escorttext");
		GUILayout.Label("Use slider to rent some defense drones.","OrangeLabelLeft");
		GUILayout.EndArea();
		renderMapButton();
		rednderMapSlider();
		string textButton = "No thanks...";
		if (escortsToBuy > 0)
		{
			textButton = "Rent "+escortsToBuy+" drones for ‡"+(GameStateCS.escortPrice * escortsToBuy);					
		}
		if (ActionButton(textButton))
		{
			GameStateCS.HireEscorts(escortsToBuy);
			escortsToBuy = 0;
			screenName = ScreenName.map;
			return;	
		}	
		EnableHint(HintType.Drones);
	}
	
	/// <summary>
	/// Title area at the top center used by headers and the location name.
	/// </summary>
	UnityEngine.Rect HeadTitleRect()
	{
		return new Rect(Screen.width*(0.3f), 
		                Screen.height*(0.025f),Screen.width*(0.458f),Screen.height*(0.13f) );
	}
	
	/// <summary>
	/// Top-right slot shared by the map, unavailable map, hangar and back buttons; only one of them
	/// is drawn per screen.
	/// </summary>
	UnityEngine.Rect mapButtonRect()
	{
		return new Rect(Screen.width*(0.77f), 
		                0, Screen.width*(0.13333334f), Screen.height*0.2f);
	}

	/// <summary>
	/// Opens the map, closing any open trade slider and hangar action, and saves.
	/// </summary>
	void renderMapButton()
	{
		GUILayout.BeginArea(mapButtonRect());
		if (GUILayout.Button(string.Empty,UnityEngine.GUI.skin.customStyles[22]))
		{
			PlayMusic(MusicTravel);
			selectCommodity = -1;
			screenName = ScreenName.map;
			clearHangarState();
			SaveGame();
			playRandomButtonSound();
		}
		GUILayout.EndArea();
	}
	
	void renderMapUnavailableButton()
	{
		GUI.DrawTexture(mapButtonRect() ,mapUnavailable);
	}
	
	/// <summary>
	/// Returns from the bank to the hangar and closes any open bank slider.
	/// </summary>
	void renderHangarButton()
	{
		GUILayout.BeginArea(mapButtonRect());
		if (GUILayout.Button(string.Empty,UnityEngine.GUI.skin.customStyles[23]))
		{
			bankState = BankState.none;
			screenName = ScreenName.hangar;
			SaveGame();
			playRandomButtonSound();
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Leaves the map to the hangar at home or the colony screen on a planet, dropping any chosen
	/// destination.
	/// </summary>
	void renderMapBackButton()
	{
		GUILayout.BeginArea(mapButtonRect());
		ScreenName buysellName  = ScreenName.buySell;
		if (GameStateCS.currentLocation == GameStateCS.NumLocations) buysellName = ScreenName.hangar;
		if (GUILayout.Button(string.Empty,UnityEngine.GUI.skin.customStyles[23]))
		{
			screenName = buysellName;
			destination = -1;
			SaveGame();
			playRandomButtonSound();
		}
		GUILayout.EndArea();
	}
	/// <summary>
	/// Price column for a location; indices 0 and 1 get fixed columns and any other index the
	/// third.
	/// </summary>
	UnityEngine.Rect CommodityPricesAreInHud(int loc)
	{
		if (loc == 0)
			return new Rect(Screen.width*(0.23125f), Screen.height*(0.796875f),Screen.width*(0.15208334f),Screen.height*(0.16875f));
		if (loc == 1)
			return new Rect(Screen.width*(0.38958332f), Screen.height*(0.796875f),Screen.width*(0.15208334f),Screen.height*(0.16875f));
		return new Rect(Screen.width*(0.55f), Screen.height*(0.796875f),Screen.width*(0.15208334f),Screen.height*(0.16875f));
	}

	UnityEngine.Rect CommodityNameAreaInHud(int loc)
	{
		if (loc == 0)
			return new Rect(Screen.width*(0.23125f) ,Screen.height*(0.75f) ,Screen.width*(0.15208334f),Screen.height*(0.04375f));
		if (loc == 1)
			return new Rect(Screen.width*(0.38958332f) ,Screen.height*(0.75f) ,Screen.width*(0.15208334f),Screen.height*(0.04375f));
		return new Rect(Screen.width*(0.55f) ,Screen.height*(0.75f) ,Screen.width*(0.15208334f),Screen.height*(0.04375f));
	}

	void RenderInfo()
	{
		RenderInfo(RenderInfoType.MarketInfo,RenderInfoChanges.noInfoChange);
	}

	/// <summary>
	/// Market panel: commodity names on the left, one price column per planet with the current
	/// planet highlighted, then inventory.
	/// </summary>
	void RenderMarketInfo(RenderInfoChanges infoChange,GameStateCS.AffectedValues avs)
	{
		RenderHudSeperator(HudSeperatorCommodities);
		
		GUILayout.BeginArea(new Rect(Screen.width*(0.039583333f), Screen.height*(0.796875f),Screen.width*(0.17916666f), Screen.height*(0.16875f)));
		GUILayout.BeginVertical();
		foreach(string commodity in GameStateCS.commoditiesNames)
		{
			GUILayout.Label(commodity,UnityEngine.GUI.skin.customStyles[17],GUILayout.Width(Screen.width*(0.12f)));
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		for (int i=0;i<GameStateCS.NumLocations;i++)
		{
			
			GUI.Label(CommodityNameAreaInHud(i), GameStateCS.locationNames[i],
			          i == GameStateCS.currentLocation? UnityEngine.GUI.skin.customStyles[15]:UnityEngine.GUI.skin.customStyles[16] );
			GUILayout.BeginArea(CommodityPricesAreInHud(i));
			GUILayout.BeginVertical();
			for (int j=0;j<GameStateCS.NumCommodities;j++)
			{
				GUILayout.Label("‡"+GameStateCS.commoditiesPriceLocatoinMatrix[i,j], i == GameStateCS.currentLocation? UnityEngine.GUI.skin.customStyles[13]:UnityEngine.GUI.skin.customStyles[14] );
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		RenderInventory(infoChange,avs);		
	}

	UnityEngine.Rect ShipInfoInventoryRect()
	{
		return new Rect(Screen.width*(0.7083333f), Screen.height*(0.751f), Screen.width*(0.098f),Screen.height*(0.23f));
	}

	UnityEngine.Rect PartialInventoryRect()
	{
		return new Rect(Screen.width*(0.69375f), Screen.height*(0.796875f),Screen.width*(0.125f),Screen.height*(0.16875f) );
	}
	/// <summary>
	/// Held amount per commodity with capacity above. When an event changed the inventory, amounts
	/// lost use style 26 and amounts gained style 2; when several entries name the same commodity,
	/// the last one decides.
	/// </summary>
	void RenderInventory(RenderInfoChanges infoChange,GameStateCS.AffectedValues avs)
	{
		GameStateCS.PlayerShip pShip = GameStateCS.playerShip;
		
		if (pShip == null) return;
		string shipSize = string.Empty+ pShip.totalSize ;
		
		GUI.Label(new Rect(Screen.width*(0.69375f), Screen.height*0.75f,Screen.width*(0.125f), Screen.height*(0.04375f)), 
			      string.Empty+ GameStateCS.getTotalInv()+ "/"+ shipSize,UnityEngine.GUI.skin.customStyles[16]);

		GUILayout.BeginArea(PartialInventoryRect());
		GUILayout.BeginVertical();
		
		GUIStyle labelUp = UnityEngine.GUI.skin.customStyles[26];
		GUIStyle labelGeller = UnityEngine.GUI.skin.customStyles[2];
		GUIStyle labelNegev = UnityEngine.GUI.skin.customStyles[14];
		GUIStyle basestyleToManupolate = labelNegev ;

		for (int i=0;i<GameStateCS.NumCommodities;i++)
		{
			basestyleToManupolate = labelNegev ;
			if (infoChange != RenderInfoChanges.noInfoChange && avs != null && avs.inventoryComodityVec != null)
				foreach(GameStateCS.CommodityVec cv in avs.inventoryComodityVec)
			{
					if (cv.commodity == i)
					{
						if (cv.amount < 0)
							basestyleToManupolate = labelUp;
						if (cv.amount > 0)
							basestyleToManupolate = labelGeller;
					}
			}
			GUILayout.Label(string.Empty+GameStateCS.inventoryCommodities[i],basestyleToManupolate);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Picks the AffectedValues source for highlights and draws the requested panel; with
	/// noInfoChange avs stays null and nothing is highlighted.
	/// </summary>
	void RenderInfo(RenderInfoType infoType, RenderInfoChanges infoChange)
	{		
		GameStateCS.AffectedValues avs = null;
		switch(infoChange)
		{
		case RenderInfoChanges.newsChange:
			avs = GameStateCS.todaysNews.getAffectedValues();
			break;
		case RenderInfoChanges.encounterChange:
			avs = GameStateCS.travelEvent.getAffectedValues();
			break;
		}
		
		switch(infoType)
		{
		case RenderInfoType.MarketInfo:
			RenderMarketInfo( infoChange , avs);
			RenderHealth(infoChange , avs);
			RenderCash(infoChange , avs);		
			break;
		case RenderInfoType.shipInfo:	
			RenderHealth(infoChange , avs);
			break;
		}
	}
	
	/// <summary>
	/// Separator rectangle starting at 60% of height and larger than the screen, anchored like
	/// RenderBG.
	/// </summary>
	Rect hudSeperatorRect()
	{
		return new Rect(Screen.width * 0f ,
		                Screen.height *  0.6f , 
		                Screen.width * 1.0666667f , 
		                Screen.height *  1.6f );
	}
	
	void RenderHudSeperator(Texture tex)
	{
		GUI.DrawTexture(hudSeperatorRect() ,tex);
	}
	
	/// <summary>
	/// Hull readout turns red below 20% health or when the current change damaged the ship; damage
	/// also vibrates once per screen.
	/// </summary>
	void RenderHealth(RenderInfoChanges infoChange , GameStateCS.AffectedValues avs)
	{
		GameStateCS.PlayerShip pShip = GameStateCS.playerShip;
		bool inDamage = false;
		if (avs != null && avs.shipDamage > 0) inDamage = true;
		Texture shieldTex = ( pShip.shipHealth < 20 || inDamage)? shieldRed:shieldOK;
		GUI.DrawTexture(new Rect(Screen.width*(0.8958333f), Screen.height*(0.78125f),Screen.width*(0.06666667f), Screen.height*(0.1f)), shieldTex);
		int useHealthStyle = (pShip.shipHealth < 20 ||inDamage)? 70 : 71;
		GUI.Label(new Rect(Screen.width*(0.8229167f), Screen.height*(0.78125f),Screen.width*(0.06666667f), Screen.height*(0.028125f)),
			      "Hull",
			      UnityEngine.GUI.skin.customStyles[useHealthStyle]);
		int useHealthStyle1 = (pShip.shipHealth < 20 ||inDamage)? 19 : 20;
		GUI.Label(new Rect(Screen.width*(0.825f), Screen.height*(0.831f),Screen.width*(0.17f), Screen.height*(0.052f)),
		          string.Empty+pShip.shipHealth+"%",
		          UnityEngine.GUI.skin.customStyles[useHealthStyle1]);
		if (inDamage)
		{
			VibrateOnce();
		}
	}
	
	/// <summary>
	/// Cash at the bottom right, colored for a gain or loss only when a change is being shown.
	/// </summary>
	void RenderCash( RenderInfoChanges infoChange , GameStateCS.AffectedValues avs)
	{
		GUIStyle styleLoss =   UnityEngine.GUI.skin.customStyles[25];
		GUIStyle styleGain = UnityEngine.GUI.skin.customStyles[3];
		GUIStyle styleNormal =  UnityEngine.GUI.skin.customStyles[18];
		GUIStyle useStyle = styleNormal;
		
		GameStateCS.PlayerShip pShip = GameStateCS.playerShip;
		
		if (infoChange != RenderInfoChanges.noInfoChange &&avs != null)
		{
			if (avs.moneyChange >0)
				useStyle = styleGain;
			if (avs.moneyChange <0)
				useStyle = styleLoss;
		}
		GUI.Label(new Rect(Screen.width*(0.81f), Screen.height*(0.91f),Screen.width*(0.17f), Screen.height*(0.078f)), 
			      "‡"+pShip.cash,
		          useStyle);
	}
	
	#region music
	
	/// <summary>
	/// Switches the music clip. Returns early when the clip is already set, so screens can call it
	/// on every GUI event without restarting the track. Missing music objects are ignored.
	/// </summary>
	void PlayMusic( AudioClip inClip )
	{
		GameObject musicObj = GameObject.Find( "MusicObj" );
		if ( musicObj == null ) return;
		AudioSource musicAudio = (AudioSource) musicObj.GetComponent( "AudioSource" );
		if ( musicAudio == null ) return;
		if (musicAudio.clip == inClip) return;
		
		musicAudio.clip = inClip;
		if (musicOff == 1)
			musicAudio.Stop();
		else 
			musicAudio.Play();
	}
	#endregion
	
	#region resource load
	/// <summary>
	/// Unlocks the hidden debug screen; Start sets it in the editor.
	/// </summary>
	private bool debugGame;
	
	public GUISkin spaceSkin,spaceSkinHD;
	public float planetSizeRatio,shipSizeRatio;
	/// <summary>
	/// Loads textures for the current quality level; CheckIfAddCredits calls it again after an HD
	/// purchase.
	/// </summary>
	void LoadResources()
	{
		LoadResourceTextures(HD.getResourcesPrefix());
	}
	public Texture sliderActiveTexure,shieldOK,shieldRed,hud,hudEncounter,hudEvent,hudEscort,
	               monsterSacrificeBG,StoreBG,headBoard,mapButton,backButton,mapUnavailable,
	               packsLeft,packsLeftRed,fuelLevel,fuelLevelRed,fuelBar,fuelBarRed,fuelBarBlue,fuelBarBlack,emptySpace,AsteriodsLayover,
	               buySellHeadboard;
	/// <summary>
	/// Loads every texture from Resources under Prefix. Several slots share one texture, such as
	/// all cockpits and the charSelect, gameTypeChoose and debug backgrounds, so changing one asset
	/// changes every screen that uses it.
	/// </summary>
	void LoadResourceTextures(string Prefix)
	{
		logo = (Texture) Resources.Load(Prefix+"Menu/MenuLogo");
		veldelinLogo = (Texture) Resources.Load(Prefix+"Menu/MenuVeldelin");
		speakerOn = (Texture) Resources.Load(Prefix+"Menu/SpeakerOn");
		speakerOff = (Texture) Resources.Load(Prefix+"Menu/SpeakerOff");
		Debug.Log("first batch resources loaded");
		
		screenMenuBGs[(int)ScreenName.mainScreen] = (Texture) Resources.Load(Prefix+"Menu/Menu");
		screenMenuBGs[(int)ScreenName.pauseMenu] = (Texture) Resources.Load(Prefix+"pause");
	    screenMenuBGs[(int)ScreenName.website] = screenMenuBGs[(int)ScreenName.pauseMenu];

		planetBGs[GameStateCS.NumLocations] = (Texture) Resources.Load(Prefix+"Colonies/SpaceStation1");

		for (int i=0;i< 6;i++)
		{
			shipSelectBG[i] = (Texture) Resources.Load(Prefix+"ChooseScreen/Ship"+(i+1));
		}
		
		hud = (Texture) Resources.Load(Prefix+"Cockpits/Cockpit-Normal");
		// All three planet cockpits and the encounter, escort and event cockpits share the one
		// normal cockpit texture.
		planetHud[0] = hud;
		planetHud[1] = hud;
		planetHud[2] = hud;
		hudEncounter = hud;
		hudEscort = hud;
		hudEvent = hud;
			
		HudSeperatorCommodities = (Texture) Resources.Load(Prefix+"Cockpits/Seperator-Commodities");
		HudSeperatorEncounter = (Texture) Resources.Load(Prefix+"Cockpits/Seperator-Monster-Fight");
		HudSeperatorEventNoLoot = (Texture) Resources.Load(Prefix+"Cockpits/Seperator-Event-NoLoot");
	
		bankBG  = (Texture) Resources.Load(Prefix+"Earth/BankBG");
		newsBG = (Texture) Resources.Load(Prefix+"Earth/EventBG");
		homeBG = (Texture) Resources.Load(Prefix+"Earth/Earth");
		homeBGBBlurred = (Texture) Resources.Load(Prefix+"Earth/EarthBlured");
		StoreBG = (Texture) Resources.Load(Prefix+"Shop/ShopBG2");
		
		mapButton = (Texture) Resources.Load(Prefix+"Buttons/Map");
		mapUnavailable = (Texture) Resources.Load(Prefix+"Buttons/Map_Unavaliable");

		mapBG = (Texture) Resources.Load(Prefix+"Map/MapOverlay");

		fuelFrame[0] = (Texture) Resources.Load(Prefix+"Cockpits/FuelFrameNew");
		fuelFrame[1] = fuelFrame[0];
		fuelFrame[2] = fuelFrame[0];
		
		packsLeft = (Texture) Resources.Load(Prefix+"packsLeft/packsLeft_Normal");
		packsLeftRed = (Texture) Resources.Load(Prefix+"packsLeft/packsLeft_Low");
		fuelLevel = (Texture) Resources.Load(Prefix+"FuelLevel/FuelLevel_Normal");
		fuelLevelRed = (Texture) Resources.Load(Prefix+"FuelLevel/FuelLevel_Low");
	
		encounterBGs[0] = (Texture) Resources.Load(Prefix+"Encounters/Pirates");
		encounterSuccessBGs[0]  = (Texture) Resources.Load(Prefix+"Encounters/PiratesLose");
		encounterFleeBGs[0]  = (Texture) Resources.Load(Prefix+"Encounters/PiratesFlee");
		
		encounterBGs[1] = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonster1");
		encounterSuccessBGs[1]  = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonsterDead1");
		encounterFleeBGs[1]  = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonster1Flee");
		
		encounterBGs[2] = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonster2");
		encounterSuccessBGs[2]  = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonsterDead2");
		encounterFleeBGs[2]  = (Texture) Resources.Load(Prefix+"Encounters/SpaceMonster2Flee");

		encounterBGs[3] = (Texture) Resources.Load(Prefix+"Encounters/RivalShipper");
		encounterSuccessBGs[3]  = (Texture) Resources.Load(Prefix+"Encounters/RivalShipperDead");
		encounterFleeBGs[3]  = (Texture) Resources.Load(Prefix+"Encounters/RivalShipperFlee");
		
		AsteriodsLayover = (Texture) Resources.Load(Prefix+"Encounters/ClosedPort");
		sliderActiveTexure = (Texture) Resources.Load(Prefix+"Slider/Slider_Active_Crooped");
		planetoidBGs[0] = (Texture) Resources.Load(Prefix+"Encounters/FoundElectroids");
		planetoidBGs[1] = (Texture) Resources.Load(Prefix+"Encounters/FoundWonderflonium");
		planetoidBGs[2] = (Texture) Resources.Load(Prefix+"Encounters/FoundVeldelin");
		screenMenuBGs[(int)ScreenName.gameTypeChoose]  = planetoidBGs[1];
		screenMenuBGs[(int)ScreenName.debugScreen] = planetoidBGs[0];
		
		EncounterTitles[0] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterPirateWarning");
		EncounterTitles[1] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterPirateWeWon");
		EncounterTitles[2] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterPirateYouLose");
		EncounterTitles[3] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterPirateGotAway");
		EncounterTitles[4] = (Texture) Resources.Load(Prefix+"EncounterTitles/PiratesDidn'tGetAway");
		EncounterTitles[5] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterDidn'tGetAway");
		EncounterTitles[6] = (Texture) Resources.Load(Prefix+"EncounterTitles/PiratesBribe");
		EncounterTitles[7] = (Texture) Resources.Load(Prefix+"EncounterTitles/MonsterSacrifice");

		screenMenuBGs[(int)ScreenName.inGameStore] = (Texture) Resources.Load(Prefix+"Escort/Escort");
		screenMenuBGs[(int)ScreenName.escort] = screenMenuBGs[(int)ScreenName.inGameStore];
		screenMenuBGs[(int)ScreenName.arrived] = screenMenuBGs[(int)ScreenName.inGameStore];
		screenMenuBGs[(int)ScreenName.howToPlay] = screenMenuBGs[(int)ScreenName.inGameStore];
		eventBGs[1] = (Texture) Resources.Load(Prefix+"Encounters/Wormhole2");
		eventBGs[2] = (Texture) Resources.Load(Prefix+"Encounters/Astoids");
		eventBGs[3] = (Texture) Resources.Load(Prefix+"Encounters/SpaceDebris");
		eventBGs[4] = eventBGs[2];
		eventBGs[5] = (Texture) Resources.Load(Prefix+"Encounters/Wormhole1");
		eventBGs[6] = (Texture) Resources.Load(Prefix+"Encounters/Wormhole3");
		eventBGs[7] = homeBGBBlurred;
		
		// eventBGs[4] is the same texture as eventBGs[2], so ship selection shows that background.
		screenMenuBGs[(int)ScreenName.charSelect] = eventBGs[4];
		monsterSacrificeBG = (Texture) Resources.Load(Prefix+"Encounters/MonsterSacrificeBG");
		
		screenMenuBGs[(int)ScreenName.gameOver] = (Texture) Resources.Load(Prefix+"TheEnd");

		GameLost = (Texture) Resources.Load(Prefix+"GameOver");
		homeSprite = (Texture) Resources.Load(Prefix+"map/Base");
		homeSpriteFocus = (Texture) Resources.Load(Prefix+"map/Base_Focus");
		for (int i=0;i<GameStateCS.NumLocations;i++)
		{
			int idx = 1+i;
			planetSprites[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx));
			planetFocus[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx)+"_Focus");
			planetGO[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx)+"_Gray");
			planetBGs[i] = (Texture) Resources.Load(Prefix+"Colonies/Colony"+(idx));
		}
		// HD loads replace the fixed planet art above with a random choice.
		if (HD.isHD())
			RandomizePlanets(Prefix);
	}
	
	/// <summary>
	/// Moves only some planet coordinates: planet 0 horizontally between 15% and 25%, planet 1
	/// horizontally to a fixed 31%, and planet 2 vertically between 15% and 35%. The ship markers
	/// follow so the ship stays on its planet.
	/// </summary>
	void RandomizePlanetPos()
	{
		planetPos[0].x = (Random.Range(0.15f,0.25f));
		shipPositions[0].x = planetPos[0].x;
		planetPos[1].x = (0.31f);
		shipPositions[1].x = (planetPos[1].x);
		planetPos[2].y = Random.Range(0.15f,0.35f);
		shipPositions[2].y = (planetPos[2].y + 0.04f);
	}
	
	/// <summary>
	/// Gives each location distinct map art from 10 planet images and distinct backgrounds from 8
	/// colony images, using a Hashtable of picked numbers and re-rolling duplicates. The loops end
	/// only while NumLocations is at most 8. Gray variants exist only for images 1 and 2; higher
	/// numbers use the first gray image.
	/// </summary>
	void RandomizePlanets(string Prefix)
	{
		System.Collections.Hashtable HtPicked = new System.Collections.Hashtable();
		
		for (int i=0;i<GameStateCS.NumLocations;i++)
		{
			int idx = Random.Range(1,11);
			while (HtPicked.ContainsKey(idx))
			{
				idx = Random.Range(1,11);
			} 
			HtPicked.Add(idx,string.Empty);
			planetSprites[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx));
			planetFocus[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx)+"_Focus");
			planetGO[i] = (Texture) Resources.Load(Prefix+"map/Planet"+(idx>2?1:idx)+"_Gray");
		}
		
		HtPicked = new System.Collections.Hashtable();
		
		for (int i=0;i<GameStateCS.NumLocations;i++)
		{
			int idx = Random.Range(1,9);
			while (HtPicked.ContainsKey(idx))
			{
				idx = Random.Range(1,9);
			} 
			HtPicked.Add(idx,string.Empty);
			planetBGs[i] = (Texture) Resources.Load(Prefix+"Colonies/Colony"+(idx));
		}
	}
	#endregion

    /// <summary>
    /// On quit, saves the game and records lifetime and session play time.
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("Called OnApplicationQuit()");
        SaveGame();
		PlayerPrefs.SetInt("TotalTimePlayed",(int)(totalTimePlayed+Time.time));
		PlatformDependent.SubmitSessionTime((int)(lastTime+Time.time));
		PlatformDependent.SubmitTime((int)(totalTimePlayed+Time.time));
    }

	/// <summary>
	/// Draws the text as two consecutive layout labels, the second in customStyles[1].
	/// </summary>
	void ContourLabel(string intext ,GUIStyle inStyle)
	{
		GUILayout.Label(intext, inStyle);
		GUILayout.Label(intext, UnityEngine.GUI.skin.customStyles[1] );
	}

}
