/*
 * Keeps the app's settings as public fields, read once from PlayerPrefs in Awake, each key with
 * its own default. Awake registers the singleton, loads, then adds one to the session count and
 * saves it, so the stored count grows by one per Awake. The static helpers write straight to
 * PlayerPrefs and do not update these fields.
 */
using UnityEngine;

/// <summary>
/// The app's saved settings, loaded from PlayerPrefs when the app starts. Every start counts as a
/// session.
/// </summary>
public class GuitarTunaSettings : SingletonBehaviour<GuitarTunaSettings> {

	public int sessionCount;
	public bool showCarosel;

	public bool rightHand;
	public bool muteSound;
	public bool notification;
	public bool proAccuracy;
	public bool tutorialPro;
	public bool acousticHeadstock;
	public int calibrateHz;
	public Drasaren.WelEvaluator.Tuner.Convention conventionLanguage;
	/// <summary>
	/// Load never reads this flag, so it keeps its initial true.
	/// </summary>
	public bool ConventionSharp = true;

	public TuningsAndInstruments.Instrument tunerInstrument;
	public string tuningName;

	public bool privarenRotation;
	public bool showColorInfo;

	public int isRate;
	public int tunedYS;
	public int ratePrevious;
	public int tunedPrevious;

	public bool firstTimeAutoButttonPressed;
	public bool firstTimeAlternativeTuning;
	public bool firstTimeUkulele;
	public bool firstTimeCava;
	public bool firstTimeBass;
	public bool firstTime12Guitar;

	void Awake() {
		RegisterSingleton();
		Load();
		// Counting after Load means the very first start stores 1.
		sessionCount++;
		SaveInt("SessionCount", sessionCount);
		Save();
	}

	void OnDestroy() {
		UnregisterSingleton();
	}

	private void Load() {
		sessionCount = PlayerPrefs.GetInt("SessionCount", 0);
		// The intro flag is saved inverted: 1 once the intro has been shown.
		showCarosel = PlayerPrefs.GetInt("showCarosel", 0) == 0;

		rightHand = PlayerPrefs.GetInt("RightHand", 1) == 1;
		muteSound = PlayerPrefs.GetInt("MuteTuner", 0) == 1;
		notification = PlayerPrefs.GetInt("Notification", 1) == 1;
		proAccuracy = PlayerPrefs.GetInt("ProAccuracy", 0) == 1;
		tutorialPro = PlayerPrefs.GetInt("TutorialPro", 0) == 1;
		acousticHeadstock = PlayerPrefs.GetInt("AcousticGuitar", 1) == 1;
		calibrateHz = PlayerPrefs.GetInt("CalibrateHz", 440);
		// The stored int is cast straight to the enum, defaulting to 0.
		conventionLanguage = (Drasaren.WelEvaluator.Tuner.Convention)PlayerPrefs.GetInt("NamingConvention", 0);

		tunerInstrument = (TuningsAndInstruments.Instrument)PlayerPrefs.GetInt("TunerInstrument", 0);
		// The tuning name is stored under key T0; with nothing stored, the default guitar tuning
		// is used.
		tuningName = PlayerPrefs.GetString("T0", TuningsAndInstruments.DefaultGuitarTuning);

		privarenRotation = PlayerPrefs.GetInt("RotateDiagCL", 0) == 1;
		showColorInfo = PlayerPrefs.GetInt("FingeringCL", 0) == 1;

		isRate = PlayerPrefs.GetInt("Rated", 0);
		tunedYS = PlayerPrefs.GetInt("TunedYS", 0);
		// Both previous-time values default to -5 rather than 0 when their key is missing.
		ratePrevious = PlayerPrefs.GetInt("RatePreviousTime", -5);
		tunedPrevious = PlayerPrefs.GetInt("TunedPreviousTime", -5);

		firstTimeAutoButttonPressed = PlayerPrefs.GetInt("autoFirstTime", 0) == 1;
		firstTimeAlternativeTuning = PlayerPrefs.GetInt("alternativeFirstTime", 0) == 1;
		firstTimeUkulele = PlayerPrefs.GetInt("ukuleleFirstTime", 0) == 1;
		firstTimeCava = PlayerPrefs.GetInt("cavaFirstTime", 0) == 1;
		firstTimeBass = PlayerPrefs.GetInt("bassFirstTime", 0) == 1;
		firstTime12Guitar = PlayerPrefs.GetInt("guitar12FirstTime", 0) == 1;
	}

	public static void SaveInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// Values set through SaveInt reach disk only when this runs or Unity saves PlayerPrefs itself.
	/// </summary>
	public static void Save() {
		PlayerPrefs.Save();
	}

	public static string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(key, defaultValue);
	}
}
