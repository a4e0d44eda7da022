/*
 * Central controller. On Start it fits the orthographic camera to the screen aspect and builds a
 * level buffer with all levels locked except the first. It then loads saved level data and
 * settings from files under the persistent data path and starts the music. Update runs the splash
 * fade, which opens the game system and main menu after two seconds, and turns Escape into a back
 * step that depends on the current state. The level buffer holds unlock count, diamonds and mode
 * in its first four bytes, then four score bytes per level. SetScore changes memory only, while
 * SetMode, SetDiamonds and SetUnlockedLevels save at once.
 */
using UnityEngine;
using System.IO;

public class CGame : MonoBehaviour 
{
	public Camera cam;
	static int STATE_MAIN_MENU = 0;
	/// <summary>
	/// Holds one of the STATE_ constants; AndroidKeys switches on their raw values 0 to 3.
	/// </summary>
	int iState = STATE_MAIN_MENU;
	static int STATE_MAP = 1;
	static int STATE_LEVELS = 2;
	static int STATE_IN_GAME = 3;
	public GameObject pRate;
	public AudioClip mainClip;
	bool isBuyPressed = false;

	bool isSound = true;

	/// <summary>
	/// Byte 0 of the settings file holds the sound flag and byte 1 the rating flag, each 1 for on.
	/// </summary>
	static int SETTINGS_DATA_SIZE = 10;
	static int SETTINGS_RATE = 1;
	static int SETTINGS_SCORE = 2;
	static int SETTINGS_SOUND_SWITCH = 0;
	static int SETTINGS_ADSFREE = 6;

	private string settingsName = "/mbsd.dat";
	private string levelName = "/mbld.dat";

	public bool setCam = false;

	public GameObject pMainMenu;
	public GameObject pInGame;
	public GameObject pGameSystem;

	public int MAX_LEVELS = 120;
	/// <summary>
	/// Start recomputes this as MAX_LEVELS*4+4: four header bytes plus four score bytes per level,
	/// which is 484 for 120 levels.
	/// </summary>
	private int LEVEL_DATA_SIZE = 524;
	
	public GameObject pFader;
	float fFaderTime = 0f;

	private bool isRating = false;
	private int iDiamonds = 0;
	int iHScore = 0;
	int iMode = 0;
	int iSoundCounter = 0;
	/// <summary>
	/// Counts Rate calls left before the prompt shows; answering "later" resets it to 30 on the
	/// Android path or 10 on the iOS path.
	/// </summary>
	int iRateCount = 4;
	int iUnlockedLevels = 1;

	byte[] pLevelData;
	byte[] levelData;
	byte[] settingsData;

	float fSplashAlpha = 1f;
	bool isSplash = true;

	public string RateDiscription = "If you enjoy playing Montezuma Puzzle, would you mind taking a moment to rate it? Thanks for your support!";
	public string RateTitle = "Rate Montezuma Puzzle";
	public string RateIOSUrl = "https://store.example/ios/puzzle-game";
	public string RateAndroidUrl = "https://store.example/android/puzzle-game";
	public string RateAmazonUrl = "https://store.example/amazon/puzzle-game";

	public bool isAmazon = false;
	bool isKey = false;

	int iSplashState = 0;
	public bool GetSoundActive()
	{
		return isSound;
	}

	public void SetState(int state)
	{
		iState = state;
	}

	public int GetHScore()
	{
		return iHScore;
	}

	public int GetSoundCounter()
	{
		return iSoundCounter;
	}

	public void AddSoundCounter()
	{
		iSoundCounter++;
		// Together with SubSoundCounter, this keeps the counter within 0 to 5.
		if(iSoundCounter > 5)
			iSoundCounter = 5;
	}

	public void SubSoundCounter()
	{
		iSoundCounter--;
		if(iSoundCounter < 0)
			iSoundCounter = 0;
	}

	public void ResetSoundCounter()
	{
		iSoundCounter = 0;
	}
	/// <summary>
	/// Recomputed from the level buffer, so it reflects only SetScore calls made before it.
	/// </summary>
	public void SetHScore()
	{
		int score = 0;
		for(int i=0;i<MAX_LEVELS;i++)
		{
			// Adds up each level's stored score. Levels with none (-1) or 0 add nothing.
			int levelScore = GetScore(i);
			if(levelScore > 0)
			{
				score += levelScore;
			}
		}
		iHScore = score;
		SaveSettings();
	}
		
	void DisassembleAds()
	{
	}

	private void InitGameSystem()
	{
		pMainMenu.SetActive(true);
		pMainMenu.GetComponent<CMenu>().StartAnim();
		GameObject mainMenu = GameObject.FindGameObjectWithTag("MainMenu");
		mainMenu.GetComponent<CMenu>().SetMsxButton();
		SetState(STATE_MAIN_MENU);
	}

	public int GetScore(int level)
	{
		int score = 0;
		// Level n's score bytes start at n*4+4, after the four header bytes; four bytes of 255
		// mark a locked level.
		int hundredThousands = pLevelData[level*4 + 4];
		int thousands = pLevelData[level*4 + 4 + 1];
		int hundreds = pLevelData[level*4 + 4 + 2];
		int units = pLevelData[level*4 + 4 + 3];
		if(units == 255 && hundreds ==255 && thousands==255 && hundredThousands==255)
		{	
			score = -1;
		}
		else
		{
			// Example: bytes 1,2,3,4 give 1*100000 + 2*1000 + 3*100 + 4 = 102304. The split is
			// lossless only while units < 100, hundreds < 10 and thousands < 100.
			score = hundredThousands*100000 + thousands*1000 + hundreds*100 + units;
		}
		return score;
	}

	/// <summary>
	/// Example: 102304 splits into bytes 1, 2, 3, 4, and -1 becomes four bytes of 255. Nothing is
	/// written to disk until SaveLevelData runs.
	/// </summary>
	public void SetScore(int level, int score)
	{
		int hundredThousands = 0;
		int thousands = 0;
		int units = 0;
		int hundreds = 0;
		if(score == -1)
		{
			hundredThousands = 255;
			thousands = 255;
			hundreds = 255;
			units = 255;
		}else{
			hundredThousands = score / 100000;
			thousands = (score-hundredThousands*100000)/1000;
			hundreds = (score-hundredThousands*100000 - thousands*1000)/100;
			units = score -hundredThousands*100000 - thousands*1000 - hundreds*100;
		}
		pLevelData[level*4 + 4] = (byte)(hundredThousands);
		pLevelData[level*4 + 4+1] = (byte)(thousands);
		pLevelData[level*4 + 4 + 2] = (byte)(hundreds);
		pLevelData[level*4 + 4 + 3] = (byte)(units);
	}

	// Use this for initialization
	void Start () 
	{	
		isBuyPressed = false;

		Application.targetFrameRate = 60;
		SetCamera();

		// The buffer must exist before SetScore. Every level starts locked (-1) and level 0 gets
		// score 0 so it can be played; LoadLevelData then overwrites these defaults from the file.
		LEVEL_DATA_SIZE = MAX_LEVELS*4+4;
		pLevelData = new byte[LEVEL_DATA_SIZE];
		for(int i=0;i<4;i++)
			pLevelData[i] = 0;
		
		for(int i=0;i<MAX_LEVELS;i++)
			SetScore(i,-1);
		SetScore(0,0);
		iUnlockedLevels = 1;
		// Level data loads before settings; a missing settings file resets iUnlockedLevels to 1 in
		// memory.
		LoadLevelData();
		LoadSettings();
		PlayMsx();
	}

	void OnApplicationPause(bool pauseStatus) {
	}

	void SetCamera()
	{
		float camSize = 4.8f;
		float height = Screen.height;
		float width = Screen.width;

		float aspect = width/height;
		Vector3 pos = cam.transform.localPosition;

		// Aspect is width/height, so portrait screens give values below 1. In the M branch, aspect
		// 0.6 gives camSize 640/0.6*0.005 ≈ 5.33 and pos.y (1136-1066.7)*0.005 ≈ 0.35.
		if(aspect < 0.47f)// XL
		{
			camSize = 7.025f;
		}else if(aspect < 0.58f)// L
		{
			camSize = (14.2f/2.5f);
		}else if(aspect < 0.68f)// M
		{
			camSize = (640f/aspect)*0.01f*0.5f;
			pos.y = ((1136-640/aspect)*0.01f*0.5f);
		}else{ //S
			camSize = 5.12f;
			pos.y = 0.55f;
		}
		cam.orthographic = true;
		cam.orthographicSize = camSize;
		cam.transform.localPosition = pos;
	}
		
	public void PlayMsx()
	{
		if(isSound)
		{
			GetComponent<AudioSource>().clip = this.mainClip;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Works as a toggle: with sound on it pauses the music and turns sound off, otherwise it turns
	/// sound on and plays; the new flag is saved either way.
	/// </summary>
	public void StopMsx()
	{
		if(isSound)
		{
			GetComponent<AudioSource>().clip = this.mainClip;
			GetComponent<AudioSource>().Pause();
			isSound = false;
		}else{
			isSound = true;
			PlayMsx();
		}
		SaveSettings();
	}

	/// <summary>
	/// Unpauses the board whatever the answer. State 0 sets 30 more Rate calls before the next
	/// prompt; state 1 saves the rated flag and opens a rating URL; other values only unpause.
	/// </summary>
	public void RateAndroid(int state)
	{
		GameObject go = GameObject.FindGameObjectWithTag("Board");
		if(go)
			go.GetComponent<CBoard>().SetPause(false);
		switch(state)
		{
			case 0://later
				iRateCount = 30;
				break;
			case 1://yes
				isRating = true;
				SaveSettings();
				if(isAmazon)
					Application.OpenURL(RateAmazonUrl);
				else
					Application.OpenURL(RateAndroidUrl);
				break;
		}
	}

	public void RateIOS(int state)
	{
		switch(state)
		{
			case 0://later
				iRateCount = 10;
				break;
			case 1://yes
				isRating = true;
				SaveSettings();
				Application.OpenURL(RateIOSUrl);
				break;
		}
	}

	/// <summary>
	/// Once rated, this does nothing. Otherwise each call counts down, and at zero or below it
	/// pauses the board and shows the prompt; every later call shows it again until an answer
	/// resets the count.
	/// </summary>
	public void Rate()
	{
		if(!isRating)
		{
			iRateCount--;
			if(iRateCount <= 0)
			{
				GameObject go = GameObject.FindGameObjectWithTag("Board");
				if(go)
					go.GetComponent<CBoard>().SetPause(true);
				pRate.SetActive(true);
				pRate.GetComponent<CRate>().Show();
			}
		}
	}

	/// <summary>
	/// fFaderTime counts from the first frame. Phase 0 fades the fader alpha from 1 to 0 over about
	/// one second, phase 1 waits until two seconds in and then starts the game system, and phase 2
	/// hides the fader and ends the splash.
	/// </summary>
	void Splash()
	{
		Color color = pFader.gameObject.GetComponent<SpriteRenderer>().color;
		fFaderTime += Time.deltaTime;
		switch (iSplashState) {
		case 0:
			fSplashAlpha -= Time.deltaTime;
			if (fSplashAlpha <= 0) {
				fSplashAlpha = 0;
				iSplashState = 1;
			}
			color.a = fSplashAlpha;
			pFader.gameObject.GetComponent<SpriteRenderer> ().color = color;
			break;
		case 1:
			if (fFaderTime >= 2f) {
				pGameSystem.SetActive (true);
				InitGameSystem ();
				fFaderTime = 1f;
				fSplashAlpha = 1f;
				iSplashState = 2;
			}
			break;
		case 2:
			fSplashAlpha = 0f;
			iSplashState = 4;
			pFader.SetActive (false);
			isSplash = false;
			break;
		}
	}

	void AndroidKeys()
	{
		GameObject map = GameObject.FindGameObjectWithTag ("Map");
		GameObject levels = GameObject.FindGameObjectWithTag ("Levels");
		// Escape in the main menu quits the app. Map and levels steps change state only when an
		// object with that tag is found.
		switch (iState) {
		case 0://MAIN
			Application.Quit ();
			break;
		case 1://MAP
			if (map) {
				map.GetComponent<CMap> ().BackToMainMenu ();
				SetState (STATE_MAIN_MENU);
			}
			break;
		case 2://LEVELS
			if (levels) {
				levels.GetComponent<CLevelIcons> ().BackToMap ();
				SetState (STATE_MAP);
			}
			break;
		case 3://INGAME
			pInGame.GetComponent<CInGame> ().AndroidBackToMainMenu ();
			SetState (STATE_MAIN_MENU);
			break;
		}
	}
	void Update ()
	{	
		// isKey latches so that holding Escape gives one back step per press.
		if (Input.GetKey (KeyCode.Escape)) {
			if (!isKey) {
				isKey = true;
				AndroidKeys ();
			}
		} else {
			isKey = false;
		}

		if (isSplash)
			Splash ();
	}

	/// <summary>
	/// Counts leading levels that have a score and stops at the first locked one; for example,
	/// scores 5, 0, -1 give 2. The count is then saved.
	/// </summary>
	public void SetUnlockedLevels()
	{
		iUnlockedLevels	= 0;
		for(int i=0;i<MAX_LEVELS;i++)
		{	
			if(GetScore(i) != -1 )
				iUnlockedLevels ++;
			else
				break;
		}
		SaveLevelData();
	}

	public int GetUnlockedLevelsID()
	{
		return iUnlockedLevels;
	}

	public int GetMaxLevel()
	{
		return MAX_LEVELS;
	}

	public int GetDiamonds()
	{
		return iDiamonds;
	}

	public int GetMode()
	{
		return iMode;
	}

	public void SetMode(int mode)
	{
		iMode = mode;
		SaveLevelData();
	}

	public void SetDiamonds(int diamonds)
	{
		iDiamonds = diamonds;
		SaveLevelData();
	}

	public void Resume()
	{
	}

	public void PlayLevel(int levelID)
	{
		SaveSettings();
		SetState(STATE_IN_GAME);
		pMainMenu.SetActive(false);
		pInGame.SetActive(true);
		pInGame.GetComponent<CInGame>().PlayLevel(levelID);
	}

	string GetSettingsPath()
	{
		string path = Application.persistentDataPath;
		path += settingsName;
		return path;
	}

	string GetLevelPath()
	{
		string path = Application.persistentDataPath;
		path += levelName;
		return path;
	}

	/// <summary>
	/// A missing file is created and filled with the defaults set in Start. A longer file replaces
	/// the buffer; a shorter one leaves the remaining bytes at their defaults. The file is written
	/// back after loading.
	/// </summary>
	public void LoadLevelData()
	{
		if(!File.Exists(GetLevelPath()))
		{
			FileStream fs = File.Create(GetLevelPath());
			fs.Close();
			SaveLevelData();
		}
		else
		{
			levelData = File.ReadAllBytes(GetLevelPath());

			if(levelData.Length > pLevelData.Length)
				pLevelData = new byte[levelData.Length];
			
			for(int i=0;i<levelData.Length;i++)
				pLevelData[i] = levelData[i];
			
			int unlocked = pLevelData[0];
			int diamondsNum = pLevelData[1];
			int diamond100 = pLevelData[2];
			int mode = pLevelData[3];

			iUnlockedLevels = unlocked;
			iDiamonds = diamondsNum + diamond100*100;
			iMode = mode;

			SaveLevelData();
		}
	}

	public void SaveLevelData()
	{
		int unlocked = 0;
		int diamondsNum = 0;
		// Diamonds are stored as remainder and hundreds; for example, 345 stores 45 in byte 1 and
		// 3 in byte 2.
		int diamond100 = iDiamonds / 100;
		int mode = iMode;

		diamondsNum = iDiamonds - diamond100*100;
		unlocked = iUnlockedLevels;

		pLevelData[0] = (byte)(unlocked);
		pLevelData[1] = (byte)(diamondsNum);
		pLevelData[2] = (byte)(diamond100);
		pLevelData[3] = (byte)(mode);
		File.WriteAllBytes(GetLevelPath(),pLevelData);	
	}

	/// <summary>
	/// When the file exists, the buffer becomes the file's contents, so its length follows the
	/// file.
	/// </summary>
	public void LoadSettings()
	{
		settingsData = new byte[SETTINGS_DATA_SIZE];
		for(int i=0;i<settingsData.Length;i++)
			settingsData[i] = 0;
		if(!File.Exists(GetSettingsPath()))
		{
			FileStream fs = File.Create(GetSettingsPath());
			fs.Close();

			iUnlockedLevels = 1;
			isSound = true;
			isRating = false;
			iHScore = 0;
			SaveSettings();
		}
		else
		{
			settingsData = File.ReadAllBytes(GetSettingsPath());
			if(settingsData[SETTINGS_SOUND_SWITCH] == 1)
				isSound = true;
			else
				isSound = false;

			if(settingsData[SETTINGS_RATE] == 1)
				isRating = true;
			else
				isRating = false;
		}
	}

	public void SaveSettings()
	{
		if(isSound)
			settingsData[SETTINGS_SOUND_SWITCH] = 1;
		else
			settingsData[SETTINGS_SOUND_SWITCH] = 0;

		if(isRating)
			settingsData[SETTINGS_RATE] = 1;
		else
			settingsData[SETTINGS_RATE] = 0;

		File.WriteAllBytes(GetSettingsPath(),settingsData);
	}
}
