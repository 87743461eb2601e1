/*
 * Keeps a persisted profile of lives, high score, sound, tutorial and ad flags, and each setter
 * mirrors its value into PlayerPrefs. On first launch Awake writes default values and marks the
 * profile as created; later launches read the values back. Its high-score key is separate from the
 * one GameManager stores.
 */
using UnityEngine;

public class GameStatistics : MonoBehaviour {

	public static GameStatistics instance;

	int playerLife;
	int hiscore;
	bool soundFlag;
	bool tutorialFlag;
	bool adSupport;

	public static int PlayerLife{
		get { return instance.playerLife; }
		set { 
			instance.playerLife = value;
			PlayerPrefs.SetInt("PlayerLife",value);
		}
	}

	public static int HiScore{
		get{return instance.hiscore;}
		set{ 
			instance.hiscore = value;
			PlayerPrefs.SetInt("HighScore",instance.hiscore);
		}
	}

	public static bool SoundFlag {
		get { return instance.soundFlag; }
		set { 
			instance.soundFlag = value;
			PlayerPrefs.SetInt("Sound", System.Convert.ToInt32(instance.soundFlag));
		}
	}

	public static bool TutorialFlag {
		get { return instance.tutorialFlag; }
		set { 
			instance.tutorialFlag = value; 
			PlayerPrefs.SetInt("Tutorial", System.Convert.ToInt32(instance.tutorialFlag));
		}
	}

	public static bool AdSupported {
		get { return instance.adSupport; }
		set { 
			instance.adSupport = value; 
			PlayerPrefs.SetInt("AdSupport", System.Convert.ToInt32(value));
		}
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);

		instance = this;

		// CreateProfile sets the Profile flag to 1, so the defaults are written only once.
		if (PlayerPrefs.GetInt ("Profile", 0) == 0) {
			CreateProfile ();
		} else {
			LoadProfile ();
		}

	}

	public void CreateProfile() {
	
		// The defaults are ads, sound and tutorial on, a high score of 0 and three lives.
		AdSupported = SoundFlag = TutorialFlag = true;

		HiScore = 0;
		PlayerLife = 3;
	
		PlayerPrefs.SetInt ("Profile", 1);

		Debug.Log("Statistics created");

	}

    public void LoadProfile() {

		// Convert.ToBoolean maps any non-zero stored int to true, and the setters then write the
		// same values back.
		TutorialFlag = System.Convert.ToBoolean(PlayerPrefs.GetInt("Tutorial"));
		SoundFlag = System.Convert.ToBoolean(PlayerPrefs.GetInt("Sound"));

		PlayerLife = PlayerPrefs.GetInt("PlayerLife");
		HiScore = PlayerPrefs.GetInt("HighScore");
		AdSupported = System.Convert.ToBoolean(PlayerPrefs.GetInt("AdSupport"));

		Debug.Log("Statistics loaded");

	}
	
}
