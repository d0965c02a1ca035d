/*
 * Drives the Library settings panel. SettingsButton.OnReady opens it, but only while Library is
 * the current menu. The fingering and rotation sliders act as on/off switches stored in
 * GuitarTunaSettings and PlayerPrefs. Picking an instrument waits for the panel to close, then
 * raises the top bar, instrument and close events in that order. Other UI code listens through the
 * static events, and OnDisable clears the secondary-menu state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LibrarySettings : MonoBehaviour 
{
	public Animation iOSAnimation;
	public Animation androidAnimation;

	public Slider sliderFingering_iOS;
	public Slider sliderRotate_iOS;

	public Slider sliderFingering_Android;
	public Slider sliderRotate_Android;

	public GameObject iconGuitar;
	public GameObject iconUkulele;
	
	/// <summary>
	/// The static events are raised only when they have subscribers. Each raise is guarded by a
	/// null check because an event with no handlers is null.
	/// </summary>
	public delegate void LibrarySettings_Callback();
	public static event LibrarySettings_Callback OnCloseSettings;

	public delegate void LibrarySettings_Callback<T>(T parameter);
	public delegate void LibrarySettings_Callback<S, T>(S parameter1, T parameter2);
	public static event LibrarySettings_Callback<float> OnChangeFingering;
	public static event LibrarySettings_Callback<float> OnChangeRotation;
	public static event LibrarySettings_Callback<TuningsAndInstruments.Instrument> OnChangeInstrument;
	public static event LibrarySettings_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
	
	private CanvasGroup rootCanvasGroup;
	
	void Awake()
	{
		// Needs a child named "Root" that has a CanvasGroup; otherwise this line throws.
		rootCanvasGroup = transform.FindChild("Root").GetComponent<CanvasGroup>();

		BackButton.OnPressed += iOSBackButtonPressed;
		SettingsButton.OnReady += StartAnimation;

		// Any instrument other than Ukulele, including Guitar, shows the guitar icon.
		if (GuitarTunaSettings.Instance.tunerInstrument == TuningsAndInstruments.Instrument.Guitar)
		{
			iconGuitar.SetActive(true);
			iconUkulele.SetActive(false);
		}
		else if (GuitarTunaSettings.Instance.tunerInstrument == TuningsAndInstruments.Instrument.Ukulele)
		{
			iconGuitar.SetActive(false);
			iconUkulele.SetActive(true);
		}
		else
		{
			iconGuitar.SetActive(true);
			iconUkulele.SetActive(false);
		}
	}

	void Start()
	{
		// Each bool setting maps to a slider value of 1 for true and 0 for false.
		sliderRotate_Android.value = 	GuitarTunaSettings.Instance.privarenRotation	? 1 : 0;
		sliderFingering_Android.value =	GuitarTunaSettings.Instance.showColorInfo		? 1 : 0;
	}
	
	void OnDestroy()
	{
		BackButton.OnPressed -= iOSBackButtonPressed;
		SettingsButton.OnReady -= StartAnimation;
	}
	
	/// <summary>
	/// Hiding the panel clears the secondary-menu marker set in StartAnimation.
	/// </summary>
	void OnDisable()
	{
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.None;
	}
	
	void iOSBackButtonPressed()
	{
	}
	
	/// <summary>
	/// This runs on every SettingsButton.OnReady, and the menu check keeps it from opening on other
	/// screens. It activates the panel, marks it as the secondary menu, makes Root visible and
	/// plays the Android slide-in.
	/// </summary>
	void StartAnimation()
	{
		if (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Library)
			return;
		
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Library_Settings;
		rootCanvasGroup.alpha = 1.0f;

		androidAnimation.Play("AnimateSettings_Android");
	}
	
	/// <summary>
	/// The slider value is truncated to an int before saving, so 0.6 saves 0 and turns the setting
	/// off. Listeners still receive the raw float.
	/// </summary>
	public void ChangedFingering()
	{
		SaveFingering((int)sliderFingering_Android.value);
		if (OnChangeFingering != null)
			OnChangeFingering(sliderFingering_Android.value);
	}
	
	/// <summary>
	/// Flips the slider: 1 becomes 0 and any other value becomes 1.
	/// </summary>
	public void PressedFingering()
	{
		sliderFingering_Android.value = (sliderFingering_Android.value == 1) ? 0 : 1;
	}
	
	/// <summary>
	/// Stores the setting under "FingeringCL" in PlayerPrefs; 1 means on and anything else off.
	/// </summary>
	void SaveFingering(int sliderValue)
	{
		GuitarTunaSettings.Instance.showColorInfo = (sliderValue == 1);
		PlayerPrefs.SetInt("FingeringCL", sliderValue);
	}
	
	public void ChangedRotation()
	{
		SaveRotation((int)sliderRotate_Android.value);
		if (OnChangeRotation != null)
			OnChangeRotation(sliderRotate_Android.value);
	}
	
	public void PressedRotation()
	{
		sliderRotate_Android.value = (sliderRotate_Android.value == 1) ? 0 : 1;
	}
	
	/// <summary>
	/// Same pattern as SaveFingering, under the key "RotateDiagCL".
	/// </summary>
	void SaveRotation(int sliderValue)
	{
		GuitarTunaSettings.Instance.privarenRotation = (sliderValue == 1);
		PlayerPrefs.SetInt("RotateDiagCL", sliderValue);
	}
	
	public void PressedGuitar()
	{
		StartCoroutine(PressedGuitarCoroutine());
	}
	
	/// <summary>
	/// The wait lets the closing animation finish. Then the top bar title and icons are reset, the
	/// guitar icon is shown, OnChangeInstrument fires and OnCloseSettings fires last. The choice is
	/// not written to GuitarTunaSettings here.
	/// </summary>
	IEnumerator PressedGuitarCoroutine() 
	{		 
		yield return new WaitForSeconds(SettingsDelays.waitForClosingAndroidSettings); // Android Native Turn "OFF" 
		
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar("libraryTitle", GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);
		
		iconGuitar.SetActive(true);
		iconUkulele.SetActive(false);			
		if (OnChangeInstrument != null)
			OnChangeInstrument(TuningsAndInstruments.Instrument.Guitar);
		
		if (OnCloseSettings != null)
			OnCloseSettings();
	}
	
	public void PressedUkulele()
	{
		StartCoroutine(PressedUkuleleCoroutine());
	}
	
	/// <summary>
	/// Mirrors PressedGuitarCoroutine with the ukulele icon and Instrument.Ukulele.
	/// </summary>
	IEnumerator PressedUkuleleCoroutine() 
	{
		yield return new WaitForSeconds(SettingsDelays.waitForClosingAndroidSettings); // Android Native Turn "OFF" 

		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar("libraryTitle", GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);

		iconUkulele.SetActive(true);
		iconGuitar.SetActive(false);
		if (OnChangeInstrument != null)
			OnChangeInstrument(TuningsAndInstruments.Instrument.Ukulele);

		if (OnCloseSettings != null)
			OnCloseSettings();
	}
}
