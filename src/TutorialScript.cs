/*
 * Decides which one-time hint or popup opens on the tuner screen. Start picks a hint from the
 * session count, while auto-button presses and tuning changes start further checks. Show gates
 * every request: nothing opens while a warning is active or tutorialState is not None. Each case
 * records that it has been shown, both in GuitarTunaSettings and under a saved int key. FirstTime
 * and TuningAndInstrument instead place a prefab under a child transform and leave tutorialState
 * at None.
 */
using UnityEngine;

public class TutorialScript : SingletonBehaviour<TutorialScript> 
{
	/// <summary>
	/// Any value other than None blocks every later Show until WarningPopup's close coroutine sets
	/// it back to None.
	/// </summary>
	public static Tutorial tutorialState = Tutorial.None;

	public enum Tutorial
	{
		None,
		AutoMode,
		AlternativeTuning,
		Ukulele,
		Cavaquinho,
		Bass,
		Guitar12,
		FirstTime,
		ProMode,
		TuningAndInstrument
	}
	void Awake()
	{
		RegisterSingleton();
		AutoButton.OnPressed_AutoButton += AutoPressed;
		TuningsAndInstruments.OnTuningWasChanged += TuningChosen;
	}
	
	void OnDestroy()
	{
		UnregisterSingleton();
		AutoButton.OnPressed_AutoButton -= AutoPressed;
		TuningsAndInstruments.OnTuningWasChanged -= TuningChosen;
	}

	// The tuner screen's opening: the first session's hint, the second's, then the pro popup.
	void Start()
	{
		int session = GuitarTunaSettings.Instance.sessionCount;
		// Session 1 gives FirstTime and session 2 gives TuningAndInstrument; any other count asks
		// for ProMode, which still needs a count above 1.
		Show(session == 1 ? Tutorial.FirstTime : session == 2 ? Tutorial.TuningAndInstrument : Tutorial.ProMode);
	}

	void AutoPressed()
	{
		Show(Tutorial.AutoMode);
	}

	// Each instrument case checks the tuning chosen; the first that fits shows, and blocks the rest.
	void TuningChosen()
	{
		// Relies on enum order: AlternativeTuning through Guitar12 are five consecutive members.
		for (Tutorial t = Tutorial.AlternativeTuning; t <= Tutorial.Guitar12; t++)
			Show(t);
	}

	public void Show(Tutorial tutorial)
	{
		if (WarningPopup.warningActive)
			return; // we show only 1 tutorial at the time
    
		// A tutorial opened earlier is still counted as open.
		if (tutorialState != Tutorial.None)
						return;

		switch (tutorial)
		{
		case Tutorial.AutoMode:
			// In each flag case, a flag already set turns the request into None, so tutorialState
			// is not blocked by a window that never opened.
			if (!GuitarTunaSettings.Instance.firstTimeAutoButttonPressed)
							{
									GuitarTunaSettings.SaveInt("autoFirstTime", 1);
									WarningPopup.ShowWarningWindow(true, string.Empty, "autoTutorial");

									GuitarTunaSettings.Instance.firstTimeAutoButttonPressed = true;
							}
			else
				tutorial = Tutorial.None;
			break;

		case Tutorial.AlternativeTuning:
			// Applies only to acoustic or electric guitar whose tuning name differs from the
			// default guitar tuning.
			if (!GuitarTunaSettings.Instance.firstTimeAlternativeTuning &&
			    (GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Guitar || GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.GuitarElectric) &&
			    GuitarTunaSettings.Instance.tuningName != TuningsAndInstruments.DefaultGuitarTuning)
							{
								GuitarTunaSettings.SaveInt("alternativeFirstTime", 1);
			 					WarningPopup.ShowWarningWindow(true, "TutorialAlternativeTitle" , "TutorialAlternative");

			 					GuitarTunaSettings.Instance.firstTimeAlternativeTuning = true;
							}
			else
				tutorial = Tutorial.None;
			break;

		case Tutorial.Ukulele:
			if (!GuitarTunaSettings.Instance.firstTimeUkulele &&  GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Ukulele)
							{
								GuitarTunaSettings.SaveInt("ukuleleFirstTime", 1);
								WarningPopup.ShowWarningWindow(true, "TutorialUkuleleTitle" , "TutorialUkulele");

								GuitarTunaSettings.Instance.firstTimeUkulele = true;
							}
			else
				tutorial = Tutorial.None;
			break;

		case Tutorial.Cavaquinho:
			if (!GuitarTunaSettings.Instance.firstTimeCava &&  GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Cavaquinho)
							{
								GuitarTunaSettings.SaveInt("cavaFirstTime", 1);
								WarningPopup.ShowWarningWindow(true, "TutorialCavaTitle" , "TutorialCava");

								GuitarTunaSettings.Instance.firstTimeCava = true;
							}
			else
				tutorial = Tutorial.None;
			break;

		case Tutorial.Bass:
			// Both the four- and five-string bass share one hint.
			if (!GuitarTunaSettings.Instance.firstTimeBass && (GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Bass4 || GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Bass5))
							{
								GuitarTunaSettings.SaveInt("bassFirstTime", 1);
								WarningPopup.ShowWarningWindow(true, "TutorialBassTitle" , "TutorialBass");

								GuitarTunaSettings.Instance.firstTimeBass = true;
							}
			else
				tutorial = Tutorial.None;
			break;

		case Tutorial.Guitar12:
			if (!GuitarTunaSettings.Instance.firstTime12Guitar &&  GuitarTunaSettings.Instance.tunerInstrument ==  TuningsAndInstruments.Instrument.Guitar12)
							{
								GuitarTunaSettings.SaveInt("guitar12FirstTime", 1);
								WarningPopup.ShowWarningWindow(true, "Tutorial12GuitarTitle" , "Tutorial12Guitar");

								GuitarTunaSettings.Instance.firstTime12Guitar = true;
							}
			else
				tutorial = Tutorial.None;
			break;
	   case Tutorial.FirstTime:
			// Both branches end at None, so a prefab tutorial never blocks later ones.
			if (GuitarTunaSettings.Instance.sessionCount == 1)
							{
								ShowTutorial(Tutorial.FirstTime, transform.Find("TopPart"));
								tutorial = Tutorial.None;
							}
			else
				tutorial = Tutorial.None;
			break;
		case Tutorial.TuningAndInstrument:
			if (GuitarTunaSettings.Instance.sessionCount == 2)
						{
							ShowTutorial(Tutorial.TuningAndInstrument, transform.Find("AndroidPart/Tuning"));
							tutorial = Tutorial.None;
						}
				else
					tutorial = Tutorial.None;
				break;
		
	   case Tutorial.ProMode:
			// Shown once, and never in the first session; afterwards tutorialState stays ProMode.
			if (!GuitarTunaSettings.Instance.tutorialPro && GuitarTunaSettings.Instance.sessionCount > 1)
							{
								GuitarTunaSettings.SaveInt("TutorialPro",1);
								PromodePopup.ShowWindow(true);
								GuitarTunaSettings.Instance.tutorialPro=true;
							}
			else
				tutorial = Tutorial.None;
			break;
		}

		// Runs on every call that gets past the two guards, even when nothing was shown.
		GuitarTunaSettings.Save();

		// tutorial is None unless a warning or popup was opened; WarningPopup resets this when closed.
		tutorialState = tutorial;
	}
	
	/// <summary>
	/// Any value other than FirstTime or TuningAndInstrument leaves popup null and returns without
	/// placing anything.
	/// </summary>
	void ShowTutorial(Tutorial tutorial, Transform parent)
	{
		GameObject popup=null;
		if (tutorial == Tutorial.FirstTime)
			popup = Instantiate(Resources.Load ("PrefabsUGUI/Popup/FirstTutorial"), Vector3.zero, Quaternion.identity) as GameObject;
		else if (tutorial == Tutorial.TuningAndInstrument)
			popup = Instantiate(Resources.Load ("PrefabsUGUI/Popup/InstrumentTutorial"), Vector3.zero, Quaternion.identity) as GameObject;
			

		if (popup == null)
						return;

		RectTransform rt = popup.transform as RectTransform;
		// SetParent keeps the world position by default, so scale and position are reset
		// afterwards to sit at the parent's anchor.
		rt.SetParent(parent);
		rt.localScale = Vector3.one;
		rt.anchoredPosition = Vector2.zero;
		rt.anchoredPosition3D = Vector3.zero;
	}
}
