/*
 * Runs one gameplay level. Start uses MenuPage.levelClicked to activate that level's objects,
 * skybox and start checkpoint, applies the saved sound flag, wires the pause and end-screen
 * buttons and starts a one-second timer. Update polls PlayerPrefs flags every frame: "resetbike"
 * respawns the bike, and "comp" set to 1 ends the level. Ending records a best time, saves two
 * stars for the level, unlocks the next level and freezes time. Reset zeroes the shared input and
 * state keys and the static counters, and it is called before each scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewBehaviourScript1 : MonoBehaviour {
	public Material[] skyBox;
	public GameObject[] levels;
	public GameObject bike, bike2, reset;
	public GameObject[] checkPoint;
	public UILabel timer, level;
	public GameObject PlayBtn, pauseBtn;
	/// <summary>
	/// Elapsed seconds, increased once per second by timerCount. When the level ends it becomes the
	/// score, and a lower time counts as the better one.
	/// </summary>
	private float baseTime = 0f;
	public GameObject MoreGames, mainScreenPanel, GameOverPanel, finishPanel, crashPanel, alllevelcomp;
	private int X = 0;
	public GameObject ReloadBtn, NextBtn, MainMenuBtn, moreGamesBtn2;
	private bool Crash, TimeOver;
	public GameObject musicBg, gameOver;
	public UILabel score, hscore;
	public static int destruction = 0;
	public GameObject soundoffBtn, soundonBtn;
	private int lelo;
	private int kjs, x1;
	public GameObject mainmenu2, retry2, moreGames2, pauseGamepnl, mainScrPnl;
	/// <summary>
	/// These static counters are zeroed both in Start and in Reset; count is zeroed only in Reset.
	/// </summary>
	public static int Money;
	public static int wepons;
	public GameObject[] level9obj;
	public static int count;
	
	/// <summary>
	/// Stays 0 until the completion block in Update has run for this level, then becomes 1.
	/// </summary>
	private int finished;
	public GameObject engineSound;
	// Use this for initialization
	void Start () {
			// levelClicked is 1-based, so level 9 uses index 8 of levels, skyBox and checkPoint.
			// Each array needs an entry for every playable level.
			levels[MenuPage.levelClicked-1].SetActive(true);
			// Only levels 9 and 15 show the two extra objects in level9obj; every other level
			// hides them.
			if (MenuPage.levelClicked == 9 ||MenuPage.levelClicked ==15) {
				level9obj[0].SetActive(true);
				level9obj[1].SetActive(true);
			}
			if (MenuPage.levelClicked != 9 && MenuPage.levelClicked != 15) {
				level9obj[0].SetActive(false);
				level9obj[1].SetActive(false);
			}
			RenderSettings.skybox = skyBox[MenuPage.levelClicked-1];
			// Copies the checkpoint's local position onto the bike and leaves its rotation as it
			// was placed in the scene.
			bike.transform.localPosition = new Vector3(checkPoint[MenuPage.levelClicked-1].transform.localPosition.x, checkPoint[MenuPage.levelClicked-1].transform.localPosition.y, checkPoint[MenuPage.levelClicked-1].transform.localPosition.z);
		Money = 0;
		wepons = 0;
		destruction = 0;
		finished =  0;
		if(PlayerPrefs.GetInt("snd") == 0){
			AudioListener.volume = 0;
			soundonBtn.SetActive(false);
			soundoffBtn.SetActive(true);
		}else{
			AudioListener.volume = 1;
			soundonBtn.SetActive(true);
			soundoffBtn.SetActive(false);
		}
		PlayerPrefs.SetString("wepon", "bullets");
		PlayerPrefs.SetInt("cameraposCount", 2);
		PlayerPrefs.SetInt("camera", 0);
		// "comp" is seeded with 2, not 1, so the completion check in Update, which needs exactly
		// 1, stays off until something sets it to 1.
		PlayerPrefs.SetInt("comp", 2);
		UIEventListener.Get(pauseBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(PlayBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(MoreGames).onClick += this.OnButtonClk;
		UIEventListener.Get(ReloadBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(NextBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(MainMenuBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(moreGamesBtn2).onClick += this.OnButtonClk;
		UIEventListener.Get(soundoffBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(soundonBtn).onClick += this.OnButtonClk;
		UIEventListener.Get(reset).onClick += this.OnButtonClk;
		UIEventListener.Get(moreGames2).onClick += this.OnButtonClk;
		UIEventListener.Get(mainmenu2).onClick += this.OnButtonClk;
		UIEventListener.Get(retry2).onClick += this.OnButtonClk;
		level.text = "Level " + MenuPage.levelClicked.ToString();
		// The timer restarts itself each second. It keeps running until StopAllCoroutines is
		// called when the level ends.
		StartCoroutine("timerCount");
		
	}

	private void resetbike() {
		// Destroys the current bike and spawns a copy of bike2 at the level's checkpoint, turned
		// 90 degrees about Y. The new instance replaces the bike field, so the next reset destroys
		// it in turn.
		Destroy(bike);
		bike = Instantiate(bike2, new Vector3 (checkPoint[MenuPage.levelClicked - 1].transform.localPosition.x,
		                                      checkPoint[MenuPage.levelClicked - 1].transform.localPosition.y,
		                                      checkPoint[MenuPage.levelClicked - 1].transform.localPosition.z), Quaternion.Euler (0f, 90f, 0f)) as GameObject;
	}
	private void OnButtonClk(GameObject obj){
			switch (obj.gameObject.name) {
			
			case "reset":
				resetbike();
				break;
			case "BuletsBtnOff":
				PlayerPrefs.SetString("wepon", "bullets");
				break;
			case "MissileBtnOff":
				PlayerPrefs.SetString("wepon", "missile");
				break;
			
			case "PauseBtn":
				// Pause mutes only when sound is on, and PlayBtn restores volume under the same
				// check, so a player who turned sound off stays muted.
				if(PlayerPrefs.GetInt("snd") == 1){
					AudioListener.volume = 0;
				}
				pauseBtn.SetActive(false);
				pauseGamepnl.SetActive(true);
				mainScrPnl.SetActive(false);
				// A timeScale of 0 also stalls the timer coroutine, because WaitForSeconds counts
				// scaled time.
				Time.timeScale = 0;
				Debug.Log ("enter the switch pause");
				break;
			
			case "PlayBtn":
				if(PlayerPrefs.GetInt("snd") == 1){
					AudioListener.volume = 1;
				}
				pauseBtn.SetActive(true);
				pauseGamepnl.SetActive(false);
				mainScrPnl.SetActive(true);
				Time.timeScale = 1;
				Debug.Log ("enter the switch play");
				break;
			
			case "mainmenuBtn":
				// Restores timeScale before loading, because a paused value of 0 would otherwise
				// carry into the next scene.
				Reset();
					Time.timeScale = 1;
				Application.LoadLevel("mainMenu");
				break;
			
			case "SoundOff":
				soundoffBtn.SetActive(false);
				soundonBtn.SetActive(true);
				AudioListener.volume = 1;
				PlayerPrefs.SetInt("snd", 1);
				break;
			
			case "SoundOn":
				AudioListener.volume = 0;
				soundoffBtn.SetActive(true);
				soundonBtn.SetActive(false);
				PlayerPrefs.SetInt("snd", 0);
				break;
			
			case "nextBtn":
			AdmobAd.Instance().ShowInterstitialAd();
				Reset();
				// "reload" is set after Reset has zeroed it, so the loading scene sees the value
				// 1. levelClicked is then advanced to the next level.
				PlayerPrefs.SetInt("reload", 1);
				Time.timeScale = 1;
				MenuPage.levelClicked = MenuPage.levelClicked  + 1;
				Application.LoadLevel("loadingPage");
				break;
				
			case "reloadBtn":
				AdmobAd.Instance ().ShowInterstitialAd ();
				Reset ();
				PlayerPrefs.SetInt ("reload", 1);
				Time.timeScale = 1;
				Application.LoadLevel ("loadingPage");
				break;
			
			case "MoreGBtn":
				Application.OpenURL("market://search?q=pub:Misavel Games");
				break;
			}
	}
	/// <summary>
	/// Rewrites the '|' string with "2" at this level's index and copies every other entry. For
	/// example, saved "3|0|0" on level 2 becomes "3|2|0". With nothing saved, the 15 null entries
	/// add no text, so level 1 gives "2" followed by 14 separators.
	/// </summary>
	private void postStarData(){
	string starData = string.Empty;
		string[] starArray = new string[15];
		starData = PlayerPrefs.GetString("starData");
		if(starData != string.Empty){
			char[] del = "|".ToCharArray();
			starArray = starData.Split(del);
			Debug.Log (starArray.Length);
		}
		string newStar = string.Empty;
		newStar = "2";
		string result = string.Empty;
		for(int i = 0; i < starArray.Length; i++){
			if(i == (MenuPage.levelClicked -1))
				result += newStar;
			else result += starArray[i];
			if(i < starArray.Length - 1){
				result += "|";
			}
			
		}
		Debug.Log("result" + result);
		 
		PlayerPrefs.SetString("starData", result);
	}
	
	// Update is called once per frame
	void Update () {
		
		// When sound is on, the engine plays at full volume while "KeyNotPressed" is 1 and is
		// silent otherwise.
		if(PlayerPrefs.GetInt("snd") == 0){
			engineSound.GetComponent<AudioSource>().enabled = false;
		}else{
			if(PlayerPrefs.GetInt("KeyNotPressed") == 1){
			engineSound.GetComponent<AudioSource>().volume = 1;
			}else{
				engineSound.GetComponent<AudioSource>().volume = 0;
			}	
			engineSound.GetComponent<AudioSource>().enabled = true;
			engineSound.GetComponent<AudioSource>().pitch = 1;
				
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// A one-shot request: the bike respawns and the flag is cleared, so each request runs
		// once.
		if (PlayerPrefs.GetInt ("resetbike") == 1) {
			resetbike ();
			PlayerPrefs.SetInt("resetbike", 0);
		}
		if(PlayerPrefs.GetInt("music") == 0){
			musicBg.GetComponent<AudioSource>().enabled = false;
		}else{
			musicBg.GetComponent<AudioSource>().enabled = true;
		}
		
		// finished guards the finish block so it runs once per level even if "comp" were set again.
		if(PlayerPrefs.GetInt("comp") == 1 && finished == 0){
			// Captures the elapsed seconds before the timer is stopped; this time is the level's
			// score.
			float lastscore = baseTime;
			
			StopAllCoroutines();
			Reset();
			Debug.Log(" ha lastscore hscore 1 se chota hai " + lastscore);
			// "FirstTime" 0 means no best time exists yet, so the first finish sets it. After
			// that, only a strictly lower time replaces it: with a best of 40, a finish in 35
			// saves 35, while a finish in 40 leaves it unchanged.
			if(PlayerPrefs.GetInt("FirstTime") == 0){
				PlayerPrefs.SetFloat("hscore2", lastscore);
				PlayerPrefs.SetFloat("hscore", lastscore);
				PlayerPrefs.SetInt("FirstTime", 1);			
			}
			else if(lastscore < PlayerPrefs.GetFloat("hscore2")){
				Debug.Log (" ha lastscore hscore 2 se chota hai" );
				PlayerPrefs.SetFloat("hscore", lastscore);
				PlayerPrefs.SetFloat("hscore2", lastscore);
			}
			hscore.text = "HighScore   " + PlayerPrefs.GetFloat("hscore").ToString();
			score.text = "Score       " + lastscore.ToString();
			postStarData();
			finished = 1;
			level.text = "Level " + MenuPage.levelClicked.ToString();
			// Unlocks the next level only from the furthest level reached. With a saved level of
			// 3, finishing level 3 saves 4, while replaying level 1 keeps 3.
			if(PlayerPrefs.GetInt("level") <= MenuPage.levelClicked){
				PlayerPrefs.SetInt("level", (MenuPage.levelClicked) + 1);
			}
			Debug.Log("Code worked ");
			if(PlayerPrefs.GetInt("snd") == 0){
				gameOver.GetComponent<AudioSource>().enabled = false;
				musicBg.GetComponent<AudioSource>().enabled = false;
			}else{
				gameOver.GetComponent<AudioSource>().enabled = true;
				musicBg.GetComponent<AudioSource>().enabled = false;
			}
			// On the last level the saved level is held at 15 instead of 16, the score labels are
			// cleared and only Reload is shown.
			if(MenuPage.levelClicked == 15){
				PlayerPrefs.SetInt("level", MenuPage.levelClicked);
				level.text = "Game Finished Tap\nMore Games";
				hscore.text = string.Empty;
				score.text = string.Empty;
				mainScreenPanel.SetActive(false);
				GameOverPanel.SetActive(true);
				finishPanel.SetActive(true);
				NextBtn.SetActive(false);
				ReloadBtn.SetActive(true);
			}else{
				mainScreenPanel.SetActive(false);
				GameOverPanel.SetActive(true);
				finishPanel.SetActive(true);
				NextBtn.SetActive(true);
				ReloadBtn.SetActive(false);
			}
			PlayerPrefs.SetInt("comp", 0);
			PlayerPrefs.SetInt("doits", 0);
			
			// Freezes the game behind the end panel; the end buttons set timeScale back to 1
			// before they load a scene.
			Time.timeScale = 0;
		}
		// Reads and clears the crash flag without any further effect.
		if(PlayerPrefs.GetInt("crash") == 1){
							Debug.Log("in code");
				PlayerPrefs.SetInt("crash", 0);
		}
	}
	/// <summary>
	/// Adds one second, updates the label, waits one scaled second and then starts a new copy of
	/// itself.
	/// </summary>
	IEnumerator timerCount() {
			baseTime++;
		timer.text = string.Empty + baseTime.ToString();
		yield return new WaitForSeconds(1);
		StartCoroutine("timerCount");
	}
	
	/// <summary>
	/// Forces a garbage collection, starts loading the scene asynchronously, zeroes the shared
	/// state, restores normal time and then waits for the load.
	/// </summary>
	IEnumerator loadScene(string loadscene){
		System.GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(loadscene);
		
		Debug.Log("level clicked :" + MenuPage.levelClicked); 
		
		Reset();
		Time.timeScale = 1;
		
		yield return async; 
	}
	
	/// <summary>
	/// Static, so any code can call it without an instance. It zeroes "comp" and "reload" too, so a
	/// caller that needs either one must set it afterwards.
	/// </summary>
	public static void Reset(){
		
		PlayerPrefs.SetFloat("speed", 0);
		PlayerPrefs.SetInt("speedPressed", 0);
		PlayerPrefs.SetFloat("KeyNotPressed", 0);
		
		PlayerPrefs.SetFloat("back", 0);
		PlayerPrefs.SetInt("backPressed" ,0);
		
		PlayerPrefs.SetFloat("up", 0);
		PlayerPrefs.SetInt("upPressed", 0);
		
		PlayerPrefs.SetFloat("down", 0);
		PlayerPrefs.SetInt("downPressed", 0);
		
		PlayerPrefs.SetInt("time", 0);
		
		PlayerPrefs.SetFloat("values", 0);
		
		PlayerPrefs.SetInt("playIt", 0);
		
		PlayerPrefs.SetInt("crash", 0);
		
		PlayerPrefs.SetInt("camera", 0);
		
		PlayerPrefs.SetInt("resets", 0);
		
		PlayerPrefs.SetInt("reload", 0);
		
		PlayerPrefs.SetInt("comp", 0);
		
		PlayerPrefs.SetInt("GameOn", 0);
		
		PlayerPrefs.SetInt("doits", 0);
		
		PlayerPrefs.SetFloat("x", 0);
		
		PlayerPrefs.SetFloat("y", 0);
		
		PlayerPrefs.SetInt("boost", 0);
		
		PlayerPrefs.SetInt("backss", 0);

		PlayerPrefs.SetInt("launch", 0);

		count = 0;
		
		Money = 0;
		wepons = 0 ;
		destruction = 0;
	}
}
