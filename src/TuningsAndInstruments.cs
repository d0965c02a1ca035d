using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The instruments and their tunings, read from the data file Tunings, and the tuning chosen. The
/// chosen tuning goes to the tuner with the calibration applied, and the last three chosen are
/// kept under "T0".."T2" ("T0" is the current one).
/// </summary>
public class TuningsAndInstruments : MonoBehaviour {

	public enum Instrument { Guitar, GuitarElectric, Ukulele, Cavaquinho, Bass4, Bass5, Guitar12 }

	public delegate void TuningsAndInstruments_Callback();
	public delegate void TuningsAndInstruments_Callback<T>(T parameter);

	public static event TuningsAndInstruments_Callback OnTuningWasChanged;
	public static event TuningsAndInstruments_Callback<string> OnNewTuningName;

	public static TuningsAndInstruments Instance;

	public static string DefaultGuitarTuning = "T000Standard";
	public const string CustomGuitarTuningName = "T099Custom";
	public static bool CustomGuitarTuning;

	public string choosedTuning = DefaultGuitarTuning;
	public bool acousticGuitar = true;

	class Tuning {
		public Instrument instrument;
		public string name;
		public string[] notes;
		public int[] octaves;
		public float[] frequencies;
		public string pack;
	}

	List<Tuning> tunings = new List<Tuning>();
	Tuning current;
	bool sentToScreen, sentToMicrophone;

	void Awake() {
		Instance = this;
		Load();
		TunerSettings.OnChangeCalibration += SendToTuner;
	}

	void OnDestroy() {
		TunerSettings.OnChangeCalibration -= SendToTuner;
		if (Instance == this) Instance = null;
	}

	void Start() {
		SetCurrent(GuitarTunaSettings.GetString("T0", DefaultGuitarTuning));
	}

	/// <summary>
	/// The tuners appear a few frames after start, so the tuning is sent to each once it is there.
	/// </summary>
	void Update() {
		if (!sentToScreen || !sentToMicrophone) SendToNewTuners();
	}

	/// <summary>
	/// One line per tuning: instrument|name|note octave frequency, ... (string 0 first)|pack.
	/// </summary>
	void Load() {
		TextAsset data = Resources.Load<TextAsset>("Tunings");
		foreach (string line in data.text.Split('\n')) {
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			string[] parts = line.Trim().Split('|');
			string[] strings = parts[2].Split(',');
			Tuning tuning = new Tuning();
			tuning.instrument = (Instrument)System.Enum.Parse(typeof(Instrument), parts[0]);
			tuning.name = parts[1];
			tuning.pack = parts[3];
			tuning.notes = new string[strings.Length];
			tuning.octaves = new int[strings.Length];
			tuning.frequencies = new float[strings.Length];
			for (int i = 0; i < strings.Length; i++) {
				string[] note = strings[i].Trim().Split(' ');
				tuning.notes[i] = note[0];
				tuning.octaves[i] = int.Parse(note[1]);
				tuning.frequencies[i] = float.Parse(note[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			tunings.Add(tuning);
		}
		LoadCustom();
	}

	/// <summary>
	/// The custom guitar tuning is kept as MIDI note numbers under "CustomTuning".
	/// </summary>
	void LoadCustom() {
		Tuning custom = Find(CustomGuitarTuningName);
		string saved = PlayerPrefs.GetString("CustomTuning", string.Empty);
		if (saved.Length == 0) return;
		string[] midi = saved.Split(',');
		for (int i = 0; i < custom.notes.Length; i++) SetCustomNote(custom, i, int.Parse(midi[i]));
	}

	void SetCustomNote(Tuning custom, int stringId, int midi) {
		custom.notes[stringId] = Drasaren.WelEvaluator.Tuner.getNoteNameForNoteIdx(midi, true);
		custom.octaves[stringId] = Drasaren.WelEvaluator.Tuner.getOctave4ForNoteIdx(midi);
		custom.frequencies[stringId] = 440f * Mathf.Pow(2f, (midi - 69) / 12f);
	}

	Tuning Find(string name) {
		foreach (Tuning tuning in tunings) {
			if (tuning.name == name) return tuning;
		}
		return null;
	}

	public int CustomNote(int stringId) {
		return Midi(Find(CustomGuitarTuningName).frequencies[stringId]);
	}

	static int Midi(float frequency) {
		return Mathf.RoundToInt(12f * Mathf.Log(frequency / 440f, 2f)) + 69;
	}

	/// <summary>
	/// Moves one string of the custom guitar tuning by the given semitones and saves it.
	/// </summary>
	public void ChangeCustomNote(int stringId, int semitones) {
		Tuning custom = Find(CustomGuitarTuningName);
		SetCustomNote(custom, stringId, CustomNote(stringId) + semitones);
		string saved = string.Empty;
		for (int i = 0; i < custom.notes.Length; i++) saved += (i > 0 ? "," : string.Empty) + CustomNote(i);
		PlayerPrefs.SetString("CustomTuning", saved);
		if (current == custom) SendToTuner();
	}

	/// <summary>
	/// A tuning is locked while its pack (a SaveShop flag; "free" for none) is not bought, unless all
	/// tunings or the pro version are.
	/// </summary>
	public bool Locked(string name) {
		Tuning tuning = Find(name);
		if (tuning == null || tuning.pack == "free" || SaveShop.guitarCustomOpen || SaveShop.proVersion) return false;
		return !(bool)typeof(SaveShop).GetField(tuning.pack).GetValue(null);
	}

	public string NoteName(string name, int stringId) {
		Tuning tuning = Find(name);
		return tuning.notes[stringId] + tuning.octaves[stringId];
	}

	/// <summary>
	/// Makes the named tuning current, first of the three last chosen, and tells the listeners.
	/// </summary>
	public void ChooseTuning(string name) {
		string previous1 = GuitarTunaSettings.GetString("T0", DefaultGuitarTuning);
		string previous2 = GuitarTunaSettings.GetString("T1", string.Empty);
		if (previous1 != name) {
			PlayerPrefs.SetString("T2", (previous2 != name) ? previous2 : GuitarTunaSettings.GetString("T2", string.Empty));
			PlayerPrefs.SetString("T1", previous1);
		}
		PlayerPrefs.SetString("T0", name);
		SetCurrent(name);
		GuitarTunaSettings.SaveInt("TunerInstrument", (int)current.instrument);
		GuitarTunaSettings.Save();
		if (OnTuningWasChanged != null) OnTuningWasChanged();
	}

	void SetCurrent(string name) {
		current = Find(name);
		if (current == null) current = Find(DefaultGuitarTuning);
		choosedTuning = current.name;
		CustomGuitarTuning = current.name == CustomGuitarTuningName;
		SingletonBehaviour<GuitarTunaSettings>.Instance.tunerInstrument = current.instrument;
		SingletonBehaviour<GuitarTunaSettings>.Instance.tuningName = current.name;
		SendToTuner();
		if (OnNewTuningName != null) OnNewTuningName(Localization.Get(current.name.Substring(4)));
	}

	/// <summary>
	/// Sends the current tuning to the tuners, every frequency scaled by the calibration (A4 in Hz):
	/// the tuner screen's own tuner, beside this component, and the microphone's.
	/// </summary>
	void SendToTuner() {
		sentToScreen = sentToMicrophone = false;
		SendToNewTuners();
	}

	/// <summary>
	/// Sends the current tuning to each tuner that is there and has not had it yet, with the note
	/// range its strings need.
	/// </summary>
	void SendToNewTuners() {
		TunerHistory history = GetComponent<TunerHistory>();
		bool toScreen = !sentToScreen && history != null && history.tunerObject != null;
		MicrophoneHandler microphone = SingletonBehaviour<MicrophoneHandler>.Instance;
		bool toMicrophone = !sentToMicrophone && microphone != null && !microphone.isTunerObjectNull();
		if (!toScreen && !toMicrophone) return;
		float[] frequencies = new float[current.frequencies.Length];
		int lowest = int.MaxValue, highest = int.MinValue;
		for (int i = 0; i < frequencies.Length; i++) {
			frequencies[i] = current.frequencies[i] * SingletonBehaviour<GuitarTunaSettings>.Instance.calibrateHz / 440f;
			lowest = Mathf.Min(lowest, Midi(frequencies[i]));
			highest = Mathf.Max(highest, Midi(frequencies[i]));
		}
		if (toScreen) {
			history.tunerObject.setTuning(frequencies, (string[])current.notes.Clone(), (int[])current.octaves.Clone());
			history.tunerObject.welObject.SetTunerNoteRange(lowest, highest);
			// setTuning leaves the tuner chromatic: a fixed string the tuning has stays fixed.
			history.SetAutoMode(history.notePressed < 0 || history.notePressed >= frequencies.Length);
			history.tunerGUI.ShowStrings(frequencies.Length);
			sentToScreen = true;
		}
		if (toMicrophone) {
			microphone.SetTuningNotes(frequencies, (string[])current.notes.Clone(), (int[])current.octaves.Clone());
			microphone.SetTuningMinAndMaxNote(lowest, highest);
			sentToMicrophone = true;
		}
	}

	public int HowManyStrings() {
		return current.frequencies.Length;
	}

	public void SameStringCompletedAndAnimate() {
	}

	public void DisableAllString() {
	}
}
