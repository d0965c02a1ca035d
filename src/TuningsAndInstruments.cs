using UnityEngine;

/// <summary>
/// The instruments and their tunings, and the tuning chosen.
/// </summary>
public class TuningsAndInstruments : MonoBehaviour {

	public enum Instrument { Guitar, GuitarElectric, Ukulele, Cavaquinho, Bass4, Bass5, Guitar12 }

	public delegate void TuningsAndInstruments_Callback();
	public delegate void TuningsAndInstruments_Callback<T>(T parameter);

	public static event TuningsAndInstruments_Callback OnTuningWasChanged;
	public static event TuningsAndInstruments_Callback<string> OnNewTuningName;

	public static TuningsAndInstruments Instance;

	public static string DefaultGuitarTuning = "T000Standard";
	public static bool CustomGuitarTuning;

	public string choosedTuning = DefaultGuitarTuning;
	public bool acousticGuitar = true;

	void Awake() {
		Instance = this;
	}

	public int HowManyStrings() {
		return 6;
	}

	public void SameStringCompletedAndAnimate() {
	}

	public void DisableAllString() {
	}
}
