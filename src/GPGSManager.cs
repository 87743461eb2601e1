/*
 * Persists across scene loads, signs in to Play Games Services at start, and exposes static calls
 * that submit a score to one leaderboard and show it.
 */
using UnityEngine;

public class GPGSManager : MonoBehaviour {

	static string leaderboardID = "YOUR_LEADERBOARD_ID";

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	void Start(){
		Prime31.PlayGameServices.authenticate ();
	}

	public static void SubmitScore(int score){
		Prime31.PlayGameServices.submitScore (leaderboardID, score, string.Empty);
	}

	public static void ShowLeaderboard(){
		Prime31.PlayGameServices.showLeaderboard (leaderboardID);
	}
}
