/*
 * Controls a shared popup that is found once by its canvas path. The static ShowWindow shows or
 * hides it and fills its title and text from localization keys, and the instance buttons raise
 * OnOk, OnCancel or OnSave before hiding it. The back key reaches CancelPressed through
 * GUIStarterAndLoader's escape event, and popupActive mirrors the last show state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupsWindow : MonoBehaviour 
{
	public static bool popupActive;
	static Transform popupTransform;

	public delegate void PopupsWindow_Callback();
	public static event PopupsWindow_Callback OnOk;
	public static event PopupsWindow_Callback OnCancel;

	public delegate void PopupsWindow_Callback<T>(T parameter);
	public static event PopupsWindow_Callback<string> OnSave;

	//-------------------------------------------------------------------------------

	void Awake()
	{
		GUIStarterAndLoader.OnEscapePressed_Popup += CancelPressed;
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		GUIStarterAndLoader.OnEscapePressed_Popup -= CancelPressed;
	}

	//-------------------------------------------------------------------------------

	public static void ShowWindow(bool show, string title = "", string text = "")
	{
		popupActive = show;

		// GameObject.Find only returns active objects, so the first call must happen while the
		// popup is active; after that the transform is cached in a static field.
		if(popupTransform == null)
		{
			popupTransform = GameObject.Find("Canvas/Popup/SavePopup(Clone)").transform;
			popupTransform.gameObject.SetActive(show);
		}
		else
			popupTransform.gameObject.SetActive(show);

		if(show)
		{
			popupTransform.Find("Title").GetComponent<Text>().text = Localization.Get(title);
			// An empty text key leaves the previous body text in place.
			if(text != string.Empty)
				popupTransform.Find("Text").GetComponent<Text>().text = Localization.Get(text);
		}
	}

	//-------------------------------------------------------------------------------

	public void OkPressed()
	{
		StartCoroutine(OkPressedCoroutine());
	}

	//-------------------------------------------------------------------------------

	IEnumerator OkPressedCoroutine()
	{
		// The event fires only after Constants.BUTTON_WAIT_TIME, and the popup is hidden after its
		// handlers return.
		yield return new WaitForSeconds(Constants.BUTTON_WAIT_TIME);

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

	//-------------------------------------------------------------------------------

	public void OkInputPressed()
	{
		// This reads the label under InputField on this object and hides the window right away,
		// without the button delay.
		if(OnSave != null)
			OnSave(transform.Find("InputField/Text").GetComponent<Text>().text);

		ShowWindow(false);
	}
}
