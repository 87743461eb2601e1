// The engine's part: builds the game's two levels in code (the scenes are not here), runs the frames on
// the engine stand-in, reads typed commands from standard input and prints what the screen would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	public static UIManager ui;
	public static Game game;

	static readonly string[] buttons = { "OnGameStartClick", "OnMenuClick", "OnLeaderBoardClick", "OnRateClick", "OnShareClick", "OnNoAdClick", "OnGameOverMenuClick" };

	public static void Main() {
		// The prefs file sits beside the built program, so saved values carry over from one run to
		// the next.
		Start(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
		Console.WriteLine(Screen());
		string line;
		// The loop ends at the end of input, or once the game has called Application.Quit, as a
		// back command can make it do.
		while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
			Console.WriteLine(Command(line));
		}
	}

	// Loads level 0, whose GameManager loads level 1 at the end of the first frame; its scripts start on the next.
	public static void Start(string prefsFile) {
		// Reset comes first, so a second Start in the same process, as each test makes, begins
		// with an empty scene and no leftover routines.
		Engine.Reset();
		PlayerPrefs.path = prefsFile;
		// Levels are builder delegates keyed by index; Load runs one and then wakes what it added.
		Engine.levels[0] = BuildManagers;
		Engine.levels[1] = BuildScreens;
		Engine.Load(0);
		Engine.Frame();
		Engine.Frame();
	}

	public static string Command(string line) {
		// Splitting into at most two parts keeps the spaces inside a push payload; a command with
		// no argument gets an empty one.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "click":
			// Only the listed UIManager handlers can be invoked by name; any other name prints the
			// list and runs no frame.
			if (!buttons.Contains(arg)) {
				return "buttons: " + string.Join(", ", buttons);
			}
			typeof(UIManager).GetMethod(arg).Invoke(ui, null);
			break;
		case "tap":
			// A tap holds for one frame, then sets lifted, which the closing frame below reads and
			// clears.
			Input.touch = true;
			Engine.Frame();
			Input.touch = false;
			Input.lifted = true;
			break;
		case "hold":
			// Touch stays on through every later frame until a release.
			Input.touch = true;
			break;
		case "release":
			Input.touch = false;
			Input.lifted = true;
			break;
		case "back":
			// Back, like lifted, lasts only for the closing frame.
			Input.back = true;
			break;
		case "wait":
			// Seconds become frames at the target rate, and the loop stops at one left because the
			// closing frame below is the last: wait 1.5 at 60 frames per second runs 89 frames
			// here plus one, 90 in all, and stops early if the game quits.
			for (int i = (int)(float.Parse(arg, CultureInfo.InvariantCulture) * Application.targetFrameRate); i > 1 && !Application.hasQuit; i--) {
				Engine.Frame();
			}
			break;
		case "push":
			// Hands the text to whatever scripts subscribed to the push event.
			Parse.ParsePush.Deliver(arg);
			break;
		default:
			// An unknown command returns the help text and advances no frame.
			return "commands: click NAME, tap, hold, release, back, wait SECONDS, push TEXT";
		}
		// Every accepted command ends with one frame, so the returned screen shows its effect.
		Engine.Frame();
		return Screen();
	}

	// Each object active in the hierarchy, but the managers and the moons and suns that are not falling.
	public static string Screen() {
		var screen = new StringBuilder();
		foreach (GameObject g in Engine.objects) {
			Mover mover = g.GetComponent<Mover>();
			// Kept objects are those marked DontDestroyOnLoad; a disabled Mover marks a moon or
			// sun waiting out of play.
			if (!g.activeInHierarchy || g.kept || (mover && !mover.enabled)) {
				continue;
			}
			screen.Append(g.name);
			Text text = g.GetComponent<Text>();
			if (text) {
				screen.Append(": " + text.text);
			}
			// An Image's sprite wins over a SpriteRenderer's when an object has both.
			Sprite sprite = g.GetComponent<Image>()?.sprite ?? g.GetComponent<SpriteRenderer>()?.sprite;
			if (sprite) {
				screen.Append(" [" + sprite.name + "]");
			}
			// Only the background shows its alpha; an object with no SpriteRenderer compares null
			// against it and is skipped.
			if (g.GetComponent<SpriteRenderer>() == game.rndBG) {
				screen.Append(" alpha " + game.rndBG.color.a.ToString("0.00", CultureInfo.InvariantCulture));
			}
			if (mover) {
				screen.Append(" at height " + g.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture));
			}
			screen.AppendLine();
		}
		// The banner is printed last, on a line of its own, whenever the ad stub holds one.
		if (AdMobAndroid.banner) {
			screen.AppendLine("[ad banner]");
		}
		return screen.ToString();
	}

	static void BuildManagers() {
		// The managers are built in level 0 and are all active, so Load wakes them at once.
		Make("GameManager").AddComponent<GameManager>();
		Make("GameStatistics").AddComponent<GameStatistics>();
		Make("GPGSManager").AddComponent<GPGSManager>();
		Make("ParseManager").AddComponent<ParseManager>();
		Make("StoreManager").AddComponent<StoreManager>();
	}

	static void BuildScreens() {
		GameObject menu = Make("main menu");
		ui = menu.AddComponent<UIManager>();
		menu.AddComponent<AudioSource>();
		ui.clipClick = new AudioClip { name = "click" };
		ui.pnlMainMenu = menu;
		ui.btnMenu = Make("menu button", menu).AddComponent<Image>();
		ui.menuSprite = new[] { new Sprite { name = "menu closed" }, new Sprite { name = "menu open" } };
		ui.btnMenu.sprite = ui.menuSprite[0];
		// Panels made inactive here stay hidden and get no Awake until a script activates them,
		// because Load wakes only the active objects it built.
		ui.pnlMenu = Make("side menu", menu, false);
		ui.pnlScore = Make("last score", menu, false);
		ui.txtScore = Make("score", ui.pnlScore).AddComponent<Text>();
		ui.txtBestScore = Make("best score", menu).AddComponent<Text>();
		// LevelIndex counts from 1, matching the level names the screen shows.
		for (int i = 1; i <= 2; i++) {
			GameObject button = Make("level " + i, menu);
			button.AddComponent<Image>();
			button.AddComponent<Level>().LevelIndex = i;
		}

		// The player starts inactive with Game disabled; Frame starts and updates only enabled
		// scripts on active objects, so Game does nothing until a script turns both on.
		GameObject player = Make("player", null, false);
		game = player.AddComponent<Game>();
		game.enabled = false;
		// UIManager and Game share the same player object.
		ui.objGame = game.objGame = player;
		game.rndThis = player.AddComponent<SpriteRenderer>();
		player.AddComponent<AudioSource>();
		player.AddComponent<Collider2D>();
		// The player rests at height -2.5; moons and suns start at 5, and a catch is their boxes
		// overlapping the player's.
		player.transform.position = new Vector3(0, -2.5f, 0);
		game.sprMoon = new Sprite { name = "moon" };
		game.sprSun = new Sprite { name = "sun" };
		game.clipScore = new AudioClip { name = "score" };
		// The background and in-game score are children of the player, so they show and hide with
		// it.
		game.rndBG = Make("background", player).AddComponent<SpriteRenderer>();
		game.rndBG.sprite = new Sprite { name = "night sky" };
		game.lblScore = Make("in-game score", player).AddComponent<Text>();
		game.objMainmenu = menu;

		GameObject gameOver = Make("game over", null, false);
		game.objGameOver = ui.pnlGameOver = gameOver;
		game.goScore = Make("round score", gameOver).AddComponent<Text>();

		game.pnlTutorial = Make("tutorial", null, false);
		// The pages are children of the tutorial panel and active themselves, so they appear only
		// while the panel is active.
		game.pnlTutorial.AddComponent<Tutorial>().objTutorials = Enumerable.Range(1, 3).Select(i => Make("tutorial page " + i, game.pnlTutorial)).ToArray();

		// Moon and sun come from Prefab, not Make, so only their instantiated copies enter the
		// scene.
		game.objMoon = Prefab("moon", "Moon");
		game.objSun = Prefab("sun", "Sun");
	}

	// A prefab lies outside the scene, at the top of the screen, and gets no calls.
	static GameObject Prefab(string name, string tag) {
		// The prefab is not added to Engine.objects, so Frame, Screen and Load never see it;
		// Instantiate copies its tag onto each copy.
		var prefab = new GameObject(name) { tag = tag };
		prefab.AddComponent<Mover>();
		prefab.AddComponent<Rigidbody2D>();
		prefab.AddComponent<Collider2D>();
		prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		// Instantiate clones the Transform too, so each copy starts at height 5.
		prefab.transform.position = new Vector3(0, 5, 0);
		return prefab;
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true) {
		// Make leaves live false, so SetActive here sends no messages; Load later marks these
		// objects live and wakes the active ones.
		var g = new GameObject(name) { parent = parent };
		g.SetActive(active);
		// Adding to Engine.objects lets Load pick the object up among those built after its
		// starting count.
		Engine.objects.Add(g);
		return g;
	}
}
