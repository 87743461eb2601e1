/*
 * Holds shared game state in one persisted instance behind static properties: score, high score,
 * play state and the ad switch. The high score and the ad switch are written through to
 * PlayerPrefs. On start it restores those values, loads scene 1 and sets up ads. StartGame and
 * GameOver update the state and raise the static events that Game listens to. Every third game
 * over can show an interstitial, and Share hands the high score to Android's share intent.
 */
using UnityEngine;
using System;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	int playcount;

	int highscore;

	int score;

	public static bool isPlayed;

	public static event Action OnGameStart, OnGamePause, OnGameOver;

	GamePlayState gameState;

	int showAd;

    public bool reset;

	/// <summary>
	/// These static properties dereference instance, so they work only after Awake has run.
	/// </summary>
	public static int HighScore {
		get {
			return instance.highscore;
		}
		set {
			instance.highscore = value;
			PlayerPrefs.SetInt("HIGHSCORE",value);
		}
	}

	public static int Score {
		get {
			return instance.score;
		}
		set {
			instance.score = value;
		}
	}

	public static GamePlayState CurrentGameState{
		get{ return instance.gameState;}
		set { 
			instance.gameState = value;
		}
	}

	public static int ShowAd{
		get{ return instance.showAd;}
		set{
			instance.showAd = value;
			PlayerPrefs.SetInt("ShowAd",value);
		}
	}

	void Awake() {
		DontDestroyOnLoad (this.gameObject);

		instance = this;

		isPlayed = false;

		Application.targetFrameRate = 60;
	}

	void Start(){
		playcount = 0;
		// Assigning through the setters writes the values straight back. ShowAd defaults to 1,
		// which means ads are on.
		HighScore = PlayerPrefs.GetInt("HIGHSCORE",0);
		ShowAd = PlayerPrefs.GetInt("ShowAd",1);
		LoadLevel ();
		LoadAd ();
	}

	public void LoadLevel(){
		CurrentGameState = GamePlayState.idle;
		Application.LoadLevel (1);
	}

	public void StartGame(){
		isPlayed = true;

		CurrentGameState = GamePlayState.running;

		if (ShowAd == 1) {
			AdMobAndroid.requestInterstital ("YOUR_ADMOB_INTERSTITIAL_ID");
		}

		// Raising an event that has no subscribers would throw, so it is checked for null first.
		if(OnGameStart != null)
		OnGameStart ();
	}

	public void GameOver(){
		CurrentGameState = GamePlayState.gameOver;

		playcount++;

		// The counter resets on the third game even when no interstitial is ready, so the next
		// chance comes three games later.
		if (playcount == 3 && ShowAd == 1) {

			if (AdMobAndroid.isInterstitalReady ()) {
				AdMobAndroid.displayInterstital ();
			}

			playcount = 0;
		}

		if (OnGameOver != null)
			OnGameOver ();
	}

	public void LoadAd(){

		if (ShowAd == 1) {
			AdMobAndroid.createBanner ("YOUR_ADMOB_BANNER_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.bottomCenter);
			AdMobAndroid.requestInterstital ("YOUR_ADMOB_INTERSTITIAL_ID");
		}

	}

	public void Share()
	{
		string shareString;
		
		// Only a high score above 1 gets the plural "points".
		if(HighScore>1){
		shareString = "I scored "+HighScore+" points in Night Rush! Can you beat me? https://play.google.com/store/apps/details?id=com.example.rush&hl=en";
		}
		else{
			shareString = "I scored "+HighScore+" point in Night Rush! Can you beat me? https://play.google.com/store/apps/details?id=com.example.rush&hl=en";
		}
		
		string appName = "Night Rush";

		
		// Builds a plain-text ACTION_SEND intent with a subject and a body, then starts it from
		// Unity's current activity so Android can offer apps that accept shared text.
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), appName);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareString);

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);

	}
}
