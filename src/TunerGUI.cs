using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The widgets of the tuner screen that TunerHistory drives: needle, cents, note letter, in-tune
/// bars, direction arrows, string buttons and pegs.
/// </summary>
public class TunerGUI : MonoBehaviour
{
	public TunerHistory tunerHistory;
	public StringButton[] stringButtons;
	public ThingsResizer[] pegResizer;
	public bool autoMode = true;

	public Text letterDisplay;
	public ThingsResizer letterResize;
	public Text needleCents;
	public Image needleCentsBG;
	public Transform needleTransform;
	public GameObject beginerGO;
	public Slider barLeft;
	public Slider barRight;

	public GameObject arrowFlat;
	public GameObject arrowSharp;

	/// <summary>
	/// Shows a string and a peg for each string of the tuning.
	/// </summary>
	public void ShowStrings(int count)
	{
		for (int i = 0; i < stringButtons.Length; i++)
		{
			stringButtons[i].gameObject.SetActive(i < count);
			pegResizer[i].gameObject.SetActive(i < count);
		}
	}

	/// <summary>
	/// -1 shows the arrow of a note below the target, 1 the arrow of a note above it.
	/// </summary>
	public void ActivateArrow(int direction)
	{
		arrowFlat.SetActive(direction < 0);
		arrowSharp.SetActive(direction > 0);
	}

	public void DisableArrow()
	{
		arrowFlat.SetActive(false);
		arrowSharp.SetActive(false);
	}

	/// <summary>
	/// Shows the note name of a string of the tuning in the chosen naming convention; -1 clears
	/// the display.
	/// </summary>
	public void ShowLetterOnDisplay(int stringId)
	{
		Drasaren.WelEvaluator.Tuner tuner = tunerHistory.tunerObject;
		if (stringId < 0 || tuner == null)
		{
			letterDisplay.text = string.Empty;
			return;
		}
		int midiNote = Mathf.RoundToInt(tuner.semitonesAtoAFromFrequency(tuner.getCurrentTuningNoteFrequency(stringId)));
		letterDisplay.text = Drasaren.WelEvaluator.Tuner.getNoteNameForNoteIdx(midiNote % 12, GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp);
	}
}
