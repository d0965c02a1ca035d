/*
 * Drives the tuner's settings panel. It subscribes to other screens' static events in Awake and
 * unsubscribes in OnDestroy, and in Start it loads the toggles, headstock icon, naming convention
 * and calibration from the shared settings singleton. Each change is written back to that
 * singleton and to PlayerPrefs. Moving between the first, second and third panel levels plays a
 * clip on rootAnimation, then the ChangeSettings coroutine raises top-bar events and records the
 * screen in GUIStarterAndLoader.currentSecondaryMenu. BackButtonPressed reads that field to choose
 * its step back, and ClosePressed ends every close by raising OnCloseSettings and clearing the
 * shared navigation flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TunerSettings : MonoBehaviour
{
	/// <summary>
	/// Its alpha is set to 1 when the panel opens and back to 0 in OnDisable.
	/// </summary>
	public CanvasGroup rootCanvasGroup;
	public Animation rootAnimation;
	
	public Animation androidFirstScreenAnimation;
	public Animation androidSecondScreenAnimation;
	
	public Slider sliderHand_iOS;
	public Slider sliderMute_iOS;
	public Slider sliderNotification_iOS;
	public Slider sliderAccuracy_iOS;
	
	public Slider sliderHand_Android;
	public Slider sliderMute_Android;
	public Slider sliderNotification_Android;
	public Slider sliderAccuracy_Android;
	
	
	/// <summary>
	/// tuning, head and convention are second-level panels, and custom, instrument and license are
	/// third-level panels. The navigation methods switch them on and off so that only the target
	/// panel of a level is shown.
	/// </summary>
	public GameObject tuningCanvas;
	public GameObject headCanvas;
	public GameObject conventionCanvas;
	public GameObject customCanvas;
	public GameObject instrumentCanvas;
	public GameObject licenseCanvas;
	
	/// <summary>
	/// Init switches on only the icon that matches acousticHeadstock. AcousticPressed and
	/// ElectricPressed set both icons.
	/// </summary>
	public GameObject iconAcoustic;
	public GameObject iconElectric;

	public Text calibrateText;
	public GameObject calibrateResetButton;

	/// <summary>
	/// Indexed by the Convention enum value. The entry at the current conventionLanguage is the
	/// active marker.
	/// </summary>
	public GameObject[] conventions;

	public Text nameTuning;

	#region EVENTS
	/// <summary>
	/// Each subscription has a matching removal in OnDestroy. Because the events are static, a
	/// handler left attached would still be called after this object is destroyed.
	/// </summary>
	private void Awake()
	{
		SettingsButton.OnReady += StartAnimation;
		
		GUIStarterAndLoader.OnEscapePressed_TunerSettings += BackButtonPressed;
		TuningListItem.OnCloseSettings += AndroidCloseSettings;
		
		ShortTuningList.OnToInstrument += ToInstrumentPressed;
		ShortTuningList.OnToCustomInstrument += ToCustomPressed;
		
		PromodePopup.OnOk += ChangeAccuracyFromPopup;
		TuningsAndInstruments.OnTuningWasChanged += ChangeTuningName;
	}

	private void OnDestroy()
	{
		SettingsButton.OnReady -= StartAnimation;
	
		GUIStarterAndLoader.OnEscapePressed_TunerSettings -= BackButtonPressed;
		TuningListItem.OnCloseSettings -= AndroidCloseSettings;
		
		ShortTuningList.OnToInstrument -= ToInstrumentPressed;
		ShortTuningList.OnToCustomInstrument -= ToCustomPressed;
		
		PromodePopup.OnOk -= ChangeAccuracyFromPopup;
		TuningsAndInstruments.OnTuningWasChanged -= ChangeTuningName;
	}
	#endregion EVENTS

	#region OPERATORS
	private void Start ()
	{
		Init();
	}
	
	/// <summary>
	/// With currentSecondaryMenu set to None, BackButtonPressed matches no case and does nothing
	/// until StartAnimation sets a screen again.
	/// </summary>
	private void OnDisable()
	{
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.None;
		rootCanvasGroup.alpha = 0f;
	}
	
	
	private void Init()
	{
		// Slider values are 0 or 1. The hand slider is inverted (right hand gives 0, left hand
		// gives 1), while the other three map true to 1.
		sliderHand_Android.value = (SingletonBehaviour<GuitarTunaSettings>.Instance.rightHand) ? 0 : 1;
		sliderMute_Android.value = (SingletonBehaviour<GuitarTunaSettings>.Instance.muteSound) ? 1 : 0;
		sliderNotification_Android.value = (SingletonBehaviour<GuitarTunaSettings>.Instance.notification) ? 1 : 0;
		sliderAccuracy_Android.value = (SingletonBehaviour<GuitarTunaSettings>.Instance.proAccuracy) ? 1 : 0;
		
		if(SingletonBehaviour<GuitarTunaSettings>.Instance.acousticHeadstock)
		{
			iconAcoustic.SetActive(true);
		}
		else
		{
			iconElectric.SetActive(true);
		}

		// The convention value is used as an index, so it must be below conventions.Length.
		conventions[(int)SingletonBehaviour<GuitarTunaSettings>.Instance.conventionLanguage].SetActive(true);
		
		SetCalibrateText();
	}

	private void StartAnimation()
	{
		// Opens only while the tuner is the current main screen; at any other time the ready
		// signal is ignored.
		if(GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Tuner) return;
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		rootCanvasGroup.alpha = 1f;
		// The flag selects the entry point. When false, the first screen opens with every
		// sub-panel hidden; when true, the panel opens straight onto the tuning list.
		if(!GUIStarterAndLoader.openSecondScreenInSettings)
		{
			GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Tuner_Settings_FirstScreen;
			tuningCanvas.SetActive(false);
			headCanvas.SetActive(false);
			conventionCanvas.SetActive(false);
			customCanvas.SetActive(false);
			instrumentCanvas.SetActive(false);
			if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
			rootAnimation.Play("SettingsOpen1Screen_Android");
			androidFirstScreenAnimation.Play("AnimateSettings_Android");
		}
		else
		{
			GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments;
			tuningCanvas.SetActive(true);
			headCanvas.SetActive(false);
			conventionCanvas.SetActive(false);
			customCanvas.SetActive(false);
			instrumentCanvas.SetActive(false);
			if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
			rootAnimation.Play("SettingsOpen2Screen_Android");
			androidSecondScreenAnimation.Play("AnimateSettings_Android");
		}
		
		// Reads the stored T0 value on every open so the label matches it.
		ChangeTuningName();
	}

	/// <summary>
	/// Reads the stored "T0" value, the default guitar tuning until one is chosen. It drops the
	/// first 4 characters and looks up the rest as a localisation key; for example, "abcdStandard"
	/// looks up "Standard".
	/// </summary>
	private void ChangeTuningName()
	{
		string tuningName = GuitarTunaSettings.GetString("T0", TuningsAndInstruments.DefaultGuitarTuning);
		// The stored value must be at least 4 characters long, or Substring throws.
		nameTuning.text = Localization.Get("tuningName") + " " + Localization.Get(tuningName.Substring(4, tuningName.Length-4));
	}

	private void BackButtonPressed()
	{
		// Each case steps back one level. Third-level screens go to the second level through
		// FromCustomPressed or FromLicensePressed, second-level screens go to the first, and the
		// first screen closes the panel.
		switch(GUIStarterAndLoader.currentSecondaryMenu)
		{
		case GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments:
			// When the panel was opened directly on the tuning list there is no first screen to
			// return to, so back closes the panel instead.
			if(GUIStarterAndLoader.openSecondScreenInSettings)
			{
				StartCoroutine(ClosePressed());
			}
			else
			{
				ToSettingsPressed();
			}
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_Headstock:
		case GlobalState.SecondaryScreens.Tuner_Settings_Convention:
			ToSettingsPressed();
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_License:
			FromLicensePressed();
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_SelectedInstruments:
		case GlobalState.SecondaryScreens.Tuner_Settings_CustomTunings:
			FromCustomPressed();
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_FirstScreen:
			StartCoroutine(ClosePressed());
			break;
		}
	}
	
	#region HAND
	/// <summary>
	/// Only flips the slider between 0 and 1. The value is saved and the event raised in
	/// ChangedHand, not here.
	/// </summary>
	public void PressedHand()
	{
		sliderHand_Android.value = ((int)sliderHand_Android.value == 1) ? 0 : 1;
	}
	
	public void ChangedHand()
	{
		SaveHand((int)sliderHand_Android.value);
		if(OnChangeHandFromSettings != null)
		{
			OnChangeHandFromSettings();
		}
	}
	
	private void SaveHand(int sliderValue)
	{
		// Slider 1 stores rightHand false and RightHand 0; slider 0 stores true and 1. This
		// matches the inversion in Init.
		SingletonBehaviour<GuitarTunaSettings>.Instance.rightHand = (sliderValue == 1) ? false : true;
		PlayerPrefs.SetInt("RightHand", (sliderValue == 1) ? 0 : 1);
	}
	#endregion HAND

	#region MUTE
	public void PressedMute()
	{
		sliderMute_Android.value = ((int)sliderMute_Android.value == 1) ? 0 : 1;
	}
	
	public void ChangedMute()
	{
		SaveMute((int)sliderMute_Android.value);
	}
	
	private void SaveMute(int sliderValue)
	{
		SingletonBehaviour<GuitarTunaSettings>.Instance.muteSound = (sliderValue == 1);
		PlayerPrefs.SetInt("MuteTuner", sliderValue);
	}
	#endregion MUTE

	#region NOTIFICATION
	public void PressedNotification()
	{
		sliderNotification_Android.value = ((int)sliderNotification_Android.value == 1) ? 0 : 1;
	}
	
	public void ChangedNotification()
	{
		SaveNotification((int)sliderNotification_Android.value);
	}

	private void SaveNotification(int sliderValue)
	{
		SingletonBehaviour<GuitarTunaSettings>.Instance.notification = (sliderValue == 1);
		PlayerPrefs.SetInt("Notification", sliderValue);
	}
	#endregion NOTIFICATION

	#region ACCURACY
	public void PressedAccuracy()
	{
		sliderAccuracy_Android.value = ((int)sliderAccuracy_Android.value == 1) ? 0 : 1;
	}

	public void ChangedAccuracy()
	{
		SaveAccuracy((int)sliderAccuracy_Android.value);
		// Turning pro accuracy on also sets tutorialPro, flushes PlayerPrefs to disk and shows the
		// warning popup. Turning it off goes only through SaveAccuracy.
		if((int)sliderAccuracy_Android.value == 1)
		{
			SingletonBehaviour<GuitarTunaSettings>.Instance.tutorialPro = true;
			SingletonBehaviour<GuitarTunaSettings>.Instance.proAccuracy = true;
			PlayerPrefs.SetInt("TutorialPro", 1);
			PlayerPrefs.SetInt("ProAccuracy", 1);
			PlayerPrefs.Save();
			WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		}
	}

	private void SaveAccuracy(int sliderValue)
	{
		SingletonBehaviour<GuitarTunaSettings>.Instance.proAccuracy = (sliderValue == 1);
		PlayerPrefs.SetInt("ProAccuracy", sliderValue);
	}

	/// <summary>
	/// Runs on the popup's OK. It forces the slider to 1 and reruns ChangedAccuracy, so the
	/// on-branch and its saves execute.
	/// </summary>
	private void ChangeAccuracyFromPopup()
	{
		sliderAccuracy_Android.value = 1;
		ChangedAccuracy();
	}
	#endregion ACCURACY

	#region HEAD STOCK
	public void AcousticPressed()
	{
		iconAcoustic.SetActive(true);
		iconElectric.SetActive(false);
		ChangeGuitar(true);
	}
	
	public void ElectricPressed()
	{
		iconAcoustic.SetActive(false);
		iconElectric.SetActive(true);
		ChangeGuitar(false);
	}
	
	/// <summary>
	/// Saves the choice, raises OnChangeHead for listeners, then closes the whole panel rather than
	/// stepping back a level.
	/// </summary>
	private void ChangeGuitar(bool acoustic)
	{
		PlayerPrefs.SetInt("AcousticGuitar", (acoustic) ? 1 : 0);
		SingletonBehaviour<GuitarTunaSettings>.Instance.acousticHeadstock = acoustic;
		if(OnChangeHead != null)
		{
			OnChangeHead();
		}
		StartCoroutine(ClosePressed());
	}
	
	public void CalibrateIncrease()
	{
		SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz++;
		// Keeps the value in 415 to 466. Example: at 466 an increase gives 467, which is clamped
		// back to 466.
		if(SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz > 466) SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz = 466;
		SetCalibrateText();
	}

	public void CalibrateDecrease()
	{
		SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz--;
		if(SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz < 415) SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz = 415;
		SetCalibrateText();
	}

	private void SetCalibrateText()
	{
		// Runs after every calibration change. It redraws the label, shows the reset button only
		// when the value is not 440, saves CalibrateHz and raises OnChangeCalibration. Init calls
		// it too, so each Start also saves and raises the event once.
		calibrateText.text = SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz+" "+Localization.Get("Hz");
		if(SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz != 440)
		{
			calibrateResetButton.SetActive(true);
		}
		else
		{
			calibrateResetButton.SetActive(false);
		}
		GuitarTunaSettings.SaveInt("CalibrateHz", SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz);

		if(OnChangeCalibration != null)
		{
			OnChangeCalibration();
		}
	}

	public void CalibrateReset()
	{
		StartCoroutine(CalibrateResetCoroutine());
	}

	/// <summary>
	/// The reset waits SettingsDelays.TransitionDelay first, presumably so the button's press feedback can play
	/// before the button is hidden.
	/// </summary>
	IEnumerator CalibrateResetCoroutine()
	{
		yield return new WaitForSeconds(SettingsDelays.TransitionDelay);
		SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz = 440;
		SetCalibrateText();	
	}
	#endregion HEAD STOCK

	#region CONVENTION
	/// <summary>
	/// convention is the Convention value; it also indexes conventions. The old marker is turned off before
	/// conventionLanguage is overwritten, since that field is what locates it.
	/// </summary>
	public void ConventionPressed(int convention)
	{
		conventions[(int)SingletonBehaviour<GuitarTunaSettings>.Instance.conventionLanguage].SetActive(false);
		conventions[convention].SetActive(true);
		PlayerPrefs.SetInt("NamingConvention", convention);
		SingletonBehaviour<GuitarTunaSettings>.Instance.conventionLanguage = (Drasaren.WelEvaluator.Tuner.Convention)convention;
		if(OnChangeConvention != null) OnChangeConvention();
		StartCoroutine(ClosePressed());
	}
	#endregion CONVENTION

	#region PRIVAREN
	public void PrivarenSettingsPressed()
	{
		// Records the press, then sends a tracking call whose target depends on the platform.
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("YS_Settings_Pressed");

		var analytics = new Analytics();

		if(DeviceTypeUtils.isAndroid())
		{
			analytics.SendTrackingInfo(this, "market://details?id=com.example.musictrainer", AnalyticsName.SETTINGS.ToString());
		}
		else
		{
			analytics.SendTrackingInfo(this, "http://www.musictrainer.example", AnalyticsName.SETTINGS.ToString());
		}
	}
	#endregion PRIVAREN

	/// <summary>
	/// Sets the top-bar title for the target screen at once, waits 0.1 s, then shows the top bar
	/// and records the screen. During that wait currentSecondaryMenu still holds the old screen, so
	/// a back press in that window acts on the previous screen.
	/// </summary>
	IEnumerator ChangeSettings(GlobalState.SecondaryScreens screen)
	{
		switch(screen)
		{
		case GlobalState.SecondaryScreens.Tuner_Settings_FirstScreen:
			if(OnChangeStatusOfTopBar != null)
				OnChangeStatusOfTopBar("settingsMenu", GlobalState.AndroidTopBarIcon.None);
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_CustomTunings:
		case GlobalState.SecondaryScreens.Tuner_Settings_SelectedInstruments:
		case GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments:
			if(OnChangeStatusOfTopBar != null)
				OnChangeStatusOfTopBar("tuningList", GlobalState.AndroidTopBarIcon.None);
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_Headstock:
		case GlobalState.SecondaryScreens.Tuner_Settings_Convention:
			if(OnChangeStatusOfTopBar != null)
				OnChangeStatusOfTopBar("headList", GlobalState.AndroidTopBarIcon.None);
			break;
		case GlobalState.SecondaryScreens.Tuner_Settings_License:
			if(OnChangeStatusOfTopBar != null)
				OnChangeStatusOfTopBar("fontLicenses", GlobalState.AndroidTopBarIcon.None);
			break;
		}

		yield return new WaitForSeconds(0.1f);

		if(OnShowTopBar != null)
			OnShowTopBar();
		GUIStarterAndLoader.currentSecondaryMenu = screen;
	}

	#region TUNINGS
	public void ToTuningsPressed()
	{
		StartCoroutine(ToTunings());
	}
	
	/// <summary>
	/// The transition delay runs before any canvas changes. The tuning panel is then enabled and
	/// the other second-level panels disabled before the 1-to-2 clip plays.
	/// </summary>
	IEnumerator ToTunings()
	{
		yield return new WaitForSeconds(SettingsDelays.TransitionDelay);
		
		tuningCanvas.SetActive(true);
		headCanvas.SetActive(false);
		conventionCanvas.SetActive(false);
		AnimateFrom1To2Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments));
	}
	#endregion TUNINGS

	#region HEAD STOCK
	public void ToHeadstockPressed()
	{
		StartCoroutine(ToHeadstock());
	}
	
	IEnumerator ToHeadstock()
	{
		yield return new WaitForSeconds(SettingsDelays.TransitionDelay);
		
		headCanvas.SetActive(true);
		tuningCanvas.SetActive(false);
		conventionCanvas.SetActive(false);
		AnimateFrom1To2Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_Headstock));
	}
	#endregion HEAD STOCK
	
	#region CLOSE
	/// <summary>
	/// Shows the top bar at once. After the transition delay it restores the gear icon with an
	/// empty title, raises OnCloseSettings and clears both navigation fields, so a later open uses
	/// the first screen unless openSecondScreenInSettings is set again.
	/// </summary>
	IEnumerator ClosePressed()
	{
		if(OnShowTopBar != null)
			OnShowTopBar();
		
		yield return new WaitForSeconds(SettingsDelays.TransitionDelay);

		if(OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.Gear);
		
		if(OnCloseSettings != null)
			OnCloseSettings();
			
		GUIStarterAndLoader.openSecondScreenInSettings = false;
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.None;
	}
	#endregion CLOSE

	/// <summary>
	/// Handler for TuningListItem.OnCloseSettings. It closes the panel the same way the back button
	/// does on the first screen.
	/// </summary>
	private void AndroidCloseSettings()
	{	
		StartCoroutine(ClosePressed());
	}
	
	private void iOSCloseSettings ()
	{			
		switch(GUIStarterAndLoader.currentSecondaryMenu)
		{
		case GlobalState.SecondaryScreens.Tuner_Settings_SelectedInstruments:
		case GlobalState.SecondaryScreens.Tuner_Settings_CustomTunings:
			rootAnimation.Play("SettingsClose3_iOS");
			break;			
		case GlobalState.SecondaryScreens.Tuner_Settings_Headstock:
		case GlobalState.SecondaryScreens.Tuner_Settings_Convention:
		case GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments:
			instrumentCanvas.SetActive(false);
			customCanvas.SetActive(false);
			if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
			rootAnimation.Play("SettingsClose2_iOS");
			break;
		default:	
			tuningCanvas.SetActive(false);
			customCanvas.SetActive(false);
			headCanvas.SetActive(false);
			conventionCanvas.SetActive(false);
			instrumentCanvas.SetActive(false);
			if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
			rootAnimation.Play("SettingsClose_iOS");
			break;
		}	
	}

	#region CONVENTION
	public void ToConventionPressed()
	{
		StartCoroutine(ToConvention());	
	}
	
	/// <summary>
	/// Same pattern as ToTunings: wait, show the convention panel, hide the other second-level
	/// panels, animate, then record the screen.
	/// </summary>
	IEnumerator ToConvention()
	{
		yield return new WaitForSeconds(SettingsDelays.TransitionDelay);
		
		conventionCanvas.SetActive(true);
		tuningCanvas.SetActive(false);
		headCanvas.SetActive(false);
		AnimateFrom1To2Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_Convention));
	}
	#endregion CONVENTION

	#region SETTINGS
	/// <summary>
	/// Leaves the second-level canvases as they are; the next To* call sets them again.
	/// </summary>
	public void ToSettingsPressed()
	{	
		AnimateFrom2To1Screen();
		if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_FirstScreen));
	}
	#endregion SETTINGS

	#region LICENSE
	/// <summary>
	/// Records Tuner_Settings_Convention as the screen returned to, so a further back press goes to
	/// the first screen.
	/// </summary>
	public void FromLicensePressed()
	{
		AnimateFrom3To2Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_Convention));
	}
	#endregion LICENSE

	#region CUSTOM
	public void FromCustomPressed()
	{	
		AnimateFrom3To2Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_Top3AndInstruments));
	}

	/// <summary>
	/// The third level shows one panel at a time, so showing custom hides instrument and license
	/// before the 2-to-3 clip plays.
	/// </summary>
	public void ToCustomPressed()
	{	
		customCanvas.SetActive(true);
		instrumentCanvas.SetActive(false);
		if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
		AnimateFrom2To3Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_CustomTunings));
	}
	#endregion CUSTOM

	#region INSTRUMENT
	public void ToInstrumentPressed()
	{
		instrumentCanvas.SetActive(true);
		customCanvas.SetActive(false);
		if(licenseCanvas.activeSelf) licenseCanvas.SetActive(false);
		AnimateFrom2To3Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_SelectedInstruments));
	}
	#endregion INSTRUMENT

	#region LICENSE
	public void ToLicensePressed()
	{	
		if(!licenseCanvas.activeSelf) licenseCanvas.SetActive(true);
		instrumentCanvas.SetActive(false);
		customCanvas.SetActive(false);
		AnimateFrom2To3Screen();
		StartCoroutine(ChangeSettings(GlobalState.SecondaryScreens.Tuner_Settings_License));
	}
	#endregion LICENSE


	#region SHORTCUT METHODS
	/// <summary>
	/// Each wrapper plays one named clip on rootAnimation, so the name must match a clip on that
	/// component.
	/// </summary>
	private void AnimateFrom1To2Screen()
	{
		rootAnimation.Play("SettingsFrom1To2");
	}
	
	private void AnimateFrom2To1Screen()
	{
		rootAnimation.Play("SettingsFrom2To1");
	}
	
	private void AnimateFrom2To3Screen()
	{
		rootAnimation.Play("SettingsFrom2To3");
	}
	
	private void AnimateFrom3To2Screen()
	{
		rootAnimation.Play("SettingsFrom3To2");
	}
	#endregion SHORTCUT METHODS
	#endregion OPERATORS

	#region DELEGATES
	/// <summary>
	/// Static events let listeners subscribe without a reference to this instance. Each raise site
	/// checks for null first, because no listener may be attached.
	/// </summary>
	public delegate void TunerSettings_Callback();
	public static event TunerSettings_Callback OnChangeConvention;
	public static event TunerSettings_Callback OnChangeCalibration;
	public static event TunerSettings_Callback OnChangeHead;
	public static event TunerSettings_Callback OnChangeHandFromSettings;
	public static event TunerSettings_Callback OnCloseSettings;
	public static event TunerSettings_Callback OnShowTopBar;
	
	/// <summary>
	/// OnChangeStatusOfTopBar uses this two-argument form. It carries the title key from
	/// ChangeSettings, or an empty string on close, together with the icon to show.
	/// </summary>
	public delegate void TunerSettings_Callback<S, T>(S parameter1, T parameter2);
	public static event TunerSettings_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
	#endregion DELEGATES
}
