/*
 * Runs the app's screen navigation. The static currentMenu, currentSecondaryMenu and previousMenu
 * record where the user is. ProcessMenu, ProcessSecondaryMenu and ProcessSong switch screens by
 * hiding the main screens and loading prefabs from Resources into fixed panels through
 * Instantiator, which creates each screen once and afterwards only toggles it. Awake subscribes
 * these handlers to static events of other UI classes, and OnDestroy removes the same set. The
 * Escape key and the back button both go through BackOrEscapePressed, which either raises a static
 * event so the open popup or screen closes itself, or navigates; gameplay opens and closes through
 * frame-timed coroutines that switch orientation and load a scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class GUIStarterAndLoader : SingletonBehaviour<GUIStarterAndLoader>{
	#region Events

	/// <summary>
	/// The main screen last chosen; the back handler and the settings handlers branch on it.
	/// ShowIntroOrTuner sets it to Intro or None at startup, and the navigation methods overwrite
	/// it.
	/// </summary>
	public static GlobalState.MainScreens currentMenu = GlobalState.MainScreens.None;
	/// <summary>
	/// The sub-screen within currentMenu. ProcessMenu resets it to None on every call, and
	/// ProcessSong sets it to Songs_Loading until DownloadingSong finishes.
	/// </summary>
	public static GlobalState.SecondaryScreens currentSecondaryMenu;
	/// <summary>
	/// Takes the outgoing currentMenu value just before each change in ProcessMenu, ProcessSong and
	/// CloseGP; the shop's back navigation returns to it.
	/// </summary>
	public static GlobalState.MainScreens previousMenu = GlobalState.MainScreens.None;


	public static bool topBarVisible = true;
	public static bool bottomBarVisible = true;

	/// <summary>
	/// Index into SongDataManager's SyllabusSongs. The loading coroutines read it only after their
	/// waits, so it holds the value from the latest OpenGamePlay call.
	/// </summary>
	public static int indexOfSong;


	/// <summary>
	/// Chooses the top-bar title when tuner settings open: "tuningList" when set, "settingsMenu"
	/// otherwise.
	/// </summary>
	public static bool openSecondScreenInSettings;

	/************************************************* ACTIONS-EVENTS-DELEGATIONS ('Targets') ***********************************************/

	public delegate void GUIStarterAndLoader_Callback();
	public delegate void GUIStarterAndLoader_Callback<T>(T parameter);
	public delegate void GUIStarterAndLoader_Callback<S, T>(S parapeter1, T parameter2);

	/// <summary>
	/// Raised first in DisableAllOtherMainScreens, before this class hides the main screen objects
	/// it owns.
	/// </summary>
	public static event GUIStarterAndLoader_Callback OnCloseAllScreens;

	//For closing different screens
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Permission;

	/// <summary>
	/// Each Escape event below is raised only by BackOrEscapePressed, at most one per key press.
	/// The subscriber does the closing, pausing or unpausing; this class only chooses which event
	/// fires.
	/// </summary>
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Warning;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Rate;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Pro;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Popup;

	/// <summary>
	/// Picked from the static Games flags while a mini-game screen is open.
	/// </summary>
	public static event GUIStarterAndLoader_Callback OnEscapePressed_CloseMiniGame;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_PauseMiniGame;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_UnPauseMiniGame;

	/// <summary>
	/// Picked from currentSecondaryMenu while currentMenu is Gameplay.
	/// </summary>
	public static event GUIStarterAndLoader_Callback OnEscapePressed_CloseGameplay;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_PauseGameplay;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_UnPauseGameplay;

	/// <summary>
	/// Shared by the metronome, library and shop settings screens; BackOrEscapePressed resets the
	/// top bar before raising it.
	/// </summary>
	public static event GUIStarterAndLoader_Callback OnEscapePressed_Settings;
	public static event GUIStarterAndLoader_Callback OnEscapePressed_TunerSettings;

	/// <summary>
	/// Carries the secondary screen that should close, usually the outgoing value of
	/// currentSecondaryMenu.
	/// </summary>
	public static event GUIStarterAndLoader_Callback<GlobalState.SecondaryScreens> OnCloseOneScreen;

	/// <summary>
	/// Sets the top bar from a string key and an icon value; icons are combined with the |
	/// operator, as in Gear|FlatSharp. An empty key is passed when leaving a screen.
	/// </summary>
	public static event GUIStarterAndLoader_Callback<string,GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	/// <summary>
	/// Once true, no rate or tuned popup is armed or shown again for the life of this object.
	/// </summary>
	private bool onlyOnePopupToShow;
	/// <summary>
	/// Armed by ShowPopupWhenTuningIsDone and acted on by TunerIsReadyToShowPopup, which shows the
	/// popup and sets onlyOnePopupToShow.
	/// </summary>
	private bool readyToRate;
	private bool readyToYSTuned;
	#endregion

	#region Variables
	
	public float scoreWeightOffset;
	public float scoreWeightScale = 1;

	/// <summary>
	/// All paths are relative to a Resources folder and given without a file extension, as
	/// Resources.Load expects.
	/// </summary>
	private const string resources_backgroundPath = "PrefabsUGUI/Background/";
	private const string defaultBackgroundPath = "PrefabsUGUI/Background/DefaultBackground";
	private const string privarenBackgroundPath = "PrefabsUGUI/Background/YSBackground";
	
	private const string resources_fullScreenPath = "PrefabsUGUI/Main/Fullscreen/";
	private const string introMainPath = "PrefabsUGUI/Main/Fullscreen/IntroScreen";
	private const string privarenFullScreenPath = "PrefabsUGUI/Main/Fullscreen/PrivarenScreenCarousel";
	private const string inGameFullScreenPath = "PrefabsUGUI/Main/Fullscreen/InMiniGameScreen";
	
	private const string resources_mainPath = "PrefabsUGUI/Main/2Parts_Bottom/";
	private const string tunerMainPath = "PrefabsUGUI/Main/2Parts_Bottom/TunerMain";
	private const string gamesMainPath = "PrefabsUGUI/Main/2Parts_Bottom/GamesMain";
	private const string gamesLevelsMainPath = "PrefabsUGUI/Main/2Parts_Bottom/LevelsMain";
	private const string gamesCustomMainPath = "PrefabsUGUI/Main/2Parts_Bottom/GamesCustomMain";
	private const string metronomeMainPath = "PrefabsUGUI/Main/2Parts_Bottom/MetronomeMain";
	private const string songsMainPath = "PrefabsUGUI/Main/2Parts_Bottom/SongsMain";
	private const string libraryMainPath = "PrefabsUGUI/Main/2Parts_Bottom/LibraryMain";
	private const string shopMainPath = "PrefabsUGUI/Main/2Parts_Bottom/ShopMain";
	private const string shopMainScrollPath = "PrefabsUGUI/Main/2Parts_Bottom/ShopMainScroll";

	
	private const string resources_SettingsPath = "PrefabsUGUI/Settings/";
	private const string settingsLibraryPath = "PrefabsUGUI/Settings/LibrarySettings";
	private const string settingsMetronomePath = "PrefabsUGUI/Settings/MetronomeSettings";
	private const string settingsTunerPath = "PrefabsUGUI/Settings/TunerSettings";
	private const string settingsShopPath = "PrefabsUGUI/Settings/ShopSettings";
	private const string settingsLoadSetPath = "PrefabsUGUI/Settings/GamesCustomLoadSettings";
	private const string settingsTypeSetPath = "PrefabsUGUI/Settings/GamesCustomTypeSettings";

	
	private const string resources_songsPath = "PrefabsUGUI/Songs/";
	private const string songsLoadingPath = "PrefabsUGUI/Songs/LoadingSong";
	private const string songsEndPath = "PrefabsUGUI/Songs/EndSong";
	private const string songsPausePath = "PrefabsUGUI/Songs/PauseSong";
	private const string songsPlayPath = "PrefabsUGUI/Songs/PlaySong";

	
	private const string resources_2PartsTopPath = "PrefabsUGUI/Main/2Parts_Top/";
	private const string tunerTopPath = "PrefabsUGUI/Main/2Parts_Top/TunerTop";	
	private const string gamesTopPath = "PrefabsUGUI/Main/2Parts_Top/GamesTop";
	private const string gamesLevelsTopPath = "PrefabsUGUI/Main/2Parts_Top/LevelsTop";
	private const string gamesCustomTopPath = "PrefabsUGUI/Main/2Parts_Top/GamesCustomTop";
	private const string metronomeTopPath = "PrefabsUGUI/Main/2Parts_Top/MetronomeTop";
	private const string songsTopPath = "PrefabsUGUI/Main/2Parts_Top/SongsTop";
	private const string libraryTopPath = "PrefabsUGUI/Main/2Parts_Top/LibraryTop";
	private const string shopTopPath = "PrefabsUGUI/Main/2Parts_Top/ShopTop";
	private const string toolsMainPath = "PrefabsUGUI/Main/2Parts_Bottom/ToolsMain";

	/// <summary>
	/// Loaded under the child named "Empty" of the Android top menu panel, before the top and
	/// bottom menus.
	/// </summary>
	private const string settingsAndroidEmptyPath = "PrefabsUGUI/Settings/EmptyAndroidSettings";

	private const string resources_mainMenuPath = "PrefabsUGUI/MainMenu/";
	private const string mainMenuiOSBottomPath = "PrefabsUGUI/MainMenu/BottomMainMenu_iOS";
	private const string mainMenuiOSTopPath = "PrefabsUGUI/MainMenu/TopMainMenu_iOS";
	private const string topMainMenuAndroidMobilePath = "PrefabsUGUI/MainMenu/TopMainMenu_Android";
	private const string bottomMainMenuAndroidPath = "PrefabsUGUI/MainMenu/BottomMainMenu_Android";
	
	private const string resources_popupPath = "PrefabsUGUI/Popup/";
	private const string warningPopupPath = "PrefabsUGUI/Popup/Warning";
	private const string yesAndNoPopupPath = "PrefabsUGUI/Popup/YesAndNo";
	private const string promodePopupPath = "PrefabsUGUI/Popup/PromodeTutorial";
	private const string savePopupPath = "PrefabsUGUI/Popup/SavePopup";
	private const string rateGatePopupPath = "PrefabsUGUI/Popup/RateGate";
	private const string ysAllTunedPopupPath = "PrefabsUGUI/Popup/YSTuned";
	private const string PermissionPopupPath = "PrefabsUGUI/Popup/PermissionPopup";

	// iOS Main Menu 

	public Transform panel_iOS_MainMenu;

	//Android Main Menu

	public Transform panel_Android_TopMainMenu;
	public Transform panel_Android_BottomMainMenu;

	// Screen Panels

	public Transform panel_Background;
	/// <summary>
	/// Parent of almost every screen, settings prefab and the rate and tuned popups, including
	/// prefabs whose paths sit under 2Parts_Bottom.
	/// </summary>
	public Transform panel_Fullscreen;

	public Transform panel_1Part;
	public Transform panel_2Parts_Top;
	public Transform panel_2Parts_Bottom;	

	/// <summary>
	/// Parent of the warning, save, permission and promode popups made in InstantiatePopups.
	/// </summary>
	public Transform panel_Popup;

	// Instantiated Objects


	// Background
	private GameObject backgroundDefault_GO;




	// Main Menu
	private GameObject mainMenuAndroidTop_GO;
	private GameObject mainMenuAndroidBottom_GO;
	private GameObject mainMenuiOSTop_GO;
	private GameObject mainMenuiOSBottom_GO;
	//FullScreen
	private GameObject introMain_GO;

	//Top Main Menu
	private GameObject tunerTop_GO;
	/// <summary>
	/// Each _GO field holds the one instance Instantiator made for its path. It stays null until
	/// that screen is first opened and is then reused.
	/// </summary>
	private GameObject tunerMain_GO;	

	private GameObject privarenFullScreen_GO;

	private GameObject toolsMain_GO;

	private GameObject gamesTop_GO;
	private GameObject gamesMain_GO;
	private GameObject gamesLevelsTop_GO;
	private GameObject gamesLevelsMain_GO;
	private GameObject gamesCustomTop_GO;
	private GameObject gamesCustomMain_GO;
	private GameObject inGameFullScreen_GO;

	private GameObject metronomeTop_GO;
	private GameObject metronomeMain_GO;

	private GameObject libraryTop_GO;
	private GameObject libraryMain_GO;

	private GameObject songsTop_GO;
	private GameObject songsMain_GO;

	private GameObject shopTop_GO;
	private GameObject shopMain_GO;


	


	// Popups
	private GameObject popupWarning_GO;
	private GameObject promodePopup_GO;
	private GameObject popupSave_GO;
	private GameObject rateGate_GO;
	private GameObject ysAllTuned_GO;
	private GameObject popupPermission_GO;
	private GameObject settingAndroidEmpty_GO;

	//Settings
	private GameObject settingsLibrary_GO;
	private GameObject settingsMetronome_GO;
	private GameObject settingsTuner_GO;	
	private GameObject settingsShop_GO;
	private GameObject settingsLoadSet_GO;
	private GameObject settingsTypeSet_GO;


	/// <summary>
	/// Gameplay objects survive after a song ends so NotFirstTimeOpen can reuse them. songs3D_GO is
	/// found by tag in the loaded scene, not instantiated here.
	/// </summary>
	private GameObject songsLoading_GO;
	private GameObject songsPause_GO;
	private GameObject songs3D_GO;
	private GameObject songsEnd_GO;
	private GameObject songsPlay_GO;

	///** Script for Shops window **/
	[HideInInspector] public ShopWindow shopScript;

	#endregion

	#region MONO-BEHAVIOURS

	/// <summary>
	/// RegisterSingleton runs first so other code can reach the instance during startup. Each
	/// subscription below has a matching removal in OnDestroy; a static event keeps a reference to
	/// its handler, so an unmatched one would outlive this object.
	/// </summary>
	void Awake() {
		RegisterSingleton();	

		// Creates one instance of a Resources prefab at the origin each time Awake runs.
		Object.Instantiate(Resources.Load("GameAnalytics"), Vector3.zero, Quaternion.identity);

		// Every source below reports a main screen, and all of them go through ProcessMenu.
		MainMenuButton_Android.OnPressed += ProcessMenu;

		MainMenuButton_iOS.OnPressed += ProcessMenu;

		ToolsMain.OnPressed += ProcessMenu;

		LevelsMenu.OnPressedMain += ProcessMenu;

		TuningListItem.OnShopOpen += ProcessMenu;

		ShortTuningList.OnToShop += ProcessMenu;

		Games.OnOpenShop += ProcessMenu;

		YSTuned.OnOpenScreen += ProcessMenu;

		// Sources that report a sub-screen go through ProcessSecondaryMenu instead.
		GamesMenu.OnPressedToSubMenus += ProcessSecondaryMenu;

		LevelsMenu.OnPressedSecondary += ProcessSecondaryMenu;

		Games.OnCloseMiniGame += ProcessSecondaryMenu;

		GamesCustomWindow.OnStartMinigamePressed += ProcessSecondaryMenu;

		CustomPackMenu.OnPressedSecondary += ProcessSecondaryMenu;

		SettingsButton.OnPressed += InstatntiateProperSettings;

		SettingsButton.OnClose += DisableProperSettings;

		// The on-screen back button takes the same path as the Escape key.
		BackButton.OnPressed += BackOrEscapePressed;

		MainSongs.OnSongPressed += ProcessSong;

		// Closing the intro runs ShowIntroOrTuner again. showCarosel was cleared when the intro
		// opened, so the second run builds the main menu.
		IntroMain.OnIntroClosePressed += ShowIntroOrTuner;

		// A completed tuning only arms a popup; the popup appears once the tuner reports it is not
		// busy.
		TunerHistory.OnAllStringsTuned += ShowPopupWhenTuningIsDone;

		TunerHistory.OnTunerIsNotBusyToShowPopup += TunerIsReadyToShowPopup;

		// AskPermission asks for audio recording, and the answer returns through RequestCallback
		// to PermissionGranted.
		NoodlePermissionGranter.RequestCallback += PermissionGranted;
		PermissionPopup.OnOk += AskPermission;

		// Dropping the reference lets the next tuner settings request build a new instance.
		ShopWindow.OnDestroyTuningList += DestroyTunerSettings;
	}

	void OnDestroy() {

		/************************************************* EVENT UN-REGISTERING **********************************************/

		MainMenuButton_Android.OnPressed -= ProcessMenu;
		MainMenuButton_iOS.OnPressed -= ProcessMenu;
		ToolsMain.OnPressed -= ProcessMenu;
		LevelsMenu.OnPressedMain -= ProcessMenu;
		TuningListItem.OnShopOpen -= ProcessMenu;
		ShortTuningList.OnToShop -= ProcessMenu;
		Games.OnOpenShop -= ProcessMenu;
		YSTuned.OnOpenScreen -= ProcessMenu;
		GamesMenu.OnPressedToSubMenus -= ProcessSecondaryMenu;
		LevelsMenu.OnPressedSecondary -= ProcessSecondaryMenu;
		Games.OnCloseMiniGame -= ProcessSecondaryMenu;
		GamesCustomWindow.OnStartMinigamePressed -= ProcessSecondaryMenu;
		CustomPackMenu.OnPressedSecondary -= ProcessSecondaryMenu;
		SettingsButton.OnPressed -= InstatntiateProperSettings;
		SettingsButton.OnClose -= DisableProperSettings;
		BackButton.OnPressed -= BackOrEscapePressed;
		MainSongs.OnSongPressed -= ProcessSong;
		IntroMain.OnIntroClosePressed -= ShowIntroOrTuner;
		TunerHistory.OnAllStringsTuned -= ShowPopupWhenTuningIsDone;
		TunerHistory.OnTunerIsNotBusyToShowPopup -= TunerIsReadyToShowPopup;
		NoodlePermissionGranter.RequestCallback -= PermissionGranted;
		PermissionPopup.OnOk -= AskPermission;

		ShopWindow.OnDestroyTuningList -= DestroyTunerSettings;

		// Unregisters the singleton only after every handler is removed.
		UnregisterSingleton();
	}
	
	void Start () {


		// Both Android menu canvases get the same factor. Each panel's parent must carry a
		// CanvasScaler.
		float scale = ScreenScaler.GetScaleFactor();

		(panel_Android_TopMainMenu.transform.parent.GetComponent<CanvasScaler>()).scaleFactor = scale;
		(panel_Android_BottomMainMenu.transform.parent.GetComponent<CanvasScaler>()).scaleFactor = scale;

		// Builds the background and popups, then either the intro or the main menu.
		ShowIntroOrTuner ();

		// Creates the shop helper five seconds later unless ShopPressed already made it.
		StartCoroutine(ShopScript());

		if(!NetworkState.IsConnected())
		{
			// Starting while offline resets the global progress value to 0.
			GlobalState.progress = 0;
		}
	}

	void Update () {
		// Unity reports the Android hardware back button as KeyCode.Escape, so this covers it as
		// well.
		if(Input.GetKeyUp(KeyCode.Escape)){
			BackOrEscapePressed();
		}
	}

	#endregion

	#region BACK BUTTON
	/// <summary>
	/// Popups take priority over screens, checked in the fixed order below; the first active flag
	/// wins even when several are set. With no popup open, the action depends on currentMenu and
	/// currentSecondaryMenu. Example: in Games with Games_Settings_CustomType open, the top bar
	/// becomes "chooseChords" with the gear icon, and ProcessSecondaryMenu(Games_Custom) closes the
	/// type settings and reopens the custom screen.
	/// </summary>
	private void BackOrEscapePressed(){
		// The popup flags are static fields of those popup classes.
		if (PermissionPopup.permissionActive) {
			if(OnEscapePressed_Permission != null){
				OnEscapePressed_Permission.Invoke();
			}
		} else if (WarningPopup.warningActive) {
			if(OnEscapePressed_Warning != null){
				OnEscapePressed_Warning.Invoke();
			}
		} else if (RateWindow.rateWindowActive) {
			if(OnEscapePressed_Rate != null){
				OnEscapePressed_Rate.Invoke();
			}
		} else if (PromodePopup.popupActive) {
			if(OnEscapePressed_Pro != null){
				OnEscapePressed_Pro.Invoke();
			}
		} else if (PopupsWindow.popupActive) {
			if(OnEscapePressed_Popup != null){
				OnEscapePressed_Popup.Invoke();
			}
		} else {
			if(currentMenu == GlobalState.MainScreens.Games){
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_InGame) 
				{
					// While the time-up state is active, the key does nothing.
					if(Games.activeTimeUp){
						return;
					}

					// End, present, counter and ready states close the mini-game; pause unpauses
					// and play pauses. If none of these flags is set, nothing happens.
					if (Games.activeEndScreen ||
					    Games.activePresent ||
					    Games.activeCounter ||
					    Games.activeReady)
					{
						if(OnEscapePressed_CloseMiniGame != null){
							OnEscapePressed_CloseMiniGame.Invoke();
						}
					}
					else if (Games.activePause)
					{
						if(OnEscapePressed_UnPauseMiniGame != null){
							OnEscapePressed_UnPauseMiniGame.Invoke();
						}
					}
					else if (Games.inGame)
					{
						if(OnEscapePressed_PauseMiniGame != null){
							OnEscapePressed_PauseMiniGame.Invoke();
						}
					}
				}else if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Levels || currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Custom) 
				{
					// From levels or custom sets, back returns to the games main screen with a
					// plain top bar.
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,GlobalState.AndroidTopBarIcon.None);
					}
					ProcessMenu(GlobalState.MainScreens.Games);
				}else if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Settings_CustomLoad || currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Settings_CustomType) 
				{
					// From the custom load or type settings, back returns to the custom sets
					// screen.
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke("chooseChords",GlobalState.AndroidTopBarIcon.Gear);
					}
					ProcessSecondaryMenu(GlobalState.SecondaryScreens.Games_Custom);
				}else {
					// The games main screen, or any other games sub-screen, quits the app.
					Application.Quit();
				}		
				
			}else if(currentMenu == GlobalState.MainScreens.Gameplay){
				// currentSecondaryMenu serves as the gameplay state here. Songs_Loading matches no
				// branch, so the key is ignored while a song loads.
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Songs_Pause) {
					if(OnEscapePressed_UnPauseGameplay != null){
						OnEscapePressed_UnPauseGameplay.Invoke();
					}
				}
				else if(currentSecondaryMenu == GlobalState.SecondaryScreens.None) {
					if(OnEscapePressed_PauseGameplay != null){
						OnEscapePressed_PauseGameplay.Invoke();
					}
				}		
				else if(currentSecondaryMenu == GlobalState.SecondaryScreens.Songs_EndScreen) {
					if(OnEscapePressed_CloseGameplay != null){
						OnEscapePressed_CloseGameplay.Invoke();
					}
				}
				
			}else if(currentMenu == GlobalState.MainScreens.Tuner){
				// Both sub-screen branches raise the same event, so any open tuner sub-screen is
				// handed to its subscriber. With none open, the app quits.
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Tuner_Settings_FirstScreen) {
					if(OnEscapePressed_TunerSettings != null){
						OnEscapePressed_TunerSettings.Invoke();
					}
				}else if(currentSecondaryMenu != GlobalState.SecondaryScreens.None) {
					if(OnEscapePressed_TunerSettings != null){
						OnEscapePressed_TunerSettings.Invoke();
					}
				}else {
					Application.Quit();
				}	
				
			}else if(currentMenu == GlobalState.MainScreens.Metronome){
				// Closing metronome settings restores the metronome title with the three-dots
				// icon. Otherwise back returns to Tools.
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Metronome_Settings) {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke("metronomeTitle",GlobalState.AndroidTopBarIcon.ThreeDots);
					}
					if(OnEscapePressed_Settings != null){
						OnEscapePressed_Settings.Invoke();
					}
				}else {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,GlobalState.AndroidTopBarIcon.None);
					}
					ProcessMenu(GlobalState.MainScreens.Tools);
				}	
				
			}else if(currentMenu == GlobalState.MainScreens.Library){
				// Closing library settings restores the library title with the gear and flat-sharp
				// icons. Otherwise back returns to Tools.
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Library_Settings) {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke("libraryTitle",GlobalState.AndroidTopBarIcon.Gear|GlobalState.AndroidTopBarIcon.FlatSharp);
					}
					if(OnEscapePressed_Settings != null){
						OnEscapePressed_Settings.Invoke();
					}
				}
				else {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,GlobalState.AndroidTopBarIcon.None);
					}
					ProcessMenu(GlobalState.MainScreens.Tools);
				}	
			}else if(currentMenu == GlobalState.MainScreens.Shop) {

				// Open shop settings close first; otherwise previousMenu decides where back goes,
				// and Tuner returns with the gear icon.
				if(currentSecondaryMenu == GlobalState.SecondaryScreens.Shop_Settings) {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke("shopTitle",GlobalState.AndroidTopBarIcon.None);
					}
					if(OnEscapePressed_Settings != null){
						OnEscapePressed_Settings.Invoke();
					}
				} else if (previousMenu == GlobalState.MainScreens.Tuner) {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,GlobalState.AndroidTopBarIcon.Gear);
					}
					ProcessMenu(GlobalState.MainScreens.Tuner);
				}else if(previousMenu == GlobalState.MainScreens.Games) {
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,GlobalState.AndroidTopBarIcon.None);
					}
					ProcessMenu(GlobalState.MainScreens.Games);
				}else {
					// Off Android the bottom menu's Shop is reached from any screen; back returns there.
					if(OnChangeStatusOfTopBar != null){
						OnChangeStatusOfTopBar.Invoke(string.Empty,previousMenu == GlobalState.MainScreens.Metronome ? GlobalState.AndroidTopBarIcon.ThreeDots : previousMenu == GlobalState.MainScreens.Library ? GlobalState.AndroidTopBarIcon.Gear|GlobalState.AndroidTopBarIcon.FlatSharp : GlobalState.AndroidTopBarIcon.None);
					}
					ShopBackButtonPressed();
				}
			}else {
				// Any other main screen quits, including None, Intro, Tools, Songs and Privaren.
				Application.Quit();
			}		
		}
	}
	#endregion

	#region INTRO
	/// <summary>
	/// Clears the carousel flag for users past their first session, then builds the background and
	/// popups. It then shows the intro when the flag is still set, or the main menu otherwise.
	/// Calling it again reuses the existing objects: the background is made active and the popups
	/// inactive.
	/// </summary>
	private void ShowIntroOrTuner(){
		HotSpotChecker.FirstTime();

		// If the carousel was never shown by a later session, the flag is cleared without showing
		// it, so the carousel only appears during the first session.
		if(GuitarTunaSettings.Instance.showCarosel && GuitarTunaSettings.Instance.sessionCount > 1){
			GuitarTunaSettings.Instance.showCarosel = false;
			GuitarTunaSettings.SaveInt("showCarosel",1);
			GuitarTunaSettings.Save();
		}

		InstantiatePopups ();

		if(GuitarTunaSettings.Instance.showCarosel){

			// Intro as the current menu makes the back key quit, since no Intro branch exists in
			// BackOrEscapePressed.
			currentMenu = GlobalState.MainScreens.Intro;
			GuitarTunaSettings.Instance.showCarosel = false;
			GuitarTunaSettings.SaveInt("showCarosel",1);
			GuitarTunaSettings.Save();
			InstantiateIntro();
		}else {
			// None marks "main menu, no screen chosen"; PermissionGranted relies on this value.
			currentMenu = GlobalState.MainScreens.None;
			InstantiateMainMenu ();
		}
	}

	private void InstantiateIntro(){

		// The intro goes on the background panel and is created active.
		Instantiator (panel_Background, introMainPath, ref introMain_GO, true);
	}
	#endregion

	#region SHOP
	/// <summary>
	/// Waits five seconds, then makes the shop helper only if shopScript is still null. ShopPressed
	/// runs the same check, so whichever runs first creates it and the other reuses it.
	/// </summary>
	private IEnumerator ShopScript(){
		
		yield return new WaitForSeconds(5);
		GameObject shopChecker = null;
		if(shopScript == null){
			// The as cast yields null when the loaded asset is not a GameObject, and the second
			// check then leaves shopScript null.
			shopChecker = Instantiate(Resources.Load("Prefabs/ShopChecker"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		if(shopScript == null && shopChecker != null){
			shopScript = shopChecker.GetComponent<ShopWindow>();
		}
	}
	#endregion

	#region Main Menu Button Processors
	/// <summary>
	/// Order matters: first the main screens are hidden and close-all is raised, then the outgoing
	/// screen is saved, the new one is recorded, and the sub-screen is reset before the new screen
	/// opens. Example: from Tools, pressing Metronome sets previousMenu to Tools and currentMenu to
	/// Metronome. Values without a case, such as Intro and None, change the state and open nothing.
	/// </summary>
	private void ProcessMenu(GlobalState.MainScreens screen){

		DisableAllOtherMainScreens ();

		// Must come before currentMenu is overwritten, or previousMenu would capture the new
		// screen.
		previousMenu = currentMenu;
		currentMenu = screen;
		currentSecondaryMenu = GlobalState.SecondaryScreens.None;

		switch (screen){
		case GlobalState.MainScreens.Tuner:
			TunerPressed();
			break;
		case GlobalState.MainScreens.Games:
			GamesPressed();
			break;
		case GlobalState.MainScreens.Metronome:
			MetronomePressed();
			break;
		case GlobalState.MainScreens.Library:
			LibraryPressed();
			break;
		case GlobalState.MainScreens.Privaren:
			PrivarenPressed();
			break;
		case GlobalState.MainScreens.Songs:
			SongsPressed();
			break;
		case GlobalState.MainScreens.Shop:
			ShopPressed();
			break;
		case GlobalState.MainScreens.Tools:				
			ToolsPressed();
			break;
		// Gameplay is only recorded here; the song itself opens through ProcessSong.
		case GlobalState.MainScreens.Gameplay:
			break;
		}
	}

	/// <summary>
	/// Closes the current sub-screen by raising OnCloseOneScreen, records the new one, and opens
	/// it. Games_Settings_CustomType opens over the custom screen without closing it and returns
	/// early, except that an open CustomLoad is closed first. Leaving CustomType for InGame also
	/// closes Games_Custom and CustomLoad, then CustomType through the general close below.
	/// </summary>
	private void ProcessSecondaryMenu(GlobalState.SecondaryScreens screen){
		
		if(screen == GlobalState.SecondaryScreens.Games_Settings_CustomType)
		{
			if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Settings_CustomLoad) {
				if(OnCloseOneScreen != null){
					OnCloseOneScreen.Invoke(currentSecondaryMenu);
				}
			}
			currentSecondaryMenu = screen;
			Games_CustomType_Open();
			return;
		}
		else if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Settings_CustomType && screen == GlobalState.SecondaryScreens.Games_InGame)
		{
			if(OnCloseOneScreen != null){
				OnCloseOneScreen.Invoke(GlobalState.SecondaryScreens.Games_Custom);
			}
			if(OnCloseOneScreen != null){
				OnCloseOneScreen.Invoke(GlobalState.SecondaryScreens.Games_Settings_CustomLoad);
			}
		}
		
		
		// Raised with the outgoing value, so this must run before the assignment that follows.
		if(OnCloseOneScreen != null){
			OnCloseOneScreen.Invoke(currentSecondaryMenu);
		}

		currentSecondaryMenu = screen;
		
		switch (screen){
		// None reopens the current main screen through ProcessMenu, which also raises close-all
		// and resets the sub-screen again.
		case GlobalState.SecondaryScreens.None:
			ProcessMenu(currentMenu);
			break;
		case GlobalState.SecondaryScreens.Games_Levels:
			Games_Levels_Pressed();
			break;
		case GlobalState.SecondaryScreens.Games_Custom:
			Games_Custom_Pressed();
			break;
		case GlobalState.SecondaryScreens.Games_InGame:
			Games_InGame_Pressed();
			break;


		}
	}

	/// <summary>
	/// Closes the open sub-screen and the main screens, then records Gameplay with Songs_Loading;
	/// the back handler ignores that state until DownloadingSong clears it.
	/// </summary>
	private void ProcessSong(int songIndex){

		///DISABLE OPENED SCREEN BEFORE APPEARANCE OF GAMEPLAY
		if(OnCloseOneScreen != null){
			OnCloseOneScreen.Invoke(currentSecondaryMenu);
		}
		
		DisableAllOtherMainScreens ();
		
		previousMenu = currentMenu;
		currentMenu = GlobalState.MainScreens.Gameplay;
		currentSecondaryMenu = GlobalState.SecondaryScreens.Songs_Loading;
		
		OpenGamePlay(songIndex);
		
	}
	

	/// <summary>
	/// Only the main screen objects listed here are deactivated. Games levels, custom, in-game,
	/// settings, intro and popup objects are left as they are by this method.
	/// </summary>
	private void DisableAllOtherMainScreens(){

		if(OnCloseAllScreens != null){
			OnCloseAllScreens.Invoke();
		}

		if (tunerTop_GO != null) {
			tunerTop_GO.SetActive(false);
		}
		
		if (tunerMain_GO != null) {
			tunerMain_GO.SetActive(false);
		}

		if (privarenFullScreen_GO != null) {
			privarenFullScreen_GO.SetActive(false);
		}

		if (gamesTop_GO != null) {
			gamesTop_GO.SetActive(false);
		}
		
		if (gamesMain_GO != null) {
			gamesMain_GO.SetActive(false);
		}
		
		if (metronomeTop_GO != null) {
			metronomeTop_GO.SetActive(false);
		}
		
		if (metronomeMain_GO != null) {
			metronomeMain_GO.SetActive(false);
		}
		
		if (libraryTop_GO != null) {
			libraryTop_GO.SetActive(false);
		}
		
		if (libraryMain_GO != null) {
			libraryMain_GO.SetActive(false);
		}

		if (songsTop_GO != null) {
			songsTop_GO.SetActive(false);
		}
		
		if (songsMain_GO != null) {
			songsMain_GO.SetActive(false);
		}
		
		if (shopTop_GO != null) {
			shopTop_GO.SetActive(false);
		}
		
		if (shopMain_GO != null) {
			shopMain_GO.SetActive(false);
		}

		if (toolsMain_GO != null) {
			toolsMain_GO.SetActive(false);
		}
	}
	#endregion

	#region INSTANTIATOR
	/// <summary>
	/// An existing object is only switched to the requested active state. A new one is loaded,
	/// instantiated, parented, and given the prefab's anchored position and offsets again.
	/// SetParent keeps world position by default, so without this copy the layout would shift.
	/// Because Instantiate runs before SetActive, an active prefab runs its Awake even when the
	/// caller asks for it hidden. The prefab root must have a RectTransform for the casts.
	/// </summary>
	private void Instantiator(Transform panelToInstantiate, string prefabPath, ref GameObject goToInstantiate,  bool activeOrNotActive = true)  {
		if (goToInstantiate != null){
			if(!goToInstantiate.activeSelf && activeOrNotActive){
				goToInstantiate.SetActive(true);
			}else if (goToInstantiate.activeSelf && !activeOrNotActive){
				goToInstantiate.SetActive(false);
			}
		}else{
			GameObject go = Resources.Load(prefabPath) as GameObject;
			// Writing through ref stores the new instance in the caller's field, so later calls
			// with the same field take the reuse branch.
			goToInstantiate = Instantiate(go);
			goToInstantiate.transform.SetParent(panelToInstantiate);

			((RectTransform)goToInstantiate.transform).anchoredPosition3D = ((RectTransform)go.transform).anchoredPosition3D;

			((RectTransform)goToInstantiate.transform).offsetMax = ((RectTransform)go.transform).offsetMax;
			((RectTransform)goToInstantiate.transform).offsetMin = ((RectTransform)go.transform).offsetMin;

			goToInstantiate.transform.localScale = Vector3.one;
			
			if(goToInstantiate.activeSelf != activeOrNotActive){
				goToInstantiate.SetActive(activeOrNotActive);
			}
			
		}
	}
	#endregion

	#region STUFF
	/// <summary>
	/// The background is created active, and the warning, save and permission popups are created
	/// hidden. The promode popup is made only while its tutorial has not been seen.
	/// </summary>
	private void InstantiatePopups(){


		Instantiator (panel_Background, defaultBackgroundPath, ref backgroundDefault_GO);

		Instantiator (panel_Popup, warningPopupPath, ref popupWarning_GO, false);

		Instantiator (panel_Popup, savePopupPath, ref popupSave_GO, false);

		Instantiator (panel_Popup, PermissionPopupPath, ref popupPermission_GO, false);

		if(!GuitarTunaSettings.Instance.tutorialPro){
			Instantiator (panel_Popup, promodePopupPath, ref promodePopup_GO, false);
		}
	}

	private void InstantiateMainMenu(){

		// Without the recording permission, the menu is not built: the permission popup opens and
		// PermissionGrantedCoroutine builds the menu later.
		if(!NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO))
		{
			PermissionPopup.ShowPermissionWindow(true,"permissionAgainTitle","permissionAgainText");
			
			return;
		}
		
		//Android 
		Instantiator (panel_Android_TopMainMenu.FindChild("Empty"), settingsAndroidEmptyPath, ref settingAndroidEmpty_GO);
		
		// The top menu is made after the empty settings object, then the bottom menu.
		Instantiator (panel_Android_TopMainMenu, topMainMenuAndroidMobilePath, ref mainMenuAndroidTop_GO);
		Instantiator (panel_Android_BottomMainMenu, bottomMainMenuAndroidPath, ref mainMenuAndroidBottom_GO);
	}

	/// <summary>
	/// Called from the permission popup's OK.
	/// </summary>
	private void AskPermission(){
		NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO);
	}

	/// <summary>
	/// Callbacks are ignored while currentMenu is None once the menu is built, so it is not built
	/// twice; a later launch waits in None with the permission popup until the answer comes here.
	/// </summary>
	private void PermissionGranted(bool permission){
		
		// Proceeds when a screen is set, such as Intro, or when the top menu was never built. A
		// callback in None with the menu present is dropped.
		if(currentMenu != GlobalState.MainScreens.None || mainMenuAndroidTop_GO == null){

			StartCoroutine(PermissionGrantedCoroutine(permission));
		}
	}
	/// <summary>
	/// Waits two seconds, then builds the same three objects as InstantiateMainMenu, reusing any
	/// that exist. A denial shows the popup again, so it returns after each refusal.
	/// </summary>
	private IEnumerator PermissionGrantedCoroutine(bool permission){
		yield return new WaitForSeconds(2);

		if(permission)
		{

			Instantiator (panel_Android_TopMainMenu.FindChild("Empty"), settingsAndroidEmptyPath, ref settingAndroidEmpty_GO);
			Instantiator (panel_Android_TopMainMenu, topMainMenuAndroidMobilePath, ref mainMenuAndroidTop_GO);
			Instantiator (panel_Android_BottomMainMenu, bottomMainMenuAndroidPath, ref mainMenuAndroidBottom_GO);
		}
		else
		{
			PermissionPopup.ShowPermissionWindow(true,"permissionAgainTitle","permissionAgainText");
			
		}

	}
	#endregion

	#region SCREEN PRESSED

	/// <summary>
	/// The tuner opens without a red-dot recalculation; the other main screens below recalculate
	/// theirs before opening.
	/// </summary>
	private void TunerPressed(){
		
		Instantiator (panel_Fullscreen, tunerMainPath, ref tunerMain_GO);
	}

	private void MetronomePressed(){

		HotSpotChecker.Recalculate(RedDots.Metronome);

		Instantiator (panel_Fullscreen, metronomeMainPath, ref metronomeMain_GO);
	}

	private void LibraryPressed(){
		
		HotSpotChecker.Recalculate(RedDots.Library);

		Instantiator (panel_Fullscreen, libraryMainPath, ref libraryMain_GO);
	}

	private void GamesPressed(){

		HotSpotChecker.Recalculate(RedDots.Games);

		Instantiator (panel_Fullscreen, gamesMainPath, ref gamesMain_GO);
	}

	private void Games_Levels_Pressed(){

		Instantiator (panel_Fullscreen, gamesLevelsMainPath, ref gamesLevelsMain_GO);	
	}



	private void Games_Custom_Pressed(){

		Instantiator (panel_Fullscreen, gamesCustomMainPath, ref gamesCustomMain_GO);	
	}

	/// <summary>
	/// Returns null until the custom sets screen has been opened once.
	/// </summary>
	public GameObject GetCustomMiniGameGO(){
		return gamesCustomMain_GO;
	}

	/// <summary>
	/// The shop screen shows every item on one list, so the tab of the old shop is not used.
	/// </summary>
	public void OpenShopTab(int tab){
		// Goes through ProcessMenu, so previousMenu becomes the screen shown before the shop.
		ProcessMenu(GlobalState.MainScreens.Shop);
	}

	/// <summary>
	/// The type settings go under panel_Fullscreen, created active.
	/// </summary>
	private void Games_CustomType_Open(){
		
		Instantiator (panel_Fullscreen, settingsTypeSetPath, ref settingsTypeSet_GO);	
	}
	
	/// <summary>
	/// Returns null until a mini-game screen has been opened once.
	/// </summary>
	public GameObject GetGamesGO(){
		return inGameFullScreen_GO;
	}
	private void Games_InGame_Pressed(){
		
		Instantiator (panel_Fullscreen, inGameFullScreenPath, ref inGameFullScreen_GO);
	}

	private void SongsPressed(){

		HotSpotChecker.Recalculate(RedDots.Songs);
		
		Instantiator (panel_Fullscreen, songsMainPath, ref songsMain_GO);
		
		// Adds the helper components to this object only once. LoadGamePlay later reads
		// SongDataManager's singleton for the song list.
		if(gameObject.GetComponent<CoroutineRunner>() == null){
			gameObject.AddComponent<CoroutineRunner>();
		}
		if(gameObject.GetComponent<SongDataManager>() == null){
			gameObject.AddComponent<SongDataManager>();
		}
	}
	private void PrivarenPressed(){

		HotSpotChecker.Recalculate(RedDots.Privaren);

		Instantiator (panel_Fullscreen, privarenFullScreenPath, ref privarenFullScreen_GO);
	}

	private void ToolsPressed(){

		Instantiator (panel_Fullscreen, toolsMainPath, ref toolsMain_GO);
	}

	/// <summary>
	/// Acts only when the shop is current. ProcessMenu then records Shop as previousMenu.
	/// </summary>
	private void ShopBackButtonPressed() {
		if (currentMenu == GlobalState.MainScreens.Shop){
			ProcessMenu(previousMenu);
		}
	}
	/// <summary>
	/// Makes sure the shop helper exists, shows the scroll layout at shopMainScrollPath, and asks
	/// the helper to show its window one second later.
	/// </summary>
	private void ShopPressed(){

		GameObject shopChecker = null;
		if(shopScript == null){
			shopChecker = Instantiate(Resources.Load("Prefabs/ShopChecker"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		if(shopScript == null && shopChecker != null){
			shopScript = shopChecker.GetComponent<ShopWindow>();
		}

		Instantiator (panel_Fullscreen, shopMainScrollPath, ref shopMain_GO);
		StartCoroutine(ShowShop());
	}

	/// <summary>
	/// Skips the call when no shop helper could be made.
	/// </summary>
	private IEnumerator ShowShop(){
		yield return new WaitForSeconds(1f);
		if(shopScript != null){
			shopScript.ShowShopWindow(0);
		}
	}
	#endregion

	#region SETTINGS OPEN/CLOSE


	//This time with finally strings in topBar
	private void InstatntiateProperSettings(){
		switch (currentMenu){
		case GlobalState.MainScreens.Tuner:
			Instantiator (panel_Fullscreen, settingsTunerPath, ref settingsTuner_GO, false);
			settingsTuner_GO.transform.FindChild("Root").GetComponent<CanvasGroup>().alpha = 0;
			if(openSecondScreenInSettings)
			{
				if(OnChangeStatusOfTopBar != null){
					OnChangeStatusOfTopBar.Invoke("tuningList",GlobalState.AndroidTopBarIcon.None);
				}
			}
			else
			{
				if(OnChangeStatusOfTopBar != null){
					OnChangeStatusOfTopBar.Invoke("settingsMenu",GlobalState.AndroidTopBarIcon.None);
				}

			}
			
			break;
		case GlobalState.MainScreens.Metronome:
			Instantiator (panel_Fullscreen, settingsMetronomePath, ref settingsMetronome_GO, false);
			settingsMetronome_GO.transform.FindChild("Root").GetComponent<CanvasGroup>().alpha = 0;
			if(OnChangeStatusOfTopBar != null){
				OnChangeStatusOfTopBar.Invoke("metronomeTitle",GlobalState.AndroidTopBarIcon.ThreeDots);
			}
			
			break;
		case GlobalState.MainScreens.Library:
			Instantiator (panel_Fullscreen, settingsLibraryPath, ref settingsLibrary_GO, false);
			settingsLibrary_GO.transform.FindChild("Root").GetComponent<CanvasGroup>().alpha = 0;
			if(OnChangeStatusOfTopBar != null){
				OnChangeStatusOfTopBar.Invoke("settingsMenu",GlobalState.AndroidTopBarIcon.None);
			}
			
			break;
			
		case GlobalState.MainScreens.Games:
			if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Custom) {
				Instantiator (panel_Fullscreen, settingsLoadSetPath, ref settingsLoadSet_GO, false);
				settingsLoadSet_GO.transform.FindChild("Root").GetComponent<CanvasGroup>().alpha = 0;
				if(OnChangeStatusOfTopBar != null){
					OnChangeStatusOfTopBar.Invoke("CustomGameSets",GlobalState.AndroidTopBarIcon.None);
				}
			}
			
			break;
		case GlobalState.MainScreens.Shop:
			Instantiator (panel_Fullscreen, settingsShopPath, ref settingsShop_GO, false);
			settingsShop_GO.transform.FindChild("Root").GetComponent<CanvasGroup>().alpha = 0;
			if(OnChangeStatusOfTopBar != null){
				OnChangeStatusOfTopBar.Invoke("settingsMenu",GlobalState.AndroidTopBarIcon.None);
			}
			
			break;
		}
	}

	/// <summary>
	/// Mirrors the cases above but only deactivates objects that already exist.
	/// </summary>
	private void DisableProperSettings(){
		
		
		switch (currentMenu){
		case GlobalState.MainScreens.Tuner:
			if(settingsTuner_GO != null){
				settingsTuner_GO.SetActive(false);
			}
			break;
		case GlobalState.MainScreens.Metronome:
			if(settingsMetronome_GO != null){
				settingsMetronome_GO.SetActive(false);
			}
			break;
		case GlobalState.MainScreens.Library:
			if(settingsLibrary_GO != null){
				settingsLibrary_GO.SetActive(false);
			}
			break;
		case GlobalState.MainScreens.Games:
			if(currentSecondaryMenu == GlobalState.SecondaryScreens.Games_Custom && settingsLoadSet_GO != null){
				settingsLoadSet_GO.SetActive(false);
			}
			break;
		case GlobalState.MainScreens.Shop:
			if(settingsShop_GO != null){
				settingsShop_GO.SetActive(false);
			}
			break;
		
		}
	}

	/// <summary>
	/// After this the field is null, so the next tuner settings request creates a new instance.
	/// </summary>
	private void DestroyTunerSettings(){
		Destroy(settingsTuner_GO);
		settingsTuner_GO = null;
	}
	#endregion

	#region GAME PLAY OPEN/CLOSE

	/// <summary>
	/// Shows the loading overlay and the Android menu panels right away, then does the orientation
	/// change and screen switch over the next frames.
	/// </summary>
	public void CloseGamePlay(GlobalState.MainScreens screen){

		if(songsLoading_GO!=null){
			songsLoading_GO.SetActive(true);
		}
		if(!panel_Android_TopMainMenu.gameObject.activeSelf){
			panel_Android_TopMainMenu.gameObject.SetActive(true);
		}
		if(!panel_Android_BottomMainMenu.gameObject.activeSelf){
			panel_Android_BottomMainMenu.gameObject.SetActive(true);
		}

		StartCoroutine(CloseGP(screen));
	}
	
	/// <summary>
	/// Frame waits separate each visible step: overlay, portrait switch, then the target screen.
	/// SongsPressed and PrivarenPressed are called directly, so DisableAllOtherMainScreens does not
	/// run and currentSecondaryMenu is left as it was.
	/// </summary>
	private IEnumerator CloseGP(GlobalState.MainScreens screen){

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Screen.orientation = ScreenOrientation.Portrait;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(screen == GlobalState.MainScreens.Songs){
			if(backgroundDefault_GO!=null){
				backgroundDefault_GO.SetActive(true);
			}
			SongsPressed();
		}else {
			if(backgroundDefault_GO!=null){
				backgroundDefault_GO.SetActive(true);
			}
			PrivarenPressed ();
		}
		
		// The current and previous menus are set only after the frame waits, so during the
		// transition currentMenu still reads Gameplay and the back key keeps going to the gameplay
		// handlers. Any screen other than Songs lands on the Privaren screen.
		previousMenu = currentMenu;
		currentMenu = screen;
		
		yield return new WaitForEndOfFrame();
		
		// The overlay is hidden one frame after the target screen opens.
		if(songsLoading_GO != null){
			songsLoading_GO.SetActive(false);
		}
	}
	/// <summary>
	/// Reuses the existing gameplay objects when the overlay exists and is hidden, which is the
	/// case after an earlier song finished. On the first call the overlay is null, so the full load
	/// runs; it also runs if the overlay is still showing.
	/// </summary>
	public void OpenGamePlay(int songIndex){
		
		indexOfSong = songIndex;
		
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("GamePlayIsOpen");
		
		if(songsLoading_GO != null && !songsLoading_GO.activeSelf){
			StartCoroutine(NotFirstTimeOpen());
		}else{			
			StartCoroutine(LoadGamePlay());
		}
	}
	
	/// <summary>
	/// First load: the overlay appears, then the menus and background hide and the screen turns to
	/// landscape. Next the hidden pause and end screens are created, the gameplay scene loads, and
	/// the tagged gameplay object is set up with the chosen song. Last, the play screen is created
	/// and linked both ways with the pause and end screens.
	/// </summary>
	private IEnumerator LoadGamePlay() {

		Instantiator (panel_Background, songsLoadingPath, ref songsLoading_GO);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if(panel_Android_TopMainMenu.gameObject.activeSelf){
			panel_Android_TopMainMenu.gameObject.SetActive(false);
		}
		if(panel_Android_BottomMainMenu.gameObject.activeSelf){
			panel_Android_BottomMainMenu.gameObject.SetActive(false);
		}

		if(backgroundDefault_GO!=null){
			backgroundDefault_GO.SetActive(false);
		}


		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// The orientation changes only after the overlay has been on screen for two rendered
		// frames.
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		yield return new WaitForSeconds(0.5f);

		Instantiator (panel_Background, songsPausePath, ref songsPause_GO, false);
		YSPauseMenu ysPause = songsPause_GO.GetComponent<YSPauseMenu>();
		
		Instantiator (panel_Background, songsEndPath, ref songsEnd_GO, false);
		YSEndScreen ysEnd = songsEnd_GO.GetComponent<YSEndScreen>();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Yielding the started coroutine waits until the scene load finishes before the scene's
		// objects are searched.
		yield return StartCoroutine(SceneLoader.Load("YsMainGamePlay", 1f));

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// FindWithTag returns an active object with that tag or null; null makes the next line
		// throw.
		songs3D_GO = GameObject.FindWithTag("GamePlay");
		
		YSMainGamePlay ysGamePlay = songs3D_GO.GetComponent<YSMainGamePlay>();
		ysGamePlay.Init(SingletonBehaviour<SongDataManager>.Instance.SyllabusSongs[indexOfSong]);
		Instantiator (panel_Background, songsPlayPath, ref songsPlay_GO);
		
		YSMainScreen ysMainScreen = songsPlay_GO.GetComponent<YSMainScreen>();
		// The main screen receives gameplay, pause and end first, then the end and pause screens
		// get the main screen.
		ysMainScreen.Init( ysGamePlay, ysPause,ysEnd);

		ysEnd.Init(ysMainScreen);
		ysPause.Init(ysMainScreen);
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(DownloadingSong());
	}

	/// <summary>
	/// Second and later songs: no scene load. The objects from the first load are re-used, the
	/// gameplay is set up with the new index, the pause and end screens are hidden, and the play
	/// screen and 3D object become active.
	/// </summary>
	private IEnumerator NotFirstTimeOpen(){
	
		songsLoading_GO.SetActive(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(panel_Android_TopMainMenu.gameObject.activeSelf){
			panel_Android_TopMainMenu.gameObject.SetActive(false);
		}
		if(panel_Android_BottomMainMenu.gameObject.activeSelf){
			panel_Android_BottomMainMenu.gameObject.SetActive(false);
		}
		
		if(backgroundDefault_GO != null){
			backgroundDefault_GO.SetActive(false);
		}

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		yield return new WaitForSeconds(0.5f);

		songsPause_GO.SetActive(false);
		songsEnd_GO.SetActive(false);

		YSMainGamePlay ysGamePlay = songs3D_GO.GetComponent<YSMainGamePlay>();
		ysGamePlay.Init(SingletonBehaviour<SongDataManager>.Instance.SyllabusSongs[indexOfSong]);

		songsPlay_GO.SetActive(true);

		songs3D_GO.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(DownloadingSong());
	}
	
	/// <summary>
	/// Polls every 0.1 s by starting a fresh copy of itself until the gameplay reports it has
	/// stopped loading. While the network is down it keeps polling, and the loading overlay stays
	/// active.
	/// </summary>
	private IEnumerator DownloadingSong() {

		// Each check starts a fresh coroutine and ends the current one, so only one poll runs at a
		// time.
		yield return new WaitForSeconds(0.1f);

		if(!NetworkState.IsConnected()){
			StartCoroutine(DownloadingSong());
			yield break;
		}
		YSMainGamePlay ysGamePlay = songs3D_GO.GetComponent<YSMainGamePlay>();


		// Once loading stops, the overlay hides. A failure shows a warning and opens the songs
		// screen, with currentMenu still Gameplay. Either way the sub-screen becomes None, so the
		// back key then pauses gameplay.
		if (!ysGamePlay.loadingSong) {
			songsLoading_GO.SetActive(false);
			if(ysGamePlay.LoadingSongFailed){
				WarningPopup.ShowWarningWindow(true,"FailedToLoadSongTitle","FailedToLoadSongText");
				
				currentSecondaryMenu = GlobalState.SecondaryScreens.None;
				SongsPressed();
			}else{
				currentSecondaryMenu = GlobalState.SecondaryScreens.None;
			}

		} else {
			StartCoroutine(DownloadingSong());
		}
	}
	#endregion



	#region POPUPS

	/// <summary>
	/// Arms at most one popup per call, tried in order. An active promode popup, or a user with
	/// neither tutorialPro nor proAccuracy, blocks both popups for good. The tuned popup needs
	/// tunedPrevious + 2 &lt; sessionCount: with tunedPrevious 0 it arms at session 3 and stores 3,
	/// so it next arms at session 6. The rate popup needs ratePrevious + 5 &lt; sessionCount: from
	/// 0 it first arms at session 6. Each arming also stores the session in PlayerPrefs.
	/// </summary>
	private void ShowPopupWhenTuningIsDone()
	{

		if(PromodePopup.popupActive || (!GuitarTunaSettings.Instance.tutorialPro && !GuitarTunaSettings.Instance.proAccuracy)){
			onlyOnePopupToShow = true;
		}
		else if(!onlyOnePopupToShow && !readyToYSTuned && GuitarTunaSettings.Instance.tunedYS == 0 && Application.internetReachability != NetworkReachability.NotReachable && 
		        GuitarTunaSettings.Instance.sessionCount >= 2 && GuitarTunaSettings.Instance.tunedPrevious + 2 < GuitarTunaSettings.Instance.sessionCount){
			GuitarTunaSettings.Instance.tunedPrevious = GuitarTunaSettings.Instance.sessionCount;
			PlayerPrefs.SetInt("TunedPreviousTime", GuitarTunaSettings.Instance.sessionCount);
			PlayerPrefs.Save();
			readyToYSTuned = true;
		}
		else if(!onlyOnePopupToShow && !readyToRate && GuitarTunaSettings.Instance.isRate == 0 && Application.internetReachability != NetworkReachability.NotReachable && 
		        GuitarTunaSettings.Instance.sessionCount >= 3 && GuitarTunaSettings.Instance.ratePrevious + 5 < GuitarTunaSettings.Instance.sessionCount){
			GuitarTunaSettings.Instance.ratePrevious = GuitarTunaSettings.Instance.sessionCount;
			PlayerPrefs.SetInt("RatePreviousTime", GuitarTunaSettings.Instance.sessionCount);
			PlayerPrefs.Save();
			readyToRate = true;
		}
	}

	/// <summary>
	/// Shows one armed popup, preferring rate over tuned when both are armed, and blocks any
	/// further ones.
	/// </summary>
	private void TunerIsReadyToShowPopup(){
		if(!onlyOnePopupToShow && readyToRate){
			onlyOnePopupToShow = true;
			StartRateCoroutine();
		}else if(!onlyOnePopupToShow && readyToYSTuned){
			onlyOnePopupToShow = true;
			StartTunedCoroutine();
		}
	}


	/// <summary>
	/// Shows the rate popup after 1.5 seconds.
	/// </summary>
	private IEnumerator StartRateWindow()
	{
		yield return new WaitForSeconds(1.5f);
		ShowRateWindow();
	}

	private void StopRateCor()
	{
		StopCoroutine(StartRateWindow());
	}

	private void StartRateCoroutine()
	{
		StartCoroutine(StartRateWindow());
	}



	/// <summary>
	/// Shows the tuned popup after 1.5 seconds.
	/// </summary>
	private IEnumerator StartTunedWindow()
	{
		yield return new WaitForSeconds(1.5f);
		ShowTunedWindow();
	}
	
	
	private void StartTunedCoroutine()
	{
		StartCoroutine(StartTunedWindow());
	}

	/// <summary>
	/// Created active under panel_Fullscreen, or re-shown if it already exists.
	/// </summary>
	private void ShowRateWindow()
	{
		Instantiator (panel_Fullscreen, rateGatePopupPath, ref rateGate_GO);
	}
	
	
	/// <summary>
	/// Created active under panel_Fullscreen, or re-shown if it already exists.
	/// </summary>
	private void ShowTunedWindow()
	{
		Instantiator (panel_Fullscreen, ysAllTunedPopupPath, ref ysAllTuned_GO);
	}
	#endregion
}
