/*
 * Relays settings-screen signals: Awake subscribes to tuning-name presses, the Android settings'
 * ready and disabling events, escape presses and the close requests of six settings windows, and
 * re-raises them through the static events OnPressed, OnReady, OnClosePressed and OnClose.
 * OnDestroy removes each subscription Awake adds, so a destroyed instance no longer handles those
 * events.
 */
using UnityEngine;
using System.Collections;

public class SettingsButton : MonoBehaviour 
{
	public delegate void SettingsButton_Callback();

	public static event SettingsButton_Callback OnPressed;
	public static event SettingsButton_Callback OnReady;
	public static event SettingsButton_Callback OnClosePressed;
	public static event SettingsButton_Callback OnClose;

	void Awake()
	{
		TuningNameButton.OnPressed_TuningName += OpenSecondScreen;

		AndroidEmptySettings.OnEveryThingReady += ReadyToShowContent;
		
		GUIStarterAndLoader.OnEscapePressed_Settings += Close;

		TunerSettings.OnCloseSettings += Close;
		MetronomeSettings.OnCloseSettings += Close;
		LibrarySettings.OnCloseSettings += Close;
		ShopSettings.OnCloseSettings += Close;
		GamesCustomWindow.OnCloseSettings += Close;
		SetsCustomWindow.OnCloseSettings += Close;

		// CLOSE
		AndroidEmptySettings.OnReadyForDisabling += DisableContent;
	}
	void OnDestroy()
	{
		TuningNameButton.OnPressed_TuningName -= OpenSecondScreen;

		AndroidEmptySettings.OnEveryThingReady -= ReadyToShowContent;
		
		GUIStarterAndLoader.OnEscapePressed_Settings -= Close;

		TunerSettings.OnCloseSettings -= Close;
		MetronomeSettings.OnCloseSettings -= Close;
		LibrarySettings.OnCloseSettings -= Close;
		ShopSettings.OnCloseSettings -= Close;
		GamesCustomWindow.OnCloseSettings -= Close;
		SetsCustomWindow.OnCloseSettings -= Close;

		AndroidEmptySettings.OnReadyForDisabling -= DisableContent;
	}
	private void OpenSecondScreen()
	{
		// The flag is set before Pressed runs, so it is already true when OnPressed handlers are
		// called.
		GUIStarterAndLoader.openSecondScreenInSettings = true;
		Pressed ();
	}
	public void Pressed()
	{
		// A press on an inactive object does nothing and raises no event.
		if (!gameObject.activeInHierarchy)
						return;

		// While the metronome settings are the current secondary menu, a press closes them by
		// raising OnClosePressed instead of OnPressed.
		if (GUIStarterAndLoader.currentSecondaryMenu == GlobalState.SecondaryScreens.Metronome_Settings)
				{
				   Close();
				   return;
				}

		if (OnPressed != null)
						OnPressed ();
	}
	IEnumerator iOS_WaitForReady()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		ReadyToShowContent();
	}
	void ReadyToShowContent()
	{
		if (OnReady!=null)
			OnReady();
	}
	public void Close()
	{
		if (OnClosePressed!=null)
			OnClosePressed();
	}
	void DisableContent()
	{
		if (OnClose!=null)
			OnClose();
	}
}
