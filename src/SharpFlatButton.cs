using UnityEngine;
using UnityEngine.UI;

public class SharpFlatButton : MonoBehaviour 
{
	public Text text;
	public delegate void SharpFlatButton_Callback();

	public static event SharpFlatButton_Callback OnPressed_SharpFlat;

	/// <summary>
	/// Start shows flat before any press.
	/// </summary>
	void Start()
	{
		text.text = '♭'.ToString(); // that's way we can get 2 symbols with differen fonts without character set reload
	}
	public void Pressed()
	{
		// The label shows the opposite symbol of the current mode: sharp mode displays flat.
		MainLibrary.sharp = !MainLibrary.sharp;

		if (MainLibrary.sharp)
						text.text = '♭'.ToString();
		else
						text.text = '♯'.ToString();

		if (OnPressed_SharpFlat!=null)
			OnPressed_SharpFlat();
	}
}
