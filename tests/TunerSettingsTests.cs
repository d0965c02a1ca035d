/*
 * Tests the tuner settings screen reached from the gear on the top bar. OpenSettings launches the
 * app and writes calibrateHz before opening the screen, so the screen shows that value.
 * PressTuning walks the first, second and third screens to pick an instrument tuning, waiting
 * between presses. The tests check shown text, the PlayerPrefs each control writes, the
 * calibration limits, and how a paid tuning leads to the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TunerSettingsTests
{
	const string Root = "Canvas/Fullscreen/TunerSettings(Clone)/Root/";

	// A later launch, on the tuner; the gear on the top bar opens its settings, which show the values
	// the settings hold.
	static GameObject OpenSettings(int calibrateHz = 440)
	{
		App.Launch();
		// Written after launch and before the gear press so the screen reads this value.
		GuitarTunaSettings.Instance.calibrateHz = calibrateHz;
		App.Press("TopMainMenu_Android(Clone)/Gear");
		return GameObject.Find("Canvas/Fullscreen/TunerSettings(Clone)");
	}

	[Fact]
	public void SettingsShowStoredValuesAndSaveChanges()
	{
		GameObject settings = OpenSettings(442);

		Assert.Equal(1f, settings.transform.Find("Root").GetComponent<CanvasGroup>().alpha);
		Assert.Equal("Tuning: Standard", App.TextOf(Root + "FirstScreen/Tunings/Text"));
		Assert.Equal("442 Hz", App.TextOf(Root + "FirstScreen/Calibrate/Text"));

		// Hand and Accuracy each flip a setting and store it at once: RightHand becomes 0 and
		// ProAccuracy 1, and pro accuracy opens its warning.
		EngineHost.PressButton(Root + "FirstScreen/Hand");
		EngineHost.PressButton(Root + "FirstScreen/Accuracy");
		Assert.Equal(0, PlayerPrefs.GetInt("RightHand"));
		Assert.Equal(1, PlayerPrefs.GetInt("ProAccuracy"));
		Assert.Equal("Pro accuracy", App.TextOf("Canvas/Popup/Warning(Clone)/Title"));

		EngineHost.PressButton(Root + "FirstScreen/Convention");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "SecondScreen/Convention/German");
		EngineHost.Run(0.5f);
		// Choosing German sets the naming convention and leaves the secondary screen.
		Assert.Equal(Drasaren.WelEvaluator.Tuner.Convention.German, GuitarTunaSettings.Instance.conventionLanguage);
		Assert.Equal(GlobalState.SecondaryScreens.None, GUIStarterAndLoader.currentSecondaryMenu);
	}

	[Fact]
	public void CalibrationStopsAtItsLimitsAndReachesTheTuner()
	{
		OpenSettings(465);

		// From 465, two presses stop at 466, so the second press changes nothing.
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Up");
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Up");
		Assert.Equal("466 Hz", App.TextOf(Root + "FirstScreen/Calibrate/Text"));
		Assert.Equal(466, PlayerPrefs.GetInt("CalibrateHz"));
		// The tuner's reference scales with the calibration: 82.41 Hz times 466/440 is about 87.28
		// Hz for string 0.
		Assert.Equal(82.41f * 466f / 440f, MicrophoneHandler.Instance.GetTuningNoteReferenceFrequency(0), 2);

		// From 416, two Down presses stop at 415.
		GuitarTunaSettings.Instance.calibrateHz = 416;
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Down");
		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Down");
		Assert.Equal(415, PlayerPrefs.GetInt("CalibrateHz"));

		EngineHost.PressButton(Root + "FirstScreen/Calibrate/Reset");
		EngineHost.Run(0.5f);
		Assert.Equal(440, PlayerPrefs.GetInt("CalibrateHz"));
		// Reset puts 440 back and hides its own button.
		Assert.False(GameObject.Find(Root + "FirstScreen/Calibrate/Reset").activeSelf);
	}

	static void PressTuning(string item)
	{
		EngineHost.PressButton(Root + "FirstScreen/Tunings");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "SecondScreen/Tunings/Instruments");
		EngineHost.Run(0.5f);
		EngineHost.PressButton(Root + "ThirdScreen/Instruments/" + item);
		// Half a second between screens and 2.5 seconds after the last press let the choice take
		// effect before the test checks it.
		EngineHost.Run(2.5f);
	}

	[Fact]
	public void PaidTuningOpensTheShopAndAFreeOneIsChosen()
	{
		OpenSettings();
		PressTuning("GuitarDropD");
		Assert.True(App.Shown("Canvas/Fullscreen/ShopMainScroll(Clone)"));
		Assert.Equal("Standard", App.TextOf("TunerMain(Clone)/TuningName"));
		// The default argument lets this pass both when T0 still holds the standard tuning and
		// when T0 was never written.
		Assert.Equal("T000Standard", PlayerPrefs.GetString("T0", "T000Standard"));

		App.Escape();
		App.Press("TopMainMenu_Android(Clone)/Gear");
		PressTuning("GuitarElectricStandard");
		// A free tuning becomes T0 and the previous T0 moves to T1.
		Assert.Equal("T100Standard", PlayerPrefs.GetString("T0"));
		Assert.Equal("T000Standard", PlayerPrefs.GetString("T1"));
	}
}
