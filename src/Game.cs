/*
 * Plays one round of the game. On enable it pools six moon and six sun objects, then either starts
 * play through GameManager or shows the tutorial. GameManager's start and game-over events begin
 * and end the round. While it runs, a coroutine releases a random pooled object every spawnSpeed
 * seconds, and each Mover falls at the static fallSpeed. Each contact changes the score and a miss
 * count, the miss count fades the background, and four misses end the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	public Text lblScore, goScore;

	public GameObject objMoon, objSun, objGame, objMainmenu, objGameOver,pnlTutorial;

	float spawnSpeed, fadeSpeed;

	public static float fallSpeed;

	int hitcount;

	public SpriteRenderer rndThis, rndBG;

	public Sprite sprMoon, sprSun;

	AudioSource audio;

	public AudioClip clipScore;

	System.Random ran;

	/// <summary>
	/// Static so that each Mover can put itself back here when it stops falling. Each list holds
	/// the objects that are waiting to be released.
	/// </summary>
	public static List<GameObject> listMoon, listSun;

	bool isGameRunning;

	int tutorialCount;

	int gameoverCount = 4;

	void OnEnable () {

		audio = GetComponent<AudioSource>();

		GameManager.OnGameStart += GameStart;
		GameManager.OnGameOver += GameOver;

		listMoon = new List<GameObject>();

		for(int i = 0; i < 6; i++)
		{
		GameObject gobj = Instantiate(objMoon) as GameObject;

		gobj.name = "moon"+i.ToString();

		if(!listMoon.Contains(gobj))
		listMoon.Add(gobj);
		}

		listSun = new List<GameObject>();
		
		for(int i = 0; i < 6; i++)
		{
			GameObject gobj = Instantiate(objSun) as GameObject;
			
			gobj.name = "sun"+i.ToString();
			
			if(!listSun.Contains(gobj))
				listSun.Add(gobj);
		}

		// Tutorial sets TutorialCount to 1 when its last page is closed, so later runs skip
		// straight to play.
		tutorialCount = PlayerPrefs.GetInt("TutorialCount",0);

		if(tutorialCount == 1)
		{
			GameManager.instance.StartGame();
		}
		else{

			ShowTutorial();
		}
	}

	void OnDisable()
	{
		GameManager.OnGameStart -= GameStart;
		GameManager.OnGameOver -= GameOver;

		foreach(Mover mv in GameObject.FindObjectsOfType<Mover>())
		{
			Destroy(mv.gameObject);
		}
	}

	void ShowTutorial(){
		pnlTutorial.SetActive (true);
	}

	void Reset(){
		GameManager.Score = 0;
		hitcount = 0;

		spawnSpeed = 1f;
		fallSpeed =  1.4f;
		fadeSpeed = 0.03f;

		lblScore.text = GameManager.Score.ToString ();

		Color color = rndBG.color;
		color.a = 1;
		rndBG.color = color;

		ran = new System.Random ((int)Time.timeSinceLevelLoad);

	}

	void GameStart()
	{
		Reset ();

		isGameRunning = true;

		// Started by name because StopCoroutine(string) in GameOver only stops coroutines that
		// were started with the string overload.
		StartCoroutine ("StartSpawn");

		InvokeRepeating ("UpdateSpeed",3f,2f);
	}

	void GameOver()
	{
		isGameRunning = false;

		StopCoroutine ("StartSpawn");

		CancelInvoke ("UpdateSpeed");

		goScore.text = GameManager.Score.ToString ();

		if (GameManager.Score > GameManager.HighScore) {
			GameManager.HighScore = GameManager.Score;
			GPGSManager.SubmitScore(GameManager.HighScore);
		}

		objGameOver.SetActive (true);

		// Disabling this component runs OnDisable, which unsubscribes from the events and destroys
		// the Mover objects it finds.
		this.enabled = false;
	}

	void UpdateSpeed()
	{
		// Each call cuts the spawn interval by 5% (floor 0.2 s), raises fall speed by 5% (cap 3)
		// and adds 0.002 to the fade rate (cap 0.1). From Reset, spawnSpeed goes 1, 0.95, 0.9025
		// and fallSpeed goes 1.4, 1.47.
		spawnSpeed = spawnSpeed - spawnSpeed * 0.05f;

		if (spawnSpeed < 0.2f) {
			spawnSpeed = 0.2f;
		}

		fallSpeed = fallSpeed  + 0.05f * fallSpeed;

		if (fallSpeed >= 3f) {
			fallSpeed = 3f;
		}

		fadeSpeed = fadeSpeed + 0.002f;

		if (fadeSpeed > 0.1f) {
			fadeSpeed = 0.1f;
		}
	}

	void MoveObjects(){

		if (!isGameRunning) {
			return;
		}

		// Next(0,2) returns 0 or 1, so moon and sun are equally likely. The last pooled object is
		// taken, and enabling its Mover starts its fall.
		if(ran.Next(0,2) == 0 ){

			GameObject gobj = listMoon[listMoon.Count - 1];
			
			listMoon.Remove(gobj);
			
			gobj.GetComponent<Mover>().enabled = true;

		}
		else{

			GameObject gobj = listSun[listSun.Count-1];
			
			listSun.Remove(gobj);
			
			gobj.GetComponent<Mover>().enabled = true;
		}
	}

	IEnumerator StartSpawn()
	{
		do {

			yield return new WaitForSeconds(spawnSpeed);

			MoveObjects();
		
		} while(isGameRunning);

	}

	void Update () {

		if (Input.GetMouseButton (0) && GameManager.CurrentGameState == GamePlayState.running) {
			rndThis.sprite = sprMoon;
		}
		else {
			rndThis.sprite = sprSun;
		}

			Color color = rndBG.color;
			// The target alpha is the share of misses still allowed: with hitcount 1 it is (4-1)/4
			// = 0.75. Lerp then closes fadeSpeed of the gap each frame.
			color.a = ((float)gameoverCount  - (float)hitcount) / (float)gameoverCount;
			rndBG.color = Color.Lerp (rndBG.color, color, fadeSpeed);

	}

	void OnTriggerEnter2D(Collider2D obj)
	{
		// Holding the button means moon form. A moon caught while holding scores +1 and forgives
		// one miss (never below 0); a moon caught while not holding scores -1 and adds a miss. A
		// sun caught while holding scores -1 and adds a miss; a sun caught while not holding
		// scores +1 and leaves the miss count unchanged.
		if (obj.tag == "Moon") {

			if (Input.GetMouseButton (0)) {
				GameManager.Score++;
				hitcount--;
				if(hitcount < 0)
				{
					hitcount = 0;
				}
			}
			else{
				GameManager.Score -- ;
				hitcount ++;
			}
		}

		if (obj.tag == "Sun") {

			if (Input.GetMouseButton (0)) {
				GameManager.Score -- ;
				hitcount ++;
			}
			else{
				GameManager.Score ++;
			}
		}

		lblScore.text = GameManager.Score.ToString ();

		if (hitcount == gameoverCount) {
			GameManager.instance.GameOver();
		}
	}
}
