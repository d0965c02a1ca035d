/*
 * Drives the Metronome settings panel, a list of keys that MetronomeKeyItem objects mark with
 * ticks. Awake narrows Root and subscribes to the button events. Start broadcasts MainMetronome's
 * current key so the matching item shows its tick. Pressed either closes at once or, for a real
 * key, waits for the close animation and then updates the top bar, broadcasts the key and closes.
 */
using UnityEngine;
using System.Collections;

public class MetronomeSettings : MonoBehaviour 
{
	public Animation iOSAnimation;
	public Animation androidAnimation;

	public delegate void MetronomeSettings_Callback();
	public static event MetronomeSettings_Callback OnCloseSettings;

	public delegate void MetronomeSettings_Callback<T>(T parameter);
	public static event MetronomeSettings_Callback<int> OnMetronomeSettingsPressed;
	
	public delegate void MetronomeSettings_Callback<S, T>(S parameter1, T parameter2);
	public static event MetronomeSettings_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	private CanvasGroup rootCanvasGroup;
	
	void Awake()
	{
		rootCanvasGroup = transform.FindChild("Root").GetComponent<CanvasGroup>();
		// Moves Root's left anchor to 65% of the parent's width, so the panel starts there.
		rootCanvasGroup.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.65f,0);
		BackButton.OnPressed += iOSBackButtonPressed;
		SettingsButton.OnReady += StartAnimation;
	}

	void OnDestroy()
	{
		BackButton.OnPressed -= iOSBackButtonPressed;
		SettingsButton.OnReady -= StartAnimation;
	}

	void Start()
	{
		// For objects present when the scene loads, every Awake runs before any Start, so the
		// MetronomeKeyItems have subscribed by the time this broadcast fires.
		if (OnMetronomeSettingsPressed != null)
			OnMetronomeSettingsPressed(SingletonBehaviour<MainMetronome>.Instance.currentKey);
	}

	void OnDisable()
	{
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.None;
	}
	
	void iOSBackButtonPressed()
	{
	}
	
	/// <summary>
	/// Only opens while Metronome is the current menu. It then activates the panel, sets the
	/// secondary menu, shows Root and plays the Android slide-in.
	/// </summary>
	void StartAnimation()
	{
		if (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Metronome)
			return;
		
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Metronome_Settings;
		rootCanvasGroup.alpha = 1.0f;

		androidAnimation.Play("AnimateSettings_Android");
	}
	
	public void Pressed(int key)
	{
		StartCoroutine(PressedCoroutine(key));
	}
	
	/// <summary>
	/// A negative key, such as -1, closes at once, with no delay, no top bar change and no key
	/// broadcast. A key of 0 or more waits, resets the top bar, lets the items update their ticks
	/// and then closes. The key is not stored in MainMetronome by this code.
	/// </summary>
	IEnumerator PressedCoroutine(int key) 
	{
		if (key < 0)
		{
			if (OnCloseSettings != null)
				OnCloseSettings();
		}
		else
		{
			yield return new WaitForSeconds(SettingsDelays.waitForClosingAndroidSettings); // Android Native Turn "OFF" 
			if (OnChangeStatusOfTopBar != null)
				OnChangeStatusOfTopBar("metronomeTitle", GlobalState.AndroidTopBarIcon.ThreeDots);
			if (OnMetronomeSettingsPressed != null)
				OnMetronomeSettingsPressed(key);
			if (OnCloseSettings != null)
				OnCloseSettings();
		}
	}	
}
