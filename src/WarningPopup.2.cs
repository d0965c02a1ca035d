using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WarningPopup : MonoBehaviour 
{
	public static bool warningActive = false; // means that we cannot go back to tuning mode, only through close button in Warning window
	
	static Transform warningTransform;

	void Awake()
	{
		GUIStarterAndLoader.OnEscapePressed_Warning += ClosePopup;
	}
	void OnDestroy()
	{
		GUIStarterAndLoader.OnEscapePressed_Warning -= ClosePopup;
	}
	/// <summary>
	/// A shows or hides; B and C are localization keys for title and body.
	/// </summary>
	public static void ShowWarningWindow(bool A, string B="", string C="")
	{
		ShowWarningWindow_Default (A, B, C);
	}
	static void ShowWarningWindow_Default(bool A, string B="", string C="")
	{
		// Set before touching the window so other input is already blocked.
		warningActive = A; // set it first that we can't click anything else

		// Looks up the popup by path once and caches it in a static field.
		if (warningTransform == null)
				{
					warningTransform = GameObject.Find("Canvas/Popup/Warning(Clone)").transform;
					warningTransform.gameObject.SetActive(A);
				}
		else
				{
					warningTransform.gameObject.SetActive(A);
				}

		if (A)
				{
					warningTransform.Find("Title").GetComponent<Text>().text = global::Localization.Get(B);
					warningTransform.Find("Text").GetComponent<Text>().text = global::Localization.Get(C);
				}
	}
	public void ClosePopup()
	{
		StartCoroutine(ClosePopupCoroutine());
	}
	IEnumerator ClosePopupCoroutine()
	{
		// Waits Constants.BUTTON_WAIT_TIME seconds before clearing the tutorial state and hiding.
		yield return new WaitForSeconds(Constants.BUTTON_WAIT_TIME);

		TutorialScript.tutorialState = TutorialScript.Tutorial.None;
		ShowWarningWindow(false, string.Empty, string.Empty);
	}
}
