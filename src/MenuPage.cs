/*
 * Runs the main menu scene. Start resets the saved bike and rider choice, hooks every menu button
 * to one click handler, applies the saved music and sound flags and unlocks level buttons up to
 * the saved level. OnBtnClick dispatches on the clicked object's name to switch panels or toggle
 * settings in PlayerPrefs, then re-applies the audio state after every click. The level panel is
 * built from a template the first time it opens, and picking a level stores its 1-based number in
 * the static levelClicked, which the game scene reads when it loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class MenuPage : MonoBehaviour {
	public GameObject mainScr, startGameBtn, helpBtn, settingBtn, moreGameBtn, rateGameBtn;
	public GameObject[] levels, levelsLock;
	public GameObject helpPnl, settingPnl, levelPnl;
	public GameObject container, nextBtn, preBtn, moreGame, backBtn, levelObj;
	/// <summary>
	/// userlevel is the number of unlocked levels read from "level". colCount is the current page
	/// of the level strip, held between 0 and 4 by the next and previous buttons.
	/// </summary>
	private int userlevel, colCount;
	public GameObject musicBtn, soundBtn, moreGameSettingBtn, backBtnSettingBtn;
	
	/// <summary>
	/// Static so it survives the scene change; the game scene indexes its per-level arrays with
	/// levelClicked - 1.
	/// </summary>
	public static int levelClicked;
	
	public GameObject moreGamehelpBtn, backBtnHelpBtn, bgSnd, exitBtn, exitpopup, selectBike, biker1, biker2, biker1Handel, biker2Handel, bike1btn, bike2btn, biker1btn, biker2btn;
	public GameObject play2;
	
	void Awake()
	{
		// Loads an interstitial ad when the menu wakes; it is shown later, when play2 is clicked.
		AdmobAd.Instance ().LoadInterstitialAd (true);
	}
	// Use this for initialization
	void Start () {
		
		
		biker1.SetActive(true);
		biker2.SetActive(false);
		biker1Handel.SetActive(true);
		biker2Handel.SetActive(false);
		// Every visit to the menu sets the bike and rider choice back to the first option,
		// matching the first biker and handle made visible above.
		PlayerPrefs.SetInt("bikes", 0);
		PlayerPrefs.SetInt("biker", 0);
		
		
		// All these buttons share OnBtnClick, which switches on the GameObject name, so each
		// object's name must match a case label exactly.
		UIEventListener.Get(play2).onClick += this.OnBtnClick;
		UIEventListener.Get(bike1btn).onClick += this.OnBtnClick;
		UIEventListener.Get(bike2btn).onClick += this.OnBtnClick;
		UIEventListener.Get(biker1btn).onClick += this.OnBtnClick;
		UIEventListener.Get(biker2btn).onClick += this.OnBtnClick;
		
		UIEventListener.Get(startGameBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(helpBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(settingBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(moreGameBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(nextBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(backBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(moreGame).onClick += this.OnBtnClick;
		UIEventListener.Get(preBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(musicBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(soundBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(moreGameSettingBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(backBtnSettingBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(moreGamehelpBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(backBtnHelpBtn).onClick += this.OnBtnClick;
		UIEventListener.Get(exitBtn).onClick += this.OnBtnClick;
		
		// Defaults to 1, so with nothing saved only the first level is unlocked. A value of N
		// unlocks indices 0 to N-1.
		userlevel = PlayerPrefs.GetInt("level", 1);
		// Missing "music" and "snd" keys read as 0, so music and sound start off when nothing has
		// been saved.
		if(PlayerPrefs.GetInt("music") == 0){
			bgSnd.GetComponent<AudioSource>().enabled = false;
		}else{
			bgSnd.GetComponent<AudioSource>().enabled = true;
		}
		
		if(PlayerPrefs.GetInt("snd") == 0){
			AudioListener.volume = 0;
		}else{
			AudioListener.volume = 1;
		}
		
		// With userlevel 3, indices 0, 1 and 2 lose their lock overlay and get a click handler;
		// higher indices stay locked and ignore clicks.
		for(int i = 0; i < levels.Length; i++){
			if(userlevel > i){
				levelsLock[i].SetActive(false);
				UIEventListener.Get(levels[i]).onClick += this.OnLevelOBJclk;
			}
		}
		
	}
	
	private void OnBtnClick(GameObject obj){
		// Names without a matching case do nothing here, but they still reach the audio refresh
		// after the switch.
		switch(obj.gameObject.name){
		case "play2":
			AdmobAd.Instance ().ShowInterstitialAd ();
			Application.LoadLevel("loadingPage");
			break;
		case "bike1":
			biker1Handel.SetActive(true);
			biker2Handel.SetActive(false);
			// "bikes" records the bike choice as 0 or 1; "biker" in the cases below does the same
			// for the rider.
			PlayerPrefs.SetInt("bikes", 0);
			break;
			
		case "bike2":
			biker1Handel.SetActive(false);
			biker2Handel.SetActive(true);
			PlayerPrefs.SetInt("bikes", 1);
			break;
		
		case "biker1":
			biker1.SetActive(true);
			biker2.SetActive(false);
			PlayerPrefs.SetInt("biker", 0);
			break;
		
		case "biker2":
			biker1.SetActive(false);
			biker2.SetActive(true);
			PlayerPrefs.SetInt("biker", 1);
			break;
		case "help":
			helpPnl.SetActive(true);
			mainScr.SetActive(false);
			break;
		case "exit":
			exitpopup.SetActive(true);
			break;
		case "setting":
			settingPnl.SetActive(true);
			mainScr.SetActive(false);
			loadSettingPnl();
			break;
		case "moregame":
			Application.OpenURL("market://search?q=pub:Misavel Games");
			break;
		case "startgame":
			levelPnl.SetActive(true);
			mainScr.SetActive(false);
			loadLevelPnl();
			break;
		case "nextBtn":
			// Allows five pages, 0 to 4. moveContainer then slides the strip to the new page.
			if(colCount < 4){
				colCount++;
				moveContainer();
			}
			break;
		case "preBtn":
			if(colCount > 0){
				colCount--;
				moveContainer();
			}
			break;
		case "close":
			levelPnl.SetActive(false);
			settingPnl.SetActive(false);
			helpPnl.SetActive(false);
			break;
		case "backBtn":
			levelPnl.SetActive(false);
			settingPnl.SetActive(false);
			helpPnl.SetActive(false);
			mainScr.SetActive(true);
			break;
		case "moreGameBtn":
			Application.OpenURL("market://search?q=pub:Misavel Games");
			break;
		case "soundBtn":
			// Flips the flag between 0 and 1. loadSettingPnl then redraws the icons, and the block
			// after the switch applies the new state.
			if(PlayerPrefs.GetInt("snd") == 0){
				PlayerPrefs.SetInt("snd", 1);
			}else{
				PlayerPrefs.SetInt("snd", 0);
			}
			loadSettingPnl();
			break;
		case "musicBtn":
			if(PlayerPrefs.GetInt("music") == 0){
				PlayerPrefs.SetInt("music", 1);
			}else{
				PlayerPrefs.SetInt("music", 0);
			}
			loadSettingPnl();
			break;
			
		// "gameMode" is only saved here; these cases just open the level panel.
		case "wheel":
			PlayerPrefs.SetInt("gameMode", 0);
			levelPnl.SetActive(true);
			break;
		case "acci":
			PlayerPrefs.SetInt("gameMode", 1);
			levelPnl.SetActive(true);
			break;
		case "modeNextBtn":
			levelPnl.SetActive(true);
			break;
		}
		// Runs after every click, so the music source and global volume always follow the saved
		// flags, including right after a toggle.
		if(PlayerPrefs.GetInt("music") == 0){
			bgSnd.GetComponent<AudioSource>().enabled = false;
		}else{
			bgSnd.GetComponent<AudioSource>().enabled = true;
		}
		
		if(PlayerPrefs.GetInt("snd") == 0){
			AudioListener.volume = 0;
		}else{
			AudioListener.volume = 1;
		}
	}
	
	public void rategame(){
		Application.OpenURL("market://details?id=com.motorbike.trial.simulator.threed");
	}
	
	private void loadSettingPnl(){
		// Children are found by a path built from the button's name, so each button needs children
		// named on and off for the texture switches below.
		GameObject musicBtnOn = GameObject.Find(musicBtn.name + "/on");
		GameObject musicBtnOff = GameObject.Find(musicBtn.name + "/off");
		GameObject musicBtnImg = GameObject.Find(musicBtn.name + "/image");
		
		GameObject soundBtnOn = GameObject.Find(soundBtn.name + "/on");
		GameObject soundBtnOff = GameObject.Find(soundBtn.name + "/off");
		GameObject soundBtnImg = GameObject.Find(soundBtn.name + "/image");
		
		// Exactly one of the on and off textures is shown per button: a flag of 0 shows off, any
		// other value shows on.
		if(PlayerPrefs.GetInt("snd") == 0){
			soundBtnOn.GetComponent<UITexture>().enabled = false;
			soundBtnOff.GetComponent<UITexture>().enabled = true;
		}else{
			soundBtnOn.GetComponent<UITexture>().enabled = true;
			soundBtnOff.GetComponent<UITexture>().enabled = false;
		}
		if(PlayerPrefs.GetInt("music") == 0){
			musicBtnOn.GetComponent<UITexture>().enabled = false;
			musicBtnOff.GetComponent<UITexture>().enabled = true;
		}else{
			musicBtnOn.GetComponent<UITexture>().enabled = true;
			musicBtnOff.GetComponent<UITexture>().enabled = false;
		}
		
	}
	
	/// <summary>
	/// Set on the first open so the 15 level buttons are built only once per scene. Later opens
	/// reuse them and do not reread the star data.
	/// </summary>
	bool lvlLoaded;
	
	// checking for star data
	
	private void loadLevelPnl(){
		string starData = string.Empty;
		starData = PlayerPrefs.GetString("starData");
		// When nothing is saved yet this array stays all null; a null or empty entry reads as no stars.
		string[] starArray = new string[16];
		
		if(!lvlLoaded){		
			lvlLoaded = true;
			if(starData != string.Empty){
					char[] del = "|".ToCharArray();
				// The saved format is one star count per level, separated by '|'. For example,
				// "3|2|0" gives level 1 three stars, level 2 two and level 3 none.
				starArray = starData.Split(del);
			}
			for(int i = 0; i < 15; i++){
					GameObject newLvl = NGUITools.AddChild(container, levelObj);
					// Each copy of the template is placed 550 units to the right of the previous
					// one, starting from the template's own position, forming one horizontal strip
					// inside container.
					newLvl.transform.localPosition = new Vector3(levelObj.transform.localPosition.x + (550 * i), levelObj.transform.localPosition.y, 0f);
					// The name is the 0-based index. GameObject.Find uses it as the path root, and
					// OnLevelOBJclk parses it back into a level number.
					newLvl.name = i.ToString();
					newLvl.SetActive(true);
					GameObject lvlTxt = GameObject.Find(newLvl.name + "/lvlTxt");
					lvlTxt.GetComponent<UILabel>().text = "Level " + (i+1).ToString();
					GameObject lvlLock = GameObject.Find(newLvl.name + "/lock");
					GameObject star1 = GameObject.Find(newLvl.name + "/star1/inner");
					GameObject star2 = GameObject.Find(newLvl.name + "/star2/inner");
					GameObject star3 = GameObject.Find(newLvl.name + "/star3/inner");
					if(i < userlevel){
						lvlLock.SetActive(false);
						UIEventListener.Get(newLvl).onClick += this.OnLevelOBJclk;
					}
					star1.SetActive(false);
					star2.SetActive(false);
					star3.SetActive(false);
					// Missing entries become "0". Any value other than 1, 2 or 3 leaves all three
					// stars hidden.
					if(string.IsNullOrEmpty(starArray[i])) starArray[i] = "0";
					if(int.Parse(starArray[i]) == 1){
						star1.SetActive(true);
						star2.SetActive(false);
						star3.SetActive(false);
					}if(int.Parse(starArray[i]) == 2){
						star1.SetActive(true);
						star2.SetActive(true);
						star3.SetActive(false);
					}if(int.Parse(starArray[i]) == 3){
						star1.SetActive(true);
						star2.SetActive(true);
						star3.SetActive(true);
					}
				}
		}
	}
	private void moveContainer() {
		TweenParms parms = new TweenParms();
		// Page n sits at x = -2309 * n, so page 2 is at -4618. The 0.1 second exponential ease
		// moves the container there from its current position.
		parms.Prop("localPosition", new Vector3(-2309f * colCount, 0, 0));
		parms.Ease(EaseType.EaseInExpo);
		HOTween.To(container.transform, 0.1f, parms);
  	}
	
	private void OnLevelOBJclk(GameObject obj){
		// Turns the 0-based name into a 1-based level, so object "4" gives level 5. The bike
		// selection panel opens next, and its play2 button loads the game.
		levelClicked = int.Parse(obj.name) + 1;
		levelPnl.SetActive(false);
		selectBike.SetActive (true);
	}
	
	/// <summary>
	/// Forces a garbage collection, starts loading the scene asynchronously and yields until the
	/// load finishes.
	/// </summary>
	IEnumerator loadScene(string loadscene){
		System.GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(loadscene);
		yield return async; 
	}
}
