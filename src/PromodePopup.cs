/*
 * Shows or hides a tutorial popup that is found once by its canvas path and cached in a static
 * field. Accepting it turns on two settings in memory and in PlayerPrefs, shows a warning window,
 * raises OnOk and hides the popup. Cancel, which the back key also reaches, only raises OnCancel
 * and hides it; both paths wait Constants.BUTTON_WAIT_TIME first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PromodePopup : MonoBehaviour 
{
	public static bool popupActive;
	static Transform popupTransform;

	public delegate void PromodePopup_Callback();
	public static event PromodePopup_Callback OnOk;
	public static event PromodePopup_Callback OnCancel;

	//-------------------------------------------------------------------------------

	void Awake()
	{
		GUIStarterAndLoader.OnEscapePressed_Pro += CancelPressed;
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		GUIStarterAndLoader.OnEscapePressed_Pro -= CancelPressed;
	}

	//-------------------------------------------------------------------------------

	public static void ShowWindow(bool show)
	{
		popupActive = show;

		// Because GameObject.Find skips inactive objects, the popup must be active the first time
		// this runs or it is not found.
		if(popupTransform == null)
		{
			popupTransform = GameObject.Find("Canvas/Popup/PromodeTutorial(Clone)").transform;
			popupTransform.gameObject.SetActive(show);
		}
		else
			popupTransform.gameObject.SetActive(show);
	}

	//-------------------------------------------------------------------------------

	public void OkPressed()
	{
		StartCoroutine(OkPressedCoroutine());
	}

	//-------------------------------------------------------------------------------

	IEnumerator OkPressedCoroutine()
	{
		yield return new WaitForSeconds(Constants.BUTTON_WAIT_TIME);

		SingletonBehaviour<GuitarTunaSettings>.Instance.tutorialPro = true;
		SingletonBehaviour<GuitarTunaSettings>.Instance.proAccuracy = true;

		// Writing both keys as 1 and saving at once keeps the two settings on after a restart,
		// matching the in-memory values set just above.
		PlayerPrefs.SetInt("TutorialPro", 1);
		PlayerPrefs.SetInt("ProAccuracy", 1);
		PlayerPrefs.Save();

		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");

		if(OnOk != null)
			OnOk();
		
		ShowWindow(false);
	}

	//-------------------------------------------------------------------------------

	public void CancelPressed()
	{
		StartCoroutine(CancelPressedCoroutine());
	}

	//-------------------------------------------------------------------------------

	IEnumerator CancelPressedCoroutine()
	{
		yield return new WaitForSeconds(Constants.BUTTON_WAIT_TIME);

		if(OnCancel != null)
			OnCancel();

		ShowWindow(false);
	}
}
