using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Initializes the syrotia client. Must be in the first scene of your game. Place on an empty GameObject.
/// </summary>
public class drClient : MonoBehaviour 
{
	/// <summary>
	/// Platform.
	/// </summary>
	public enum Platform
	{
		WebSupported,
		WebUnknown,
		Editor,
		Standalone,
		Unknown
	}
	
	public const string apiUrl = "https://api.example/api/";
	
	/// <summary>
	/// Number of times to attempt user fetch.
	/// </summary>
	private const int userFetchAttempts = 10;
	
	/// <summary>
	/// Version Id.
	/// </summary>
	public int _versionId = 0;
	/// <summary>
	/// These static copies of the inspector fields are filled in Awake, so static classes can read
	/// settings without a drClient reference.
	/// </summary>
	public static int versionId;
	
	/// <summary>
	/// Secret key.
	/// </summary>
	public static string secretKey;
			
	/// <summary>
	/// Stack username.
	/// </summary>
	public static string stackUsername;
	
	/// <summary>
	/// Stack password.
	/// </summary>
	public static string stackPassword;
	
	/// <summary>
	/// GUI skin.
	/// </summary>
	public GUISkin _guiSkin;
	public static GUISkin guiSkin;
	
	/// <summary>
	/// Use DR masterserver?
	/// </summary>
	public bool _useDRMasterServer;
	public static bool useDRMasterServer;
	
	/// <summary>
	/// Dev mode.
	/// </summary>
	public static bool devMode;
	
	/// <summary>
	/// Toggles verbose output to console.
	/// </summary>
	public bool _verboseOutputInConsole;
	public static bool verboseOutputInConsole;
	
	/// <summary>
	/// Toggles verbose output to debug log.
	/// </summary>
	public bool _verboseOutputInDebugLog;
	public static bool verboseOutputInDebugLog;
	
	public bool fetchLeaderboardsOnStart;
	public bool fetchLockersOnStart;
	public bool fetchStoresOnStart;
	public bool fetchWalletsOnStart;
	
	/// <summary>
	/// Gets the secret key.
	/// </summary>
	public string _secretKey = string.Empty;
	
	/// <summary>
	/// Gets the stack username.
	/// </summary>
	public string _stackUsername = string.Empty;
	
	/// <summary>
	/// Gets the stack password.
	/// </summary>
	public string _stackPassword = string.Empty;
	
	/// <summary>
	/// Toggles Dev Mode.
	/// </summary>
	public bool _devMode = true;
	
	/// <summary>
	/// Fetches local user on start?
	/// </summary>
	public bool fetchLocalUserOnStart = true;
	
	/// <summary>
	/// Fetches game achievements on start?
	/// </summary>
	public bool fetchGameAchievementsOnStart = true;
	
	/// <summary>
	/// The leaderboard ids to fetch. To be determined from leaderboard editor.
	/// </summary>
	public List<int> leaderboardIdsToFetch = new List<int>();
	
	/// <summary>
	/// The locker ids to fetch. To be determined from locker editor.
	/// </summary>
	public List<int> lockerIdsToFetch = new List<int>();

	/// <summary>
	/// The store ids to fetch. To be determined from store editor.
	/// </summary>
	public List<int> storeIdsToFetch = new List<int>();
	
	/// <summary>
	/// The wallet ids to fetch. To be determined from wallet editor.
	/// </summary>
	public List<int> walletIdsToFetch = new List<int>();
	
	/// <summary>
	/// Client version.
	/// </summary>
	public static Version clientVersion = new Version(1, 3, 4);
	
	public static string appPlatform = "solvobex"; // URL param str
	public static Platform platform = Platform.Unknown;
	public static float gameTime = Time.timeScale;
	public static bool isReady = false;
	public static bool failedToInitialize = false; // only failed because necessary profile data was missing.
	public static drClient client;
	private string masterServerIP = string.Empty;
	private int masterServerPort = 12345;
	private string natFacilitatorIP = string.Empty;
	private int natFacilitatorPort = 50000;
	private string connectionTesterIP = string.Empty;
	private int connectionTesterPort = 10735;
	
	[Obsolete("Use the drConsole class directly. Example: drConsole.Log.")]
	public static drConsole Console;
	[Obsolete("Use the drAchievements class directly. Example: drAchievements.Award.")]
	public static drAchievements Achievement = new drAchievements();
	[Obsolete("Use the drDataStore class directly. Example: drDataStore.Save.")]
	public static drDataStore DataStore = new drDataStore();
	[Obsolete("Use the drGUIs class directly. Example: drGUIs.DimScreen.")]
	public static drGUIs Gui = new drGUIs();
	[Obsolete("Use the drLeaderboards class directly. Example: drLeaderboard.GetLeaderboard.")]
	public static drLeaderboards Leaderboard = new drLeaderboards();
	[Obsolete("Use the drLockers class directly. Example: drLockers.GetLocker.")]
	public static drLockers Locker = new drLockers();
	[Obsolete("Use the drSocialPublishing class directly. Example: drSocialPublishing.Publish.")]
	public static drSocialPublishing SocialPublishing = new drSocialPublishing();
	[Obsolete("Use the drStorefront class directly. Example: drStorefront.GetStore.")]
	public static drStorefront Storefront = new drStorefront();
	[Obsolete("Use the drTokens class directly. Example: drTokens.Generate.")]
	public static drTokens Token = new drTokens();
	[Obsolete("Use the drUsers class directly. Example: drUsers.GetUser.")]
	public static drUsers User = new drUsers();
	[Obsolete("Use the drUtil class directly. Example: drUtil.GetMethod.")]
	public static drUtil Util = new drUtil();
	[Obsolete("Use the drWallets class directly. Example: drWallets.GetWallet.")]
	public static drWallets Wallet = new drWallets();
	
	/// <summary>
	/// Awake.
	/// </summary>
	private void Awake()
	{
		// Keeps the client alive across scene loads. Every class starts its coroutines on this
		// component, and they would stop if it were destroyed.
		DontDestroyOnLoad(this);
		
		// This must be set before anything calls drClient.client.StartCoroutine.
		client = this;
		
		// Create and add the default fadeTexture
		Texture2D defaultTexture = new Texture2D(1, 1);
		// This 1x1 black texture is stretched over the whole screen by drGUIs.OnGUI, and GUI.color
		// supplies its transparency.
		defaultTexture.SetPixel(0, 0, Color.black);
		defaultTexture.Apply();
		drGUIs.fadeTexture = defaultTexture;
		// The texture belongs to no scene, so it is kept across scene loads along with the client.
		DontDestroyOnLoad(drGUIs.fadeTexture);
		
		gameObject.AddComponent<drConsole>();
		
		// Start reads these statics, and Awake always runs before Start, so the values are in
		// place for CheckRequiredInformation.
		versionId = _versionId;
		secretKey = _secretKey;
		stackUsername = _stackUsername;
		stackPassword = _stackPassword;
		guiSkin = _guiSkin;
		useDRMasterServer = _useDRMasterServer;
		devMode = _devMode;
		verboseOutputInConsole = _verboseOutputInConsole;
		verboseOutputInDebugLog = _verboseOutputInDebugLog;
		
		GameObject listener = new GameObject("solvoBex Listener");
		listener.AddComponent<drListener>();
		DontDestroyOnLoad(listener);
	}
	
	/// <summary>
	/// Start.
	/// </summary>
	private IEnumerator Start()
	{
		// Must run first, because CheckRequiredInformation and the editor session branch below
		// both read platform.
		DeterminePlatform();
		
		drConsole.Log("Using platform: " + platform);
		drConsole.Log("Using app platform: " + appPlatform);
		
		CheckRequiredInformation();
		
		if(platform == Platform.Editor)
		{
			// Start a session.
			yield return drUtil.FetchSession(stackUsername, stackPassword);
		}
		
		if(useDRMasterServer)
		{
			// Waits for hostname resolution before the fetches below begin.
			yield return GetServerIPs();
		}
		
		// Rename the GameObject with the drClient script attached.
		gameObject.name = drUtil.Sha1.Encrypt(secretKey + Time.time + UnityEngine.Random.Range(0, 9999));

		if(fetchLocalUserOnStart)
		{
			// Not awaited. The profile fetch runs alongside the fetches started below.
			FetchLocalPlayerProfile();
		}

		if(fetchGameAchievementsOnStart)
		{
			StartCoroutine(drAchievements.FetchGameAchievements());
		}

		if(fetchLeaderboardsOnStart)
		{
			foreach(int leaderboardId in leaderboardIdsToFetch)
			{
				StartCoroutine(drLeaderboards.FetchEntries(leaderboardId, userFetchAttempts));
			}
		}
		
		if(fetchLockersOnStart)
		{
			foreach(int lockerId in lockerIdsToFetch)
			{
				StartCoroutine(drLockers.FetchLocker(lockerId));
			}
		}
		
		if(fetchStoresOnStart)
		{
			foreach(int storeId in storeIdsToFetch)
			{
				StartCoroutine(drStorefront.FetchStore(storeId));
			}
		}
		
		if(fetchWalletsOnStart)
		{
			foreach(int walletId in walletIdsToFetch)
			{
				StartCoroutine(drWallets.FetchWallet(walletId));
			}
		}
		
		while(!drRoutines.isReady) yield return null;
		
		isReady = true;
	}
	
	/// <summary>
	/// Called for rendering and handling GUI events.
	/// </summary>
	private void OnGUI()
	{
		drGUIs.OnGUI();
	}
	
	/// <summary>
	/// Called on client when connection to a NAT enabled master server fails.
	/// </summary>
	private void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		drConsole.Log("Error: drClient.OnFailedToConnectToMasterServer(): " + MasterServer.ipAddress + ":" + MasterServer.port + " (" + info + ")");
	}
	
	/// <summary>
	/// Fetches the local player profile and all its extras.
	/// </summary>
	/// <returns>
	/// The local player profile.
	/// </returns>
	private Coroutine FetchLocalPlayerProfile()
	{
		return StartCoroutine(FetchLocalPlayerProfileCoroutine(true, true, true));
	}
	
	/// <summary>
	/// Coroutine version of drClient.FetchLocalPlayerProfile.
	/// </summary>
	private IEnumerator FetchLocalPlayerProfileCoroutine()
	{
		yield return StartCoroutine(FetchLocalPlayerProfileCoroutine(true, true, true));
	}
	
	/// <summary>
	/// Coroutine version of drClient.FetchLocalPlayerProfile.
	/// </summary>
	private IEnumerator FetchLocalPlayerProfileCoroutine(bool getLocalUserImage, bool getFriends, bool getFriendsImage)
	{
		// DeterminePlatform changes appPlatform only on web players whose URL has a platform
		// value. Editor and standalone builds therefore keep the default and also take this
		// branch.
		if(appPlatform == "solvobex" || platform == Platform.WebSupported)
		{
			// Attempt to fetch local user.
			// Try it up to 10 times.
			for(int i = 1; i <= userFetchAttempts; i++)
			{
				drConsole.Log("Attempt " + i + " to fetch local user");
				yield return StartCoroutine(drUsers.FetchUser());
				if(drUsers.localUser != null)
				{
					break;
				}
				else
				{
					yield return new WaitForSeconds(1f);
				}
			}
			
			// If local user has been fetched, get the required profile items.
			// May not be fetched when not using DR.
			if(drUsers.localUser != null)
			{
				// Fetch user profile.
				if(getLocalUserImage)
				{
					yield return StartCoroutine(drUsers.FetchImage(drUsers.localUser.id));
				}
				
				// Get Friends. Only supported on SolvoBex.
				if(getFriends)
				{
					if(drUsers.localUser == null)
					{
						failedToInitialize = true;
					}
					else if(platform == Platform.WebSupported)
					{
						yield return StartCoroutine(drUsers.FetchAppFriends());
						drUser[] friends = drUsers.localUser.appFriends;
						if(getFriendsImage)
						{					
							foreach(drUser friend in friends)
							{
								yield return StartCoroutine(drUsers.FetchImage(friend.id));
							}						
						}
					}
					
					// I still want this even if they don't have any friends so we'll assume the
					// developer doesn't fetch friends again.
					drUsers.localUser.hasFetchedFriends = true;
				}
			}
		}		
	}
	
	/// <summary>
	/// Checks the required information and logs warnings and errors.
	/// </summary>
	private void CheckRequiredInformation()
	{
		if(secretKey.Length == 0) drConsole.Log("Error: drClient.CheckRequiredInformation(): Secret key has not been set.");
		if(versionId == 0) drConsole.Log("Error: drClient.CheckRequiredInformation(): Version ID has not been set.");
		// Relies on DeterminePlatform having already run in Start.
		if(platform == Platform.Editor)
		{
			if(stackUsername == string.Empty || stackPassword == string.Empty)
			{
				drConsole.Log("Warning: drClient.CheckRequiredInformation(): Test username or password not set. API calls will not work in IDE.");
			}
		}
	}
	
	/// <summary>
	/// Gets the server I ps.
	/// </summary>
	/// <returns>
	/// The server I ps.
	/// </returns>
	private Coroutine GetServerIPs()
	{
		return StartCoroutine(GetServerIPsCoroutine());
	}
	
	/// <summary>
	/// Gets the server I ps.
	/// </summary>
	private IEnumerator GetServerIPsCoroutine()
	{
		// Errors accumulate across all three lookups. Network and MasterServer settings are
		// applied only if all three succeed, so a partial failure leaves every setting unchanged.
		bool isError = false;
		WWW www = new WWW(apiUrl + "ip/resolve/hostname/" + "masterserver.example");
		yield return www;
		
		if(www.error != null)
		{
			drConsole.Log("Error: drClient.GetServerIPs(): " + www.error);
			isError = true;
		}
		else
		{
			// The response body is used verbatim as the address.
			masterServerIP = www.text;
		}
		
		www = new WWW(apiUrl + "ip/resolve/hostname/" + "facilitator.example");
		yield return www;
		
		if(www.error != null)
		{
			drConsole.Log("Error: drClient.GetServerIPs(): " + www.error);
			isError = true;
		}
		else
		{
			natFacilitatorIP = www.text;
		}		
		
		www = new WWW(apiUrl + "ip/resolve/hostname/" + "connectiontester.example");
		yield return www;
		
		if(www.error != null)
		{
			drConsole.Log("Error: drClient.GetServerIPs(): " + www.error);
			isError = true;
		}
		else
		{
			connectionTesterIP = www.text;
		}
		
		if(!isError)
		{		
			MasterServer.ipAddress = masterServerIP;
			MasterServer.port = masterServerPort;
			
			Network.natFacilitatorIP = natFacilitatorIP;
			Network.natFacilitatorPort = natFacilitatorPort;
			
			Network.connectionTesterIP = connectionTesterIP;
			Network.connectionTesterPort = connectionTesterPort;
		}		
	}
	
	private void DeterminePlatform()
	{
		// Determine runtime platform.
		Platform tempPlatform = Platform.Unknown;
		
		// Runtime platforms not listed here stay Unknown.
		switch(Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				tempPlatform = Platform.Editor;
				break;
		
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.OSXDashboardPlayer:
				tempPlatform = Platform.Standalone;
				break;
			
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				tempPlatform = Platform.WebUnknown;
				break;
		}
		
		if(tempPlatform == Platform.WebUnknown)
		{
			// Everything after "?platform=" is taken, including any later parameters.
			// "?platform=facebook" yields "facebook", but "?platform=facebook&x=1" yields
			// "facebook&x=1", which matches no supported value.
			string s = Application.srcValue;
			string q = "?platform=";
			int i = s.IndexOf(q);
			
			// Check if it has a query string.
			if(i != -1)
			{
				i += q.Length;
				string t = s.Substring(i);

				// Check if there is a platform.
				if(t.Length > 0)
				{
					appPlatform = t;
				}
				
				// Check if it's a supported platform and set it.
				if(appPlatform.Length > 0)
				{
					// Only these two values become WebSupported. Any other value stays WebUnknown,
					// with appPlatform set to that value.
					if(appPlatform == "facebook" || appPlatform == "myspace")
					{
						tempPlatform = Platform.WebSupported;						
					}
				}
			}
		}
		
		platform = tempPlatform;
	}
	
	/// <summary>
	/// Pauses the game. Sets Time.timeScale to 0.
	/// Should use to show menus and achievements.
	/// </summary>
	public static void PauseGame()
	{
		// A second pause before resuming keeps the timescale saved by the first.
		if (Time.timeScale != 0f)
			gameTime = Time.timeScale;
		Time.timeScale = 0f;
	}
	
	/// <summary>
	/// Resumes the game. Sets Time.timeScale to the last timescale it had
	/// when the game was paused with PauseGame()
	/// </summary>
	public static void ResumeGame()
	{
		Time.timeScale = gameTime;
	}
	
	/// <summary>
	/// This functions is an analog to Debug.Log
	/// whenever you need to output to your log file
	/// use this method instead so that you get the
	/// full advantage of having the ability to turn
	/// on and off the logging.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	[Obsolete("Use drConsole.Log instead.")]
	public static void Log(object message)
	{
		drConsole.Log(message);
	}
}
