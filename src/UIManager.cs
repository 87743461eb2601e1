/*
 * Switches between the main menu, game and game-over screens, shows the best and last score from
 * GameManager's static fields, and toggles a drop-down menu along with its button sprite. Button
 * handlers forward clicks to leaderboard, share, rating and purchase actions. Clicks play a sound
 * through the AudioSource fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	//Menus
	public Image btnMenu;
	/// <summary>
	/// Index 0 is shown while the menu panel is closed and index 1 while it is open, so the array
	/// needs at least two entries.
	/// </summary>
	public Sprite[] menuSprite;
	public GameObject pnlMenu;
	public GameObject pnlScore;
	public GameObject objGame;
	public GameObject pnlMainMenu;
	public GameObject pnlGameOver;

	//Texts
	public Text txtBestScore;
	public Text txtScore;

	//SFX
	public AudioClip clipClick;
	AudioSource audio;
	
	// Use this for initialization
	public void Start () {
		audio = GetComponent<AudioSource>();
	}

	public void OnEnable()
	{
		txtBestScore.text = GameManager.HighScore.ToString();
		// The score panel appears only after a game has been played; before that, only the best
		// score is shown.
		if(GameManager.isPlayed)
		{
			pnlScore.SetActive(true);
			txtScore.text = GameManager.Score.ToString();
		}
		else
		{
			pnlScore.SetActive(false);
		}
	}

	void PlayClick()
	{
		audio.PlayOneShot(clipClick);
	}

	//Button events

	public void OnGameStartClick()
	{
		// Plays at the world origin through a temporary source rather than through the cached
		// AudioSource.
		AudioSource.PlayClipAtPoint(clipClick, Vector3.zero);
		pnlGameOver.SetActive(false);
		pnlMainMenu.SetActive(false);
		objGame.SetActive(true);
		// Turns on the first Game component found under objGame, including objGame itself, so play
		// begins.
		objGame.GetComponentInChildren<Game>().enabled = true;
	}	

	public void OnLeaderBoardClick()
	{
		PlayClick();
		GPGSManager.ShowLeaderboard();
	}

	public void OnMenuClick()
	{
		PlayClick();
		// The panel's own active state picks the direction, which keeps the panel and the sprite
		// in step.
		if(pnlMenu.activeSelf)
		{
			DisableMenu ();
		}
		else
		{
			EnableMenu();
		}
	}

	public void DisableMenu()
	{
		pnlMenu.SetActive(false);
		btnMenu.sprite = menuSprite[0];
	}

	public void EnableMenu()
	{
		pnlMenu.SetActive(true);
		btnMenu.sprite = menuSprite[1];
	}

	public void OnRateClick()
	{
		PlayClick();
		Application.OpenURL("market://details?id=com.brain.rush");
	}

	public void OnShareClick()
	{
		PlayClick();
		GameManager.instance.Share();
	}

	public void OnNoAdClick()
	{
		PlayClick();
		// Buys the first SKU in the store's list.
		StoreManager._instance.Purchase(StoreManager._instance.skus[0]);
	}

    public void Update()
    {
        // Escape also receives the Android back button, so this quits from any screen.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

	public void OnGameOverMenuClick()
	{
		objGame.SetActive(false);
		pnlGameOver.SetActive(false);
		pnlMainMenu.SetActive(true);
		PlayClick();
		// Repeats the OnEnable refresh, because OnEnable does not run again while this object
		// stays active.
		if(GameManager.isPlayed)
		{
			pnlScore.SetActive(true);
			txtScore.text = GameManager.Score.ToString();
		}
		else
		{
			pnlScore.SetActive(false);
		}
	}
}
