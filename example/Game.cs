// Does the engine's part for the three scripts: builds the menu and level scenes in code, runs
// them as the engine would, takes the player's taps from standard input, one a line, and prints
// what the screen shows after each. A line is the name of an object to tap, "wait N" (seconds of
// game time), "finish" (the bike crosses the finish line) or "nos" (the bike takes the NOS pickup).
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds each scene's object tree in code, puts its objects into the fields of that scene's script
/// component, and then drives the scene line by line. Main loads the menu and prints it, then for
/// each input line Do acts on it and Show prints the screen again. Do turns a line into a run of
/// game time, a saved "comp" flag, a trigger or a click message. A scene change the scripts ask for
/// through Application.levelRequested is picked up at the end of Do and handled by Load. The static
/// scene, menu and level fields are shared with the tests, which call Load and Do directly.
/// </summary>
public static class Game {
	/// <summary>
	/// Holds "mainMenu" or "level"; Load records any other name as "level".
	/// </summary>
	public static string scene;
	/// <summary>
	/// Not cleared when a level is built, so it keeps pointing at the last menu built while a level
	/// runs.
	/// </summary>
	public static MenuPage menu;
	public static NewBehaviourScript1 level;

	public static void Main() {
		Load("mainMenu");
		Show();
		string line;
		// The loop ends when input runs out, and Show runs after every line, even one that only
		// printed an error.
		while ((line = Console.ReadLine()) != null) {
			Do(line.Trim());
			Show();
		}
	}

	public static void Do(string line) {
		if (line.StartsWith("wait ")) {
			// Substring(5) drops "wait ", and the invariant culture reads "0.5" the same under any
			// locale; text that is not a number throws and ends Main.
			Engine.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
		} else if (line == "finish") {
			// What the track's finish line does.
			PlayerPrefs.SetInt("comp", 1);
			// Runs the engine after the flag is set, so the scripts can act on it before the next
			// Show.
			Engine.Run(Engine.frame);
		} else {
			// "nos" is looked up as "NOS", and every other line is used as the name itself, so "0"
			// finds the first level tile.
			GameObject go = GameObject.Find(line == "nos" ? "NOS" : line);
			if (go == null) {
				Console.WriteLine("no active object named " + line);
			} else if (line == "nos") {
				// Only a level scene has an object named NOS, so level is set whenever this branch
				// runs.
				go.SendMessage("OnTriggerEnter", level.bike.GetComponent<Collider>());
			} else {
				go.SendMessage("OnClick");
			}
		}
		// Checked after the action, so a scene change asked for by a tap is built before Show
		// prints.
		if (Application.levelRequested != null) {
			Load(Application.levelRequested);
		}
	}

	// Drops the current scene and builds the one asked for; the loading page goes straight to the level.
	public static void Load(string name) {
		// Clearing first means Find and Show see only the new scene's objects.
		Engine.Clear();
		// Cleared before building, so the request that led here is not acted on again by the next
		// Do.
		Application.levelRequested = null;
		if (name == "mainMenu") {
			Menu();
		} else {
			Level();
		}
		scene = name == "mainMenu" ? name : "level";
		// Runs the new scene for zero seconds, so its scripts have set up the screen before Load
		// returns; the tests assert right after Load.
		Engine.Run(0);
	}

	/// <summary>
	/// Object names matter because Do and the tests find objects by name or path.
	/// </summary>
	static void Menu() {
		GameObject ui = Add(null, "UI Root");
		MenuPage m = menu = ui.AddComponent<MenuPage>();
		m.mainScr = Add(ui, "mainScr");
		m.startGameBtn = Add(m.mainScr, "startgame");
		m.helpBtn = Add(m.mainScr, "help");
		m.settingBtn = Add(m.mainScr, "setting");
		m.moreGameBtn = Add(m.mainScr, "moregame");
		m.rateGameBtn = Add(m.mainScr, "rate");
		// In this method only the rate button is wired through UIEventListener, whose OnClick
		// message calls this delegate.
		UIEventListener.Get(m.rateGameBtn).onClick += go => m.rategame();
		m.exitBtn = Add(m.mainScr, "exit");
		// Both fields share one empty array.
		m.levels = m.levelsLock = new GameObject[0];
		m.helpPnl = Add(ui, "helpPnl", false);
		m.moreGamehelpBtn = Add(m.helpPnl, "moreGameBtn");
		m.backBtnHelpBtn = Add(m.helpPnl, "backBtn");
		m.settingPnl = Add(ui, "settingPnl", false);
		m.musicBtn = Toggle(m.settingPnl, "musicBtn");
		m.soundBtn = Toggle(m.settingPnl, "soundBtn");
		m.moreGameSettingBtn = Add(m.settingPnl, "moreGameBtn");
		m.backBtnSettingBtn = Add(m.settingPnl, "backBtn");
		m.levelPnl = Add(ui, "levelPnl", false);
		m.container = Add(m.levelPnl, "container");
		// Stays inactive; the tests expect copies of it, named by index, with these lvlTxt, lock
		// and star children.
		m.levelObj = Add(m.container, "levelObj", false);
		Add<UILabel>(m.levelObj, "lvlTxt");
		Add(m.levelObj, "lock");
		for (int i = 1; i <= 3; i++) {
			Add(Add(m.levelObj, "star" + i), "inner");
		}
		m.nextBtn = Add(m.levelPnl, "nextBtn");
		m.preBtn = Add(m.levelPnl, "preBtn");
		m.backBtn = Add(m.levelPnl, "backBtn");
		m.moreGame = Add(m.levelPnl, "moreGameBtn");
		m.selectBike = Add(ui, "selectBike", false);
		m.bike1btn = Add(m.selectBike, "bike1");
		m.bike2btn = Add(m.selectBike, "bike2");
		m.biker1btn = Add(m.selectBike, "biker1");
		m.biker2btn = Add(m.selectBike, "biker2");
		m.biker1 = Add(m.selectBike, "rider1");
		m.biker2 = Add(m.selectBike, "rider2");
		m.biker1Handel = Add(m.selectBike, "biker1Handel");
		m.biker2Handel = Add(m.selectBike, "biker2Handel");
		m.play2 = Add(m.selectBike, "play2");
		m.exitpopup = Add(ui, "exitpopup", false);
		m.bgSnd = Add<AudioSource>(ui, "bgSnd").gameObject;
	}

	/// <summary>
	/// Builds 15 inactive levels, each with a skybox named sky N and a checkpoint at (10i, 1,
	/// 100i); for level 3 the index is 2, giving (20, 1, 200).
	/// </summary>
	static void Level() {
		GameObject ui = Add(null, "UI Root");
		NewBehaviourScript1 s = level = ui.AddComponent<NewBehaviourScript1>();
		s.levels = new GameObject[15];
		s.skyBox = new Material[15];
		s.checkPoint = new GameObject[15];
		for (int i = 0; i < 15; i++) {
			s.levels[i] = Add(null, "level" + (i + 1), false);
			s.skyBox[i] = new Material { name = "sky" + (i + 1) };
			s.checkPoint[i] = Add(s.levels[i], "checkPoint");
			s.checkPoint[i].transform.localPosition = new Vector3(10 * i, 1, 100 * i);
		}
		s.level9obj = new[] { Add(null, "level9obj1"), Add(null, "level9obj2") };
		// The respawn prefab stays out of view under an inactive holder; its copies show.
		s.bike2 = Add(Add(null, "prefabs", false), "bike2");
		s.bike = Add(null, "bike");
		// Both bikes get the same tag and collider, so a copy of bike2 matches the original bike.
		foreach (GameObject bike in new[] { s.bike, s.bike2 }) {
			bike.tag = "Motor";
			bike.AddComponent<Collider>();
		}
		Add(null, "NOS").AddComponent<NosAdd>();
		s.mainScrPnl = s.mainScreenPanel = Add(ui, "mainScrPnl");
		s.timer = Add<UILabel>(s.mainScrPnl, "timer");
		s.level = Add<UILabel>(s.mainScrPnl, "level");
		s.pauseBtn = Add(s.mainScrPnl, "PauseBtn");
		s.soundonBtn = Add(s.mainScrPnl, "SoundOn");
		s.soundoffBtn = Add(s.mainScrPnl, "SoundOff");
		s.reset = Add(s.mainScrPnl, "reset");
		s.MoreGames = Add(s.mainScrPnl, "MoreGBtn");
		s.pauseGamepnl = Add(ui, "pauseGamepnl", false);
		s.PlayBtn = Add(s.pauseGamepnl, "PlayBtn");
		s.mainmenu2 = Add(s.pauseGamepnl, "mainmenuBtn");
		s.retry2 = Add(s.pauseGamepnl, "reloadBtn");
		s.moreGames2 = Add(s.pauseGamepnl, "MoreGBtn");
		s.GameOverPanel = Add(ui, "GameOverPanel", false);
		s.finishPanel = Add(s.GameOverPanel, "finishPanel", false);
		s.score = Add<UILabel>(s.finishPanel, "score");
		s.hscore = Add<UILabel>(s.finishPanel, "hscore");
		s.NextBtn = Add(s.finishPanel, "nextBtn");
		s.ReloadBtn = Add(s.finishPanel, "reloadBtn");
		s.MainMenuBtn = Add(s.finishPanel, "mainmenuBtn");
		s.moreGamesBtn2 = Add(s.finishPanel, "MoreGBtn");
		s.crashPanel = Add(ui, "crashPanel", false);
		s.alllevelcomp = Add(ui, "alllevelcomp", false);
		s.musicBg = Add<AudioSource>(ui, "musicBg").gameObject;
		AudioSource over = Add<AudioSource>(ui, "gameOver");
		// The game-over sound starts disabled.
		over.enabled = false;
		s.gameOver = over.gameObject;
		s.engineSound = Add<AudioSource>(ui, "engineSound").gameObject;
	}

	/// <summary>
	/// A null parent makes the object a root; an inactive object hides its whole subtree from Show.
	/// </summary>
	static GameObject Add(GameObject parent, string name, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component, new() {
		return Add(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// Show prints the enabled flag of each on and off texture as " on" or " off".
	/// </summary>
	static GameObject Toggle(GameObject parent, string name) {
		GameObject button = Add(parent, name);
		Add<UITexture>(button, "on");
		Add<UITexture>(button, "off");
		Add(button, "image");
		return button;
	}

	public static void Show() {
		Console.WriteLine("== {0}: volume {1}, timeScale {2}, skybox {3}", scene, AudioListener.volume, Time.timeScale,
			RenderSettings.skybox == null ? "none" : RenderSettings.skybox.name);
		foreach (Transform t in Engine.roots) {
			Show(t, string.Empty);
		}
	}

	static void Show(Transform t, string indent) {
		GameObject go = t.gameObject;
		// Skipping here also skips the subtree, since the recursion happens below.
		if (!go.activeSelf) {
			return;
		}
		string line = indent + go.name;
		UILabel label = go.GetComponent<UILabel>();
		UITexture texture = go.GetComponent<UITexture>();
		AudioSource audio = go.GetComponent<AudioSource>();
		if (label != null) {
			// Newlines are escaped so each object stays on one printed line.
			line += " \"" + label.text.Replace("\n", "\\n") + "\"";
		}
		if (texture != null) {
			line += texture.enabled ? " on" : " off";
		}
		if (audio != null) {
			line += (audio.enabled ? " sound on, volume " : " sound off, volume ") + audio.volume;
		}
		// The position is only printed when it is not the zero vector.
		if (!t.localPosition.Equals(default(Vector3))) {
			line += " at " + t.localPosition;
		}
		Console.WriteLine(line);
		foreach (Transform child in t.children) {
			Show(child, indent + "  ");
		}
	}
}
