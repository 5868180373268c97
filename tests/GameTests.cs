/*
 * Checks the example's scenes by calling Game.Do and Game.Load the way the input loop does, then
 * reading Game.menu, Game.level, PlayerPrefs, Time and AudioListener. The constructor captures
 * console output, wipes saved prefs, resets the time scale and loads the menu, so each test starts
 * from a fresh install. Tests share static state (Console, prefs, Game's fields), which is why
 * parallel runs are turned off. StartLevel sets MenuPage.levelClicked and then loads a name other
 * than "mainMenu", which Load builds as the level.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh install on the menu, and plays through the example's scenes.
public class GameTests {
	/// <summary>
	/// Collects everything printed, so tests can look for ad and market lines.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		// Needed because some tests end paused or on the finish panel with a time scale of 0.
		Time.timeScale = 1;
		Game.Load("mainMenu");
	}

	/// <summary>
	/// Does not call Show, unlike Main.
	/// </summary>
	static void Play(params string[] lines) {
		foreach (string line in lines) {
			Game.Do(line);
		}
	}

	/// <summary>
	/// Relies on Find returning null for inactive objects.
	/// </summary>
	static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}

	static void StartLevel(int level) {
		MenuPage.levelClicked = level;
		Game.Load("loadingPage");
	}

	[Fact]
	public void MenuStartShowsFirstChoiceAndAppliesSavedSound() {
		// On a fresh install, music is off and the volume is 0.
		Assert.False(Game.menu.bgSnd.GetComponent<AudioSource>().enabled);
		Assert.Equal(0, AudioListener.volume);
		PlayerPrefs.SetInt("bikes", 1);
		PlayerPrefs.SetInt("biker", 1);
		PlayerPrefs.SetInt("music", 1);
		PlayerPrefs.SetInt("snd", 1);
		// The reload makes the menu read the prefs set above; reading 0 with a default of 9 shows
		// the choice was reset to the first bike and rider and saved.
		Game.Load("mainMenu");
		Assert.True(Game.menu.biker1.activeSelf && Game.menu.biker1Handel.activeSelf);
		Assert.False(Game.menu.biker2.activeSelf || Game.menu.biker2Handel.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("bikes", 9) + PlayerPrefs.GetInt("biker", 9));
		Assert.True(Game.menu.bgSnd.GetComponent<AudioSource>().enabled);
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void BikeAndRiderButtonsShowAndSaveTheChoice() {
		// "0" is the first level tile, which opens bike selection.
		Play("startgame", "0", "bike2", "biker2");
		Assert.True(Game.menu.biker2Handel.activeSelf && Game.menu.biker2.activeSelf);
		Assert.False(Game.menu.biker1Handel.activeSelf || Game.menu.biker1.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("bikes"));
		Assert.Equal(1, PlayerPrefs.GetInt("biker"));
		Play("bike1", "biker1");
		Assert.True(Game.menu.biker1Handel.activeSelf && Game.menu.biker1.activeSelf);
		Assert.False(Game.menu.biker2Handel.activeSelf || Game.menu.biker2.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("bikes", 9) + PlayerPrefs.GetInt("biker", 9));
	}

	[Fact]
	public void HelpAndSettingsOpenCloseAndToggleSound() {
		Play("help");
		Assert.True(Shown("helpPnl") && !Shown("mainScr"));
		Play("backBtn", "setting");
		Assert.True(Shown("settingPnl") && !Shown("helpPnl"));
		Assert.False(GameObject.Find("musicBtn/on").GetComponent<UITexture>().enabled);
		Assert.True(GameObject.Find("soundBtn/off").GetComponent<UITexture>().enabled);
		Play("musicBtn", "soundBtn");
		Assert.True(GameObject.Find("musicBtn/on").GetComponent<UITexture>().enabled);
		Assert.False(GameObject.Find("soundBtn/off").GetComponent<UITexture>().enabled);
		Assert.True(Game.menu.bgSnd.GetComponent<AudioSource>().enabled);
		Assert.Equal(1, AudioListener.volume);
		Play("musicBtn", "backBtn");
		Assert.False(Game.menu.bgSnd.GetComponent<AudioSource>().enabled);
		Assert.True(Shown("mainScr") && !Shown("settingPnl"));
	}

	[Fact]
	public void LevelPanelBuildsTilesWithLocksAndStarsAndPages() {
		PlayerPrefs.SetInt("level", 3);
		// Fifteen fields: level 1 has one star, level 2 has three, the rest are empty; with level
		// 3 unlocked, tile 3 is the first locked one.
		PlayerPrefs.SetString("starData", "1|3" + new string('|', 13));
		Game.Load("mainMenu");
		// Reopening the panel must not add tiles again: 16 children means the template plus 15
		// tiles.
		Play("startgame", "startgame", "backBtn", "startgame");
		Assert.Equal(16, Game.menu.container.transform.children.Count);
		Assert.Equal("Level 15", GameObject.Find("14/lvlTxt").GetComponent<UILabel>().text);
		Assert.True(Shown("3/lock") && !Shown("2/lock"));
		Assert.True(Shown("0/star1/inner") && !Shown("0/star2/inner"));
		Assert.True(Shown("1/star3/inner") && !Shown("2/star1/inner"));
		for (int i = 0; i < 5; i++) {
			Play("nextBtn");
		}
		// The fifth press has no effect, so the container stops four pages of -2309 away.
		Assert.Equal(-2309f * 4, Game.menu.container.transform.localPosition.x);
		Play("preBtn", "preBtn", "preBtn", "preBtn", "preBtn");
		Assert.Equal(0, Game.menu.container.transform.localPosition.x);
		// Tile 3 is locked, so nothing opens; tile 2 sets levelClicked to its index plus one.
		Play("3");
		Assert.False(Game.menu.selectBike.activeSelf);
		Play("2");
		Assert.Equal(3, MenuPage.levelClicked);
		Assert.True(Game.menu.selectBike.activeSelf && !Game.menu.levelPnl.activeSelf);
	}

	[Fact]
	public void StoreButtonsExitPopupAndPlay() {
		Play("moregame", "rate", "exit");
		Assert.Contains("open market://search?q=pub:", output.ToString());
		Assert.Contains("open market://details?id=", output.ToString());
		Assert.True(Shown("exitpopup"));
		Play("startgame", "0", "play2");
		Assert.Contains("ad: show interstitial", output.ToString());
		Assert.Equal("level", Game.scene);
	}

	[Fact]
	public void LevelStartUsesTheChosenLevel() {
		foreach (int n in new[] { 9, 15, 3 }) {
			StartLevel(n);
			Assert.True(Game.level.levels[n - 1].activeSelf);
			Assert.Equal("sky" + n, RenderSettings.skybox.name);
			Assert.Equal(Game.level.checkPoint[n - 1].transform.localPosition, Game.level.bike.transform.localPosition);
			// Level 9 and level 15 show both level9obj objects, and level 3 hides them.
			Assert.Equal(n != 3, Game.level.level9obj[0].activeSelf && Game.level.level9obj[1].activeSelf);
			Assert.Equal("Level " + n, Game.level.level.text);
		}
	}

	[Fact]
	public void TimerCountsGameSecondsAndStopsWhilePaused() {
		PlayerPrefs.SetInt("snd", 1);
		StartLevel(1);
		Play("wait 3");
		// The timer reads 4 after 3 seconds and 5 after one more unpaused second, so the 5 paused
		// seconds are not counted.
		Assert.Equal("4", Game.level.timer.text);
		Play("PauseBtn", "wait 5");
		Assert.Equal("4", Game.level.timer.text);
		Assert.True(Shown("pauseGamepnl") && !Shown("mainScrPnl"));
		// Pausing sets both the time scale and the volume to 0; resuming with snd at 1 brings both
		// back to 1.
		Assert.Equal(0, Time.timeScale + AudioListener.volume);
		Play("PlayBtn", "wait 1");
		Assert.Equal("5", Game.level.timer.text);
		Assert.True(Shown("PauseBtn") && !Shown("pauseGamepnl"));
		Assert.Equal(2, Time.timeScale + AudioListener.volume);
	}

	[Fact]
	public void SoundButtonsAndBikeReset() {
		StartLevel(2);
		// Starting from wiped prefs, tapping SoundOff swaps the buttons, sets the volume to 1 and
		// saves snd as 1.
		Play("SoundOff");
		Assert.True(Shown("SoundOn") && !Shown("SoundOff"));
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("snd"));
		Play("SoundOn");
		Assert.True(Shown("SoundOff") && !Shown("SoundOn"));
		Assert.Equal(0, AudioListener.volume);
		Play("reset");
		// The object named "bike" is gone, yet level.bike is active at checkpoint 2 and turned 90
		// degrees, so the field now refers to a different object.
		Assert.False(Shown("bike"));
		Assert.True(Game.level.bike.activeSelf);
		Assert.Equal(Game.level.checkPoint[1].transform.localPosition, Game.level.bike.transform.localPosition);
		Assert.Equal(90, Game.level.bike.transform.rotation.eulerAngles.y);
	}

	[Fact]
	public void FinishScoresSavesStarsAndUnlocksTheNextLevel() {
		StartLevel(1);
		Play("wait 2", "finish");
		// After 2 seconds level 1 scores 3 and saves 2 stars in the first field.
		Assert.Equal("Score       3", Game.level.score.text);
		Assert.Equal("2" + new string('|', 14), PlayerPrefs.GetString("starData"));
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Assert.True(Shown("finishPanel/nextBtn") && !Shown("finishPanel/reloadBtn"));
		Assert.Equal(0, Time.timeScale);
		// Level 2 after 5 seconds scores 6, shows 3 as the high score, and unlocks level 3.
		Play("nextBtn", "wait 5", "finish");
		Assert.Equal("Score       6", Game.level.score.text);
		Assert.Equal("HighScore   3", Game.level.hscore.text);
		Assert.Equal("2|2" + new string('|', 13), PlayerPrefs.GetString("starData"));
		Assert.Equal(3, PlayerPrefs.GetInt("level"));
		// Replaying level 1 through the menu leaves the unlocked level at 3.
		Play("mainmenuBtn", "startgame", "0", "play2", "finish");
		Assert.Equal(3, PlayerPrefs.GetInt("level"));
		StartLevel(15);
		Play("finish");
		// On the last level, reload replaces next and the unlocked level stays at 15.
		Assert.True(Shown("finishPanel/reloadBtn") && !Shown("finishPanel/nextBtn"));
		Assert.Equal(15, PlayerPrefs.GetInt("level"));
	}

	[Fact]
	public void NextReloadAndMainMenuLoadTheirScenes() {
		StartLevel(4);
		Play("finish", "nextBtn");
		Assert.Equal(5, MenuPage.levelClicked);
		Assert.Equal("Level 5", Game.level.level.text);
		Assert.Equal(1, Time.timeScale);
		Play("PauseBtn", "reloadBtn");
		Assert.Equal(5, MenuPage.levelClicked);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Shown("mainScrPnl"));
		Play("PauseBtn", "mainmenuBtn");
		Assert.Equal("mainMenu", Game.scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void NosPickupLeavesOnlyForTheBike() {
		StartLevel(1);
		GameObject other = new GameObject("ball");
		// A collider on an untagged object leaves the pickup in place; only the bike's collider,
		// sent by "nos", removes it.
		GameObject.Find("NOS").SendMessage("OnTriggerEnter", other.AddComponent<Collider>());
		Assert.True(Shown("NOS"));
		Play("nos");
		Assert.False(Shown("NOS"));
	}
}
