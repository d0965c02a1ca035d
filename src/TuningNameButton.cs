/*
 * Shows the current tuning name, kept up to date through TuningsAndInstruments.OnNewTuningName,
 * and raises the static OnPressed_TuningName when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TuningNameButton : MonoBehaviour 
{
	public Text text;
	public delegate void TuningNameButton_Callback();

	public static event TuningNameButton_Callback OnPressed_TuningName;

	void Awake()
	{
		TuningsAndInstruments.OnNewTuningName += ChangeName;
	}
	void OnDestroy()
	{
		TuningsAndInstruments.OnNewTuningName -= ChangeName;
	}
	public void Pressed()
	{
		if (OnPressed_TuningName!=null)
			OnPressed_TuningName();
	}
	void ChangeName(string tuningName)
	{
		text.text = tuningName;
	}
}
