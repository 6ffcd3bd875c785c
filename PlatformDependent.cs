using UnityEngine;
using System.Runtime.InteropServices;

public class PlatformDependent : MonoBehaviour {

	// leaderboardId of coin leaderboard
	public const int leaderboardId = 274;
	public static bool showLeaderboards = false;

	// bool for challenge check
	private static bool challenge = false;
	// score to be submitted
    private static int challengeScore = 0;
	// Ad Mob Request Timer
    private static float adMobTime = 0.0f;

	public static bool isInAppAvailable(){
			return false;
	}

#region Leaderboard calls

 	// Submit the score to the leaderboard
	public static void SubmitScore (long score) {
	
	}

 	// Submit the score to the leaderboard GCS
	public static void SubmitChips (long chip) {
	
	}

 	// Submit the score to the leaderboard All Time Chips
	public static void SubmitAllTimeChips (long chip) {
	
	}
	
 	// Submit the score to the leaderboard GamesPlayed
	public static void SubmitGamesPlayed (long games) {
	
	}
	
 	// Submit the score to the leaderboard Time
	public static void SubmitTime (long time) {
	
	}

	//Submit the score to the leaderboard current session time (not accumulated)
	public static void SubmitSessionTime(long time) {

	}

 	// Submit the achievement to the leaderboard
	public static void UnlockAchievement (long achivementId) {
	
	}
	
	public static void ShowLeaderBoards(){
		showLeaderboards = true;
	}
	
	public static void HideLeaderBoards(){
		showLeaderboards = false;
	}
	
	public static bool isLeaderboardsAvailable(){
		bool isLeaderboardAvailable = false;
		// Only web players and the macOS editor report leaderboards as available, and every other
		// platform gets false.
		if (Application.platform == RuntimePlatform.OSXWebPlayer || 
            Application.platform == RuntimePlatform.WindowsWebPlayer || 
            Application.platform == RuntimePlatform.OSXEditor)
		{
			isLeaderboardAvailable = true;
		}
		return isLeaderboardAvailable;
	}
	
#endregion
		
#region Store calls

	public static void InitStore() {
	}

	public static void ListStore() {
	}


	public static void BuyCredits () {
		//In EditorMode you can buy credits, to get to the app
		if (Application.isEditor) {
			GameStateCS.Credits.Add(100);
		}
	}

	public static void Buy1000Credits() {
		//In EditorMode you can buy credits, to get to the app
		if (Application.isEditor) {
			GameStateCS.Credits.Add(1000);
		}
	}

	public static void BuyHD () {
	}
	
	public static void BuyFull () {
	}

	public static void BuyProduct (string ProductID) {
	}

#endregion
#region AD calls

 	// show the ad, android and iOs
	public static void ShowAd () {
	}

 	// hide the ad, android and iOs
	public static void HideAd () {
	}

	public static void ShowAdmob () {
		// A request is ignored while adMobTime + 1 is later than now, which covers the first
		// second of play and any time after a show until HideAdmob.
		if (adMobTime + 1 > Time.time) {
			return;
		}
		// Pushing the timestamp far ahead blocks further shows until HideAdmob resets it.
		adMobTime = Time.time + 99999f;
	}

	/// <summary>
	/// Same one-second gate as the overload without parameters, and the position and size values
	/// are not used.
	/// </summary>
	public static void ShowAdmob (int x,int y,int h,int w) {
		if (adMobTime + 1 > Time.time) {
			return;
		}
		adMobTime = Time.time + 99999f;
	}

	public static void HideAdmob () {
		// Resetting to now lets the next show go through after one second.
		adMobTime = Time.time;
	}



#endregion

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

#region Sharing screenshot code

	public static void ShareScore(int score, string rank){
	}
	
	public static void CheckChallange(int score){
		// This returns at once while challenge is false, and nothing shown here ever sets it.
		if (!challenge) {return;}
	}

	public static void Challange(int score){
	}
#endregion
#region In App Purchase listener

	public static void InitListener(){
	}

#endregion
	
#region iAP
	
	public static void OpenWebsite() {
        Application.OpenURL("http://game.example/");
	}

	public static bool WaitForWebsite() {
		return false;
	}
#endregion

#region More Games
	public static void OpenWebsiteMoreGames() {
        Application.OpenURL("http://game.example/moregames");
	}
#endregion

#region In-game Review
	public static void AskForReviewForced(){
	}
	
	public static void AskForReview(){
	}
	
	public static void AskForReviewAtLaunch(){
	}
#endregion
	
	public static string GetPlayerName() {
		return string.Empty;
	}

	public static void Vibrate() {
	}
	
	public static int GetDeviceType() {
		return 0;
    } 

    public static void fixFlippedOrientation() {
	}
    
    /// <summary>
    /// The mouse stands in for the accelerometer: y becomes -x/width, from 0 to -1, and x becomes
    /// y/height, from 0 to 1. For example, a pointer at (480, 160) on a 960 by 640 screen gives
    /// (0.25, -0.5, 0).
    /// </summary>
    public static Vector3 GetAcceleration() {
		Vector3 newpos = Vector3.zero;

		newpos.y = -1 * Input.mousePosition.x / Screen.width;
		newpos.x = Input.mousePosition.y / Screen.height;

		return newpos;
    }
}
