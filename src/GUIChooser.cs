#pragma warning disable 0618
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Drasaren.WelEvaluator.Tuner;
using Privaren;

public class GUIChooser : SingletonBehaviour<GUIChooser> {

	// Set Version of the App and bool version
	public static string version = "3.2.1";
	public static bool protectedVersion = true;
	public static string platform = "android";

	// Public GameObjects
	public GameObject signalProccessor;
	public GameObject mainMenu;

	// Private GameObjects
	private Transform rootTrans;
	private Transform gamePlayRoot;
	private GameObject tunerGO;
	private GameObject shopGO;
	private GameObject gamesGO;
	private GameObject metronomeGO;
	private GameObject libraryGO;
	private GameObject privarenGO;
	private GameObject skillTestGO;
	private GameObject ysGamePlayGO;
	private GameObject ysMainScreenGO;
	private GameObject gamePlayLoadingScreenGO;
	private GameObject blackScreenGO;
	private GameObject introGO;

	public static int indexOfSong
	{
		get;
		private set;
	}
	public TunerGUI root { get; set; }
	public ShopWindow shopScript { get; set; }
	public MainMetronome metro { get; set; }
	public Games games { get; set; }
	public MainLibrary lib { get; set; }
	public MainPrivaren ys { get; set; }
	public MainSkillTest skill { get; set; }
	public YSMainGamePlay ysGamePlay { get; set; }
	public YSMainScreen ysMainScreen { get; set; }
	
	// Convetion
	public static Convention conventionLanguage = Convention.English;
	public static bool conventionSharp = true;
	public static int calibrateHz = 440;

	// Type of tool in use
	public enum ToolType {
		None = -1,
		Tuner = 0,
		Shop = 1,
		Games = 2,
		Library = 3,
		Metronome = 4,
		Intro = 5,
		Privaren = 6,
		Songs = 7,
		GamePlay = 8
	};
	private ToolType currentTool = ToolType.None;
	private ToolType prevTool = ToolType.None;
	private ToolType pressedTool = ToolType.None;

	// Distance between tools
	public float scoreWeightOffset;
	public float scoreWeightScale = 1f;
	
	// Voice var
	private bool voiceTuner;
	private bool voiceMetronome;
	private bool voiceLibrary;
	private bool voiceGames;
	private bool voicePrivaren;
	private bool voiceSongs;

	// Awake
	void Awake() {
		RegisterSingleton();
#if !GOOGLEPLAYBUILD
		Instantiate(Resources.Load("GA_SystemTracker"), Vector3.zero, Quaternion.identity);
#endif
		rootTrans = GameObject.FindGameObjectWithTag("Anchor").transform;
		ShowBlackScreen(true);
	}	
	
	// Start
	void Start() {
#if !GOOGLEPLAYBUILD
		SetUpGA();
#endif
		conventionLanguage = (Convention)PlayerPrefs.GetInt("NamingConvention", 0);
		calibrateHz = PlayerPrefs.GetInt("CalibrateHz", 440);
		CheckVoice();
		StartCoroutine(InitMainCoroutine());
	}

	// Update
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (WarningPopUp.warningActive) {
				WarningPopUp.ShowWarningWindow(false, string.Empty, string.Empty);
			} else if (tunerGO != null && tunerGO.activeSelf && TunerGUI.menuActive && root != null) {
				root.ButtonClicked(ButtonScript.Button.OkButton);
			} else if (tunerGO != null && tunerGO.activeSelf && TunerGUI.tuningActive && root != null) {
				root.ButtonClicked(ButtonScript.Button.TuningCloseButton);
			} else if (tunerGO != null && tunerGO.activeSelf && TunerGUI.customActive != 0 && root != null) {
				root.ShowCustomWindow(2);
			} else if (tunerGO != null && tunerGO.activeSelf && TunerGUI.tutorialState != 0 && root != null) {
				root.ButtonClicked(ButtonScript.Button.TutorialCloseButton);
			} else if (tunerGO != null && tunerGO.activeSelf && RateWindow.rateWindowActive && tunerGO.transform.Find("Menu/Rate(Clone)") != null) {
				tunerGO.transform.Find("Menu/Rate(Clone)").GetComponent<RateWindow>().ClosePressed();
			} else if (metronomeGO != null && metronomeGO.activeSelf && metro != null && metro.keyActive) {
				metro.CloseWindow();
			} else if (libraryGO != null && libraryGO.activeSelf && lib != null && lib.menuActive) {
				lib.CloseMenu();
			} else if (gamesGO != null && gamesGO.activeSelf && Games.inPacksMenu && Games.gameType == 7
			           && gamesGO.transform.Find("Menu(Clone)/Custom") != null
			           && gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().unlockPopup.activeSelf) {
				gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().CloseUnlock();
			} else if (gamesGO != null && gamesGO.activeSelf && Games.inPacksMenu && Games.gameType == 7
			           && gamesGO.transform.Find("Menu(Clone)/Custom") != null
			           && gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().gamesMenu.gameObject.activeSelf) {
				gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().CloseGamesButton();
			} else if (gamesGO != null && gamesGO.activeSelf && Games.inPacksMenu && Games.gameType == 7
			           && gamesGO.transform.Find("Menu(Clone)/Custom") != null
			           && gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().setsMenu.gameObject.activeSelf) {
				gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().CloseSetsButton();
			} else if (gamesGO != null && gamesGO.activeSelf && Games.inPacksMenu) {
				gamesGO.transform.Find("Menu(Clone)/Packs").GetComponent<PacksMenu>().ToChooseGame();
				gamesGO.transform.Find("Menu(Clone)/Custom").GetComponent<CustomPackMenu>().ToChooseGame();
			} else if (gamesGO != null && gamesGO.activeSelf && Games.inGame && !Games.activePause && !games.presentScreenGO.activeSelf) {
				games.Pause();
			} else if (gamesGO != null && gamesGO.activeSelf && !Games.inGame && Games.activePause && games.winScreenGO.activeSelf) {
				games.ToMainMenu();
			} else if (gamesGO != null && gamesGO.activeSelf && !Games.inGame && Games.activePause && !games.presentScreenGO.activeSelf) {
				games.Continue();	
			} else {
				Application.Quit();
			}
		}
	}

    public void CheckVoice()
    {
        voiceTuner = (PlayerPrefs.GetInt("Voice_Tuner", 0) == 1);
        voiceMetronome = (PlayerPrefs.GetInt("Voice_Metronome", 0) == 1);
        voiceLibrary = (PlayerPrefs.GetInt("Voice_Library", 0) == 1);
        voiceGames = (PlayerPrefs.GetInt("Voice_Games", 0) == 1);
        voicePrivaren = (PlayerPrefs.GetInt("Voice_Privaren", 0) == 1);
        voiceSongs = (PlayerPrefs.GetInt("Voice_Songs", 0) == 1);
    }

	// Get current Tool
	public ToolType GetTool() {
		return currentTool;
	}
	
	// Get pressed Tool
	public ToolType GetPressedTool() {
		return pressedTool;
	}

	private IEnumerator InitMainCoroutine() {
		yield return new WaitForSeconds(0.25f);
		InitMain();
		yield return new WaitForSeconds(5f);
        GameObject sc = null;
        if (shopScript == null)
        {
            sc = Instantiate(Resources.Load("Prefabs/Root/ShopChecker"), Vector3.zero, Quaternion.identity) as GameObject;
        }
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(shopScript == null && sc != null)
		{
        	shopScript = sc.GetComponent<ShopWindow>();
		}
	}
	
	// Init First Load
	private void InitMain() {
		TranslateApp();
		mainMenu.SetActive(true);
		HotSpotChecker.FirstTime();
		bool carousel = !(PlayerPrefs.GetInt("firstCarosel", 0) == 0);
		signalProccessor.SetActive(true);
		if (!carousel) {
			PlayerPrefs.SetInt("firstCarosel", 1);
			PlayerPrefs.Save();
			introGO = Instantiate(Resources.Load("Prefabs/Anchor/Intro"), Vector3.zero, Quaternion.identity) as GameObject;
			introGO.transform.parent = rootTrans;
			introGO.transform.localScale = new Vector3(1, 1, 1);
			introGO.gameObject.SetActive(true);
		} else {
			InitTuner();
			PlayVoice();
		}
		ShowBlackScreen(false);
		BlockRotation();
		if (PlayerPrefs.GetInt("NewVersion245", 0) == 0) {
			InitShop();
        }
    }
    
    private void InitShop()
    {
        StartCoroutine(ShopCheck());
    }

	private IEnumerator ShopCheck()
	{
		yield return new WaitForSeconds(7f);
        GameObject sc = null;
        if (shopScript == null)
        {
            sc = Instantiate(Resources.Load("Prefabs/Root/ShopChecker"), Vector3.zero, Quaternion.identity) as GameObject;
        }
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(shopScript == null && sc != null)
		{
        	shopScript = sc.GetComponent<ShopWindow>();
		}
	}

	// SetUp GameAnalyze
	private void SetUpGA() {
		GA.SettingsGA.Build = version;
		GA.SettingsGA.GameKey =   "YOUR_GA_GAME_KEY";
		GA.SettingsGA.SecretKey = "YOUR_GA_SECRET_KEY";
		GA.SettingsGA.ApiKey =    "YOUR_GA_API_KEY";
    }

	// Load Localization
	private void TranslateApp() {
        string selectedLanguage = Application.systemLanguage.ToString();

        switch (selectedLanguage)
        {
            case "English": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Russian": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "German": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "French": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Spanish": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Japanese": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Korean": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Chinese": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
			case "Portuguese": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            case "Italian": Localization.Load((TextAsset)Resources.Load("Localization/" + selectedLanguage)); Localization.language = selectedLanguage; break;
            default: Localization.Load((TextAsset)Resources.Load("Localization/English")); Localization.language = "English"; break;
        }
	}
	
	// On Slider Change Convention
	public void OnSliderChangeConvention(int index) {
		switch (index) {
		case 0: conventionLanguage = Convention.English; break;
		case 1: conventionLanguage = Convention.French; break;
		case 2: conventionLanguage = Convention.German; break;
		case 3: conventionLanguage = Convention.NeoLatin; break;
		case 4: conventionLanguage = Convention.Russian; break;
		case 5: conventionLanguage = Convention.Korean; break;
		case 6: conventionLanguage = Convention.KoreanRomanji; break;
		case 7: conventionLanguage = Convention.Japanese; break;
		case 8: conventionLanguage = Convention.JapaneseRomanji; break;
		default: break;
		} PlayerPrefs.SetInt("NamingConvention", (int)conventionLanguage);
		root.OnConventionChange();
	}
	
	// Black screen
	void ShowBlackScreen(bool show) {
		if (show) {
			if (blackScreenGO == null) {
				blackScreenGO = Instantiate(Resources.Load("Prefabs/Anchor/Black"), Vector3.zero, Quaternion.identity) as GameObject;
				blackScreenGO.transform.parent = rootTrans;
				blackScreenGO.transform.localScale = Vector3.one;
				blackScreenGO.transform.localPosition = Vector3.zero;
			} else {
				blackScreenGO.SetActive(true);
			}
		} else {
			blackScreenGO.SetActive(false);
		}
	}
	
	// Disable Tuner Tool
	private void DisableToolTuner(ToolType tool) {
		if (tool != ToolType.Tuner) {
			if (tunerGO != null && tunerGO.activeSelf) {
				tunerGO.SetActive(false);
			}
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Tuner;
			if (tunerGO != null && signalProccessor != null && !signalProccessor.activeSelf) {
				root.tunerHistory.StartRecording();
			}
			if (tunerGO != null) {
				if (!tunerGO.activeSelf) {
					tunerGO.SetActive(true);
				}
			} else {
				StartCoroutine(LoadTuner());
			}
		}
	}	

	// Disable Games Tool
	private void DisableToolGames(ToolType tool) {
		if (tool != ToolType.Games) {
			if (gamesGO != null && gamesGO.activeSelf) {
				if (games != null) {
					if (currentTool != ToolType.Tuner) {
						games.ToMainMenu();
					} else {
						games.ToMainMenuHiden();
					}
				}
				GameObject go;
				go = gamesGO.transform.Find("Menu(Clone)/Packs").gameObject;
				go.SetActive(false);
				go = gamesGO.transform.Find("Menu(Clone)/Custom").gameObject;
				go.SetActive(false);
				go = gamesGO.transform.Find("Menu(Clone)/ChooseGame/Game").gameObject;
				go.SetActive(true);
				gamesGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Games;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (gamesGO != null) {
				if (!gamesGO.activeSelf) {
					GameObject go;
					go = gamesGO.transform.Find("Menu(Clone)/ChooseGame").gameObject;
					go.SetActive(true);
					gamesGO.SetActive(true);				
				}
			} else {
				StartCoroutine(LoadGames());
			}
		}
	}
	
	// Disable Shop Tool
	private void DisableToolShop(ToolType tool, int shopTab) {
		if (tool != ToolType.Shop) {
			if (shopGO != null && shopGO.activeSelf) {
				shopGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Shop;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (shopGO != null) {
				if (!shopGO.activeSelf) {
					shopGO.SetActive(true);
					ShopWindowUI swui = shopGO.gameObject.GetComponent<ShopWindowUI>();
					if (swui != null) {
						if (shopTab == 0) {
							swui.Tab1Pressed();
						} else if (shopTab == 1) {
							swui.Tab2Pressed();
						}
					}
				}
			} else {
				StartCoroutine(LoadShop(shopTab));
			}
		}
	}
	
	// Disable Metronome Tool
	private void DisableToolMetronome(ToolType tool) {
		if (tool != ToolType.Metronome) {
			if (metronomeGO != null && metronomeGO.activeSelf) {
				metronomeGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Metronome;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (metronomeGO != null) {
				if (!metronomeGO.activeSelf) {
					metronomeGO.SetActive(true);
				}
			} else {
				StartCoroutine(LoadMetronome());
			}
		}
	}
	
	// Disable Liblary Tool
	private void DisableToolLibrary(ToolType tool) {
		if (tool != ToolType.Library) {
			if (libraryGO != null && libraryGO.activeSelf) {
				libraryGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Library;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (libraryGO != null) {
				if (!libraryGO.activeSelf) {
					libraryGO.SetActive(true);
				}
			} else {
				StartCoroutine(LoadLibrary());
			}
		}
	}
	
	// Disable Privaren Tool
	private void DisableToolPrivaren(ToolType tool) {
		if (tool != ToolType.Privaren) {
			if (privarenGO != null && privarenGO.activeSelf) {
				privarenGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Privaren;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (privarenGO != null) {
				if (!privarenGO.activeSelf) {
					privarenGO.SetActive(true);
				}
			} else {
				StartCoroutine(LoadPrivaren());
			}
		}
	}

	// Disable Skill Test Tool
	private void DisableToolSkillTest(ToolType tool) {
		if (tool != ToolType.Songs) {
			if (skillTestGO != null && skillTestGO.activeSelf) {
				skillTestGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.Songs;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (skillTestGO != null) {
				if (!skillTestGO.activeSelf) {
					skillTestGO.SetActive(true);
				}
			} else {
				StartCoroutine(LoadSkillTest());
			}
		}
	}
	
	// Disable GamePlay Tool
	private void DisableToolGamePlay(ToolType tool) {
		if (tool != ToolType.GamePlay) {
			if (ysGamePlayGO != null && ysGamePlayGO.activeSelf) {
				(rootTrans.parent).GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
				Screen.orientation = ScreenOrientation.Portrait;
				mainMenu.SetActive(true);
				ysMainScreenGO.SetActive(false);
				ysGamePlayGO.SetActive(false);
			}
		} else if (currentTool != tool) {
			currentTool = ToolType.GamePlay;
			if (signalProccessor != null && signalProccessor.activeSelf && root != null) {
				root.tunerHistory.StopRecording();
			}
			if (ysGamePlayGO != null) {
				if (!ysGamePlayGO.activeSelf) {
					StartCoroutine(NotFirstTimeOpen());
				}
			} else {
				StartCoroutine(LoadGamePlay());
			}
		}
	}

	// Disable Tool (Last parts)
	private void DisableToolLastPart() {
		if (currentTool == ToolType.Tuner) {
			if (signalProccessor != null && root != null) {
				if (games != null && games.diagrams != null && games.diagrams.guitarSignalProcessor != null) {
					games.SignalSinkRemove();
					StartCoroutine(StartTunerRecording(true));
				} else {
					StartCoroutine(StartTunerRecording(false));
				}
			}
		}
	}

	// Start Tuner Recording Corou
	private IEnumerator StartTunerRecording(bool addSink) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (root != null) {
			if (root.gameObject.activeSelf) {
				if (addSink) {
					root.tunerHistory.SignalSinkAdd();
				}
				root.tunerHistory.StartRecording();
			}
		}
	}
	
	private void DisableTool(ToolType tool, int shopTab = 0) {
		prevTool = currentTool;
		pressedTool = tool;
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry(string.Empty + tool + "IsOpen");

		if (currentTool == ToolType.GamePlay && tool != ToolType.GamePlay) {
			ShowBlackScreen(true);
			(rootTrans.parent).GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
			Screen.orientation = ScreenOrientation.Portrait;
			StartCoroutine(DisableCoroutine(tool, 0.2f, shopTab));
		} else {
			StartCoroutine(DisableCoroutine(tool, 0, shopTab));
		}
	}

	// Disable Tool (With corou)
	private IEnumerator DisableCoroutine(ToolType tool, float time, int shopTab = 0) {
		yield return new WaitForSeconds(time);
		DisableToolTuner(tool);
		DisableToolGames(tool);
		DisableToolShop(tool, shopTab);
		DisableToolMetronome(tool);
		DisableToolLibrary(tool);
		DisableToolPrivaren(tool);
		DisableToolSkillTest(tool);
		DisableToolGamePlay(tool);
		if (time != 0) {
			ShowBlackScreen(false);
		} DisableToolLastPart();
		PlayVoice();
	}

	// Play current voice
	private void PlayVoice() { 
		if (Localization.language != "English") {
			return;
        }

		if (VoicePlayer.isVoice) {
			VoicePlayer.isVoice = false;
		}

		StartCoroutine(PlayVoiceCoroutine());
	}

	// Play current voice (form Corou)
	private IEnumerator PlayVoiceCoroutine() {
		yield return new WaitForSeconds(0.5f);
		if (voiceTuner == false) {
			if (currentTool == ToolType.Tuner || currentTool == ToolType.None) { 
				voiceTuner = true;
				PlayerPrefs.SetInt("Voice_Tuner", 1);
				PlayerPrefs.Save();
				VoicePlayer.index = 0;
				VoicePlayer.wait = 1;
				StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
				yield break;
			}
		} if (voiceMetronome == false && currentTool == ToolType.Metronome) { 
			voiceMetronome = true;
			PlayerPrefs.SetInt("Voice_Metronome", 1);
			PlayerPrefs.Save();
			VoicePlayer.index = 1;
			VoicePlayer.wait = 1;
			StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
		} else if (voiceLibrary == false && currentTool == ToolType.Library) {
			voiceLibrary = true;
			PlayerPrefs.SetInt("Voice_Library", 1);
			PlayerPrefs.Save();
			VoicePlayer.index = 2;
			VoicePlayer.wait = 1;
			StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
		} else if (voiceGames == false && currentTool == ToolType.Games) {
			voiceGames = true;
			PlayerPrefs.SetInt("Voice_Games", 1);
			PlayerPrefs.Save();
			VoicePlayer.index = 3;
			VoicePlayer.wait = 1;
			StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
		} else if (voicePrivaren == false && currentTool == ToolType.Privaren) {
			voicePrivaren = true;
			PlayerPrefs.SetInt("Voice_Privaren", 1);
			PlayerPrefs.Save();
			VoicePlayer.index = 4;
			VoicePlayer.wait = 1;
			StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
		} else if (voiceSongs == false && currentTool == ToolType.Songs) {
			voiceSongs = true;
			PlayerPrefs.SetInt("Voice_Songs", 1);
			PlayerPrefs.Save();
			VoicePlayer.index = 5;
			VoicePlayer.wait = 1;
			StartCoroutine(AdditiveSceneLoadHelper.LoadLevelAdditiveAsync("VoiceStuff", 1));
		}
	}
	
	// Actions  
	public void OpenTuner() {
		DisableTool(ToolType.Tuner);
	}
	
	private void InitTuner() {
		currentTool = ToolType.Tuner;
		tunerGO = Instantiate(Resources.Load("Prefabs/Anchor/Tuner"), Vector3.zero, Quaternion.identity) as GameObject;
		tunerGO.transform.parent = rootTrans;
		tunerGO.transform.localScale = Vector3.one;
		tunerGO.transform.localPosition = Vector3.zero;
		root = tunerGO.GetComponent<TunerGUI>();
	}

	private IEnumerator LoadTuner() {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		InitTuner();
		ShowBlackScreen(false);
	}
	public GameObject GetTuner() {
		return tunerGO;
	}		

	public void CloseShop() {
		DisableTool(prevTool);
	}

	public void OpenShop() {
		DisableTool(ToolType.Shop);
	}

	public void OpenShopTab(int tab) {
		DisableTool(ToolType.Shop, tab);
		rootTrans.Find("MainMenu").GetComponent<MainMenu>().Disable();
	}

	private IEnumerator LoadShop(int tab) {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        GameObject sc = null;
        if (shopScript == null)
        {
            sc = Instantiate(Resources.Load("Prefabs/Root/ShopChecker"), Vector3.zero, Quaternion.identity) as GameObject;
        }
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(shopScript == null && sc != null)
		{
        	shopScript = sc.GetComponent<ShopWindow>();
		}
		yield return new WaitForSeconds(0.5f);
		shopGO = Instantiate(Resources.Load("Prefabs/Anchor/Shop"), Vector3.zero, Quaternion.identity) as GameObject;
		shopGO.transform.parent = rootTrans;
		shopGO.transform.localPosition = Vector3.zero;
		shopGO.transform.localScale = Vector3.one;
		yield return new WaitForEndOfFrame();
		if(shopScript != null)
		{
			shopScript.ShowShopWindow(tab);
		}
		ShowBlackScreen(false);
	}

	public GameObject GetShop() {
        return shopGO;
    }

	public void OpenGames() {
		DisableTool(ToolType.Games);
	}
	
	private IEnumerator LoadGames() {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		gamesGO = rootTrans.Find("Games").gameObject;
		GameObject go;
		go = Instantiate(Resources.Load("Prefabs/Anchor/Games/InGame"), Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = gamesGO.transform;
		go.transform.localPosition = Vector3.zero; 
		go.transform.localScale = Vector3.one;
		games = go.GetComponent<Games>();
		go = Instantiate(Resources.Load("Prefabs/Anchor/Games/Menu"), Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = gamesGO.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		PacksMenu packsM = go.transform.Find("Packs").GetComponent<PacksMenu>();
		packsM.SetGamesScript(games); games.SetPackScript(packsM);
		CustomPackMenu customPackM = go.transform.Find("Custom").GetComponent<CustomPackMenu>();
		customPackM.SetGamesScript(games);
		ShowBlackScreen(false);
	}

	public GameObject GetGames() {
		return gamesGO;
	}

	public void OpenMetronome() {
		HotSpotChecker.Recalculate(RedDots.Metronome);
		DisableTool(ToolType.Metronome);
	}
	
	private IEnumerator LoadMetronome() {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		metronomeGO = Instantiate(Resources.Load("Prefabs/Anchor/Metronome"), Vector3.zero, Quaternion.identity) as GameObject;
		metronomeGO.transform.parent = rootTrans;
		metronomeGO.transform.localPosition = Vector3.zero;
		metronomeGO.transform.localScale = Vector3.one;
		metro = metronomeGO.transform.Find("UI/Center").GetComponent<MainMetronome>();
		ShowBlackScreen(false);
	}

	public GameObject GetMetronome() {
		return metronomeGO;
	}

	public void OpenLibrary() {
		HotSpotChecker.Recalculate(RedDots.Library);
		DisableTool(ToolType.Library);
	}

	private IEnumerator LoadLibrary() {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		libraryGO = Instantiate(Resources.Load("Prefabs/Anchor/Library"), Vector3.zero, Quaternion.identity) as GameObject;
		libraryGO.transform.parent = rootTrans;
		libraryGO.transform.localPosition = Vector3.zero;
		libraryGO.transform.localScale = Vector3.one;
		lib = libraryGO.GetComponent<MainLibrary>();
		ShowBlackScreen(false);
	}
	
	public GameObject GetLibrary() {
		return libraryGO;
	}
	
	public void OpenPrivaren() {
		HotSpotChecker.Recalculate(RedDots.Privaren);
		DisableTool(ToolType.Privaren);
		rootTrans.Find("MainMenu").GetComponent<MainMenu>().Disable();
	}
	
	private IEnumerator LoadPrivaren() {
		ShowBlackScreen(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		privarenGO = Instantiate(Resources.Load("Prefabs/Anchor/Privaren"), Vector3.zero, Quaternion.identity) as GameObject;
		privarenGO.transform.parent = rootTrans;
		privarenGO.transform.localPosition = Vector3.zero;
		privarenGO.transform.localScale = Vector3.one;
		ys = privarenGO.GetComponent<MainPrivaren>();
		ShowBlackScreen(false);
	}

	public GameObject GetPrivaren() {
		return privarenGO;
	}
	
	public void OpenSkillTest() {
		HotSpotChecker.Recalculate(RedDots.SkillTest);
		DisableTool(ToolType.Songs);
		rootTrans.Find("MainMenu").GetComponent<MainMenu>().Disable();
	}
	
	private IEnumerator LoadSkillTest() {
		yield return new WaitForEndOfFrame();
	}

	public GameObject GetSkillTest() {
		return skillTestGO;
	}
	
	public void CloseGamePlay(ToolType tType) {
		if (gamePlayLoadingScreenGO != null) {
			gamePlayLoadingScreenGO.SetActive(true);
		} StartCoroutine(CloseGP(tType));
	}

	private IEnumerator CloseGP(ToolType tType) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		(rootTrans.parent).GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (tType == ToolType.Songs) {
			OpenSkillTest();
		} else {
			OpenPrivaren();
		} yield return new WaitForEndOfFrame();
		if (gamePlayLoadingScreenGO != null) {
			gamePlayLoadingScreenGO.SetActive(false);
		}
	}

	public void OpenGamePlay(int index) {
		indexOfSong = index;
		DisableTool(ToolType.GamePlay);
	}

	private IEnumerator LoadGamePlay() {
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator NotFirstTimeOpen() {
        yield return new WaitForEndOfFrame();
	}

	// Download Song By Index
	private IEnumerator DownloadingSong() {
		yield return new WaitForSeconds(0.1f);
	}
	
	// Get Game Play
	public GameObject GetGamePlay() {
		return ysGamePlayGO;
	}

	// Block Auto Rotate
	private void BlockRotation() {
		#if UNITY_ANDROID && !UNITY_EDITOR
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Screen.orientation = ScreenOrientation.Portrait;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			StartCoroutine(AutoRotationAndroidCoroutine());
		#endif
	}
	
	// Just stupid crutch for Android
	private IEnumerator AutoRotationAndroidCoroutine() {
		yield return new WaitForSeconds(1);
		Screen.orientation = ScreenOrientation.Portrait;
		StartCoroutine(AutoRotationAndroidCoroutine());
	}
}
