/*
 * Drives a permission popup found in the scene by path and cached in static fields. Showing it
 * sets the static permissionActive flag, fills the title and text with localized strings, and
 * shows the Settings child only when the RECORD_AUDIO request check fails. Escape, a button press,
 * or a resume from pause each close it: the tutorial state is reset, OnOk listeners run, and the
 * window is hidden. The escape handler is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PermissionPopup : MonoBehaviour {
	
	public delegate void PermissionPopup_Callback ();
	public static event PermissionPopup_Callback OnOk;
	
	public static bool permissionActive;
	
	static Transform permissionTransform;
	static GameObject settingsGO;
	
	void Awake () {
		GUIStarterAndLoader.OnEscapePressed_Permission += ClosePopup;
	}
	
	void OnDestroy () {
		GUIStarterAndLoader.OnEscapePressed_Permission -= ClosePopup;
	}

	/// <summary>
	/// This runs on every resume, whatever permissionActive is, so OnOk fires 0.1 s later even if
	/// the popup was already hidden.
	/// </summary>
	void OnApplicationPause (bool pause) {

		if (!pause) {
			StartCoroutine (CloseAfterPauseCoroutine ());
		}
	}

	public static void ShowPermissionWindow (bool show, string title = "", string text = "") {
	
		permissionActive = show;
		
		// The first call looks up the popup and caches it along with its Settings child, so
		// settingsGO is only assigned on that path.
		if (permissionTransform == null) {

			permissionTransform = GameObject.Find ("Canvas/Popup/PermissionPopup(Clone)").transform;

			permissionTransform.gameObject.SetActive (show);
			settingsGO = permissionTransform.Find ("Settings").gameObject;

		} else {
			permissionTransform.gameObject.SetActive (show);
		}
		

		if (show) {
			permissionTransform.Find ("Title").GetComponent<Text> ().text = title.Localize ();
			permissionTransform.Find ("Text").GetComponent<Text> ().text = text.Localize ();

			// When the check returns true, Settings is hidden; when it returns false, Settings is
			// shown.
			if (NoodlePermissionGranter.AllowedToShowRequestPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO)) {
				settingsGO.SetActive (false);
			} else {
				settingsGO.SetActive (true);
			}
		}
				
	}
	
	public void ClosePopup () {
		StartCoroutine (ClosePopupCoroutine ());
	}

	IEnumerator ClosePopupCoroutine () {
		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		Close ();
	}

	IEnumerator CloseAfterPauseCoroutine () {
		yield return new WaitForSeconds (0.1f);
		Close ();
	}

	/// <summary>
	/// OnOk listeners run before the window is hidden, so they still see permissionActive as true.
	/// </summary>
	void Close () {
		TutorialScript.tutorialState = TutorialScript.Tutorial.None;

		if (OnOk != null)
			OnOk ();

		ShowPermissionWindow (false);
	}
	
	public void OpenSettings () {
		StartCoroutine (OpenSettingsCoroutine ());
	}
	
	IEnumerator OpenSettingsCoroutine () {
		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		NoodlePermissionGranter.OpenSettingsAndroid ();
	}
}
