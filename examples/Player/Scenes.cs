// The host's part of the start: the game's two scenes, written as code that builds their objects with
// the inspector values a game developer sets (Unity's scene files are not written).
using UnityEngine;

public static class Scenes
{
	/// <summary>The game's version id and secret key on the platform, as in the stand-in server's seed.</summary>
	public const int versionId = 101;
	public const string secretKey = "s3cr3t-key-101";

	/// <summary>Scene 0 holds drClient and the title's Loader; "main" holds the game.</summary>
	public static void Register(bool withSdkExample)
	{
		PlayerLoop.RegisterScene("title", () =>
		{
			new GameObject("drClient").AddComponent<drClient>(client =>
			{
				client._versionId = versionId;
				client._secretKey = secretKey;
				client._stackUsername = "captain";
				client._stackPassword = "pass1";
				client._verboseOutputInConsole = false;
				client._verboseOutputInDebugLog = true;
				client.fetchLocalUserOnStart = true;
				client.fetchGameAchievementsOnStart = true;
				client.fetchLeaderboardsOnStart = true;
				client.leaderboardIdsToFetch.Add(PlatformDependent.leaderboardId);
			});
			new GameObject("Loader").AddComponent<Loader>(loader =>
			{
				loader.tranparant = new GUIStyle("tranparant");
				loader.BigOrange = new GUIStyle("BigOrange");
			});
		});
		PlayerLoop.RegisterScene("main", () =>
		{
			new GameObject("GUI").AddComponent<GuiCS>(gui =>
			{
				gui.spaceSkin = new GUISkin { name = "spaceSkin" };
				gui.spaceSkinHD = new GUISkin { name = "spaceSkinHD" };
				gui.planetSizeRatio = 0.12f;
				gui.shipSizeRatio = 0.06f;
				gui.planetPos = new Vector2[] { new Vector2(0.2f, 0.5f), new Vector2(0.31f, 0.25f), new Vector2(0.65f, 0.3f) };
				gui.shipPositions = new Vector2[] { new Vector2(0.2f, 0.55f), new Vector2(0.31f, 0.3f), new Vector2(0.65f, 0.34f), new Vector2(0.5f, 0.25f) };
				gui.planetLabelPos = new Vector2[] { new Vector2(0.2f, 0.6f), new Vector2(0.31f, 0.35f), new Vector2(0.65f, 0.4f), new Vector2(0.5f, 0.3f) };
				gui.MusicTravel = new AudioClip { name = "MusicTravel" };
				gui.MusicBattle = new AudioClip { name = "MusicBattle" };
				gui.MusicMenu = new AudioClip { name = "MusicMenu" };
				for (int i = 0; i < gui.buttonClicks.Length; i++)
					gui.buttonClicks[i] = new AudioClip { name = "ButtonClick" + i };
				// The art GuiCS does not load itself: blank placeholders, each named after its field.
				gui.fuelBar = Blank("fuelBar");
				gui.fuelBarRed = Blank("fuelBarRed");
				gui.fuelBarBlue = Blank("fuelBarBlue");
				gui.fuelBarBlack = Blank("fuelBarBlack");
				gui.shieldOK = Blank("shieldOK");
				gui.shieldRed = Blank("shieldRed");
				gui.headBoard = Blank("headBoard");
				gui.buySellHeadboard = Blank("buySellHeadboard");
				gui.emptySpace = Blank("emptySpace");
				for (int i = 0; i < gui.storeIcons.Length; i++)
					gui.storeIcons[i] = Blank("storeIcons[" + i + "]");
			});
			new GameObject("MusicObj").AddComponent<AudioSource>();
			new GameObject("GUISFXObj").AddComponent<AudioSource>();
			if (withSdkExample)
				new GameObject("SdkExample").AddComponent<SdkExample>();
		});
	}

	/// <summary>Missing art: a blank texture with a name the screen shows.</summary>
	private static Texture Blank(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}
}
