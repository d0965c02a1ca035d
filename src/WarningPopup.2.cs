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
	/// show shows or hides the window; title and text are localization keys for its title and body.
	/// </summary>
	public static void ShowWarningWindow(bool show, string title="", string text="")
	{
		ShowWarningWindow_Default (show, title, text);
	}
	static void ShowWarningWindow_Default(bool show, string title="", string text="")
	{
		// Set before touching the window so other input is already blocked.
		warningActive = show; // set it first that we can't click anything else

		// Looks up the popup by path once and caches it in a static field.
		if (warningTransform == null)
				{
					warningTransform = GameObject.Find("Canvas/Popup/Warning(Clone)").transform;
					warningTransform.gameObject.SetActive(show);
				}
		else
				{
					warningTransform.gameObject.SetActive(show);
				}

		if (show)
				{
					warningTransform.Find("Title").GetComponent<Text>().text = global::Localization.Get(title);
					warningTransform.Find("Text").GetComponent<Text>().text = global::Localization.Get(text);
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
