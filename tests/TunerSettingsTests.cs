using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TunerSettingsTests
{
	const string Root = "Canvas/TunerSettings(Clone)/Root/";

	static void NewScene()
	{
		EngineHost.PrefsFile = null;
		EngineHost.Reset();
	}

	// The app with the microphone on, the tuner screen's tunings and tuning name, the settings as the
	// shell builds them, and the backdrop's ready signal that shows them.
	static GameObject OpenSettings()
	{
		NoodlePermissionGranter.Granted = true;
		new GameObject("App", typeof(GuitarTunaSettings), typeof(GuitarTunaInitializer), typeof(MicrophoneHandler));
		GameObject name = new GameObject("TuningName", typeof(Text), typeof(TuningNameButton));
		name.GetComponent<TuningNameButton>().text = name.GetComponent<Text>();
		new GameObject("TunerMain", typeof(TuningsAndInstruments));
		GameObject backdrop = new GameObject("EmptyAndroidSettings", typeof(Animation), typeof(AndroidEmptySettings), typeof(SettingsButton));
		backdrop.GetComponent<AndroidEmptySettings>().mainAnimation = backdrop.GetComponent<Animation>();
		GameObject canvas = new GameObject("Canvas");
		GameObject popups = new GameObject("Popup");
		popups.transform.SetParent(canvas.transform);
		UnityEngine.Object.Instantiate(Resources.Load("PrefabsUGUI/Popup/Warning"), popups.transform);
		GameObject settings = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("PrefabsUGUI/Settings/TunerSettings"), canvas.transform);
		settings.SetActive(false);
		GUIStarterAndLoader.currentMenu = GlobalState.MainScreens.Tuner;
		GUIStarterAndLoader.openSecondScreenInSettings = false;
		EngineHost.Step();
		backdrop.GetComponent<AndroidEmptySettings>().MakeItTransparent();
		EngineHost.Run(0.5f);
		return settings;
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void SettingsShowStoredValuesAndSaveChanges()
	{
		NewScene();
		PlayerPrefs.SetInt("CalibrateHz", 442);
		GameObject settings = OpenSettings();

		Assert.Equal(1f, settings.transform.Find("Root").GetComponent<CanvasGroup>().alpha);
		Assert.Equal("Tuning: Standard", Label(Root + "FirstScreen/Tunings/Text"));
		Assert.Equal("442 Hz", Label(Root + "FirstScreen/Calibrate/Text"));

		EngineHost.PressButton(Root + "FirstScreen/Hand");
		EngineHost.PressButton(Root + "FirstScreen/Accuracy");
		Assert.Equal(0, PlayerPrefs.GetInt("RightHand"));
		Assert.Equal(1, PlayerPrefs.GetInt("ProAccuracy"));
		Assert.Equal("Pro accuracy", Label("Canvas/Popup/Warning(Clone)/Title"));

		EngineHost.PressButton(Root + "FirstScreen/Convention");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "SecondScreen/Convention/German");
		EngineHost.Run(0.5f);
		Assert.Equal(Drasaren.WelEvaluator.Tuner.Convention.German, GuitarTunaSettings.Instance.conventionLanguage);
		Assert.Equal(GlobalState.SecondaryScreens.None, GUIStarterAndLoader.currentSecondaryMenu);
	}

	[Fact]
	public void CalibrationStopsAtItsLimitsAndReachesTheTuner()
	{
		NewScene();
		PlayerPrefs.SetInt("CalibrateHz", 465);
		OpenSettings();

		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Up");
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Up");
		Assert.Equal("466 Hz", Label(Root + "FirstScreen/Calibrate/Text"));
		Assert.Equal(466, PlayerPrefs.GetInt("CalibrateHz"));
		Assert.Equal(82.41f * 466f / 440f, MicrophoneHandler.Instance.GetTuningNoteReferenceFrequency(0), 2);

		GuitarTunaSettings.Instance.calibrateHz = 416;
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Down");
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Down");
		Assert.Equal(415, PlayerPrefs.GetInt("CalibrateHz"));

		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Reset");
		EngineHost.Run(0.5f);
		Assert.Equal(440, PlayerPrefs.GetInt("CalibrateHz"));
		Assert.False(GameObject.Find(Root + "FirstScreen/Calibrate/Reset").activeSelf);
	}

	[Fact]
	public void ChosenTuningReachesTheTunerAndTheTuningName()
	{
		NewScene();
		// The lowest string of Drop D, D2.
		TestWav.Use(73.42f, 6f);
		OpenSettings();

		EngineHost.PressButton(Root + "FirstScreen/Tunings");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "SecondScreen/Tunings/Instruments");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "ThirdScreen/Instruments/GuitarDropD");
		EngineHost.Run(2.5f);

		Assert.Equal("Drop D", Label("TuningName"));
		Assert.Equal("T001DropD", PlayerPrefs.GetString("T0"));
		Assert.Equal("T000Standard", PlayerPrefs.GetString("T1"));
		Assert.Equal(0, MicrophoneHandler.Instance.CurrentNote());
		Assert.InRange(MicrophoneHandler.Instance.FrequencyDifference(), -5f, 5f);
	}
}
