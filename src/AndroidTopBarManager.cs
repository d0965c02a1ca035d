/*
 * Keeps the top bar's logo, title and icons in step with static OnChangeStatusOfTopBar events
 * raised by thirteen screens, all routed to ChangeStatusOfBar. That handler stores the requested
 * title and icon flags in newTitleText and newTopbarIcon. UpdateTopBar applies them and records
 * the shown title in prevTitleText. When the title switches between empty and non-empty, the
 * handler plays a transition clip instead of calling UpdateTopBar, so the stored values wait for
 * an outside call to the public UpdateTopBar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AndroidTopBarManager : MonoBehaviour
{
	public Animation mainAnimation;
	public Text title;
	public GameObject logoGO;
	public GameObject backButtonAndTitleGO;
	public GameObject threeDotsGO;
	public GameObject gearGO;
	public GameObject sharpFlatGO;
	public GameObject shadow;
	public GameObject blocker;

	string prevTitleText;
	string newTitleText;
	GlobalState.AndroidTopBarIcon newTopbarIcon;

	private void Awake () {

		MainMenuButton_Android.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		GUIStarterAndLoader.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		GamesMenu.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		LevelsMenu.OnChangeStatusOfTopBar += ChangeStatusOfBar; 
		Games.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		ToolsMain.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		MetronomeSettings.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		LibrarySettings.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		TunerSettings.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		CustomPackMenu.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		GamesCustomWindow.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		SetsCustomWindow.OnChangeStatusOfTopBar += ChangeStatusOfBar;
		YSTuned.OnChangeStatusOfTopBar += ChangeStatusOfBar;

	}

	/// <summary>
	/// Removes every handler added in Awake, so the static events keep no reference to a destroyed
	/// bar.
	/// </summary>
	private void OnDestroy () {

		MainMenuButton_Android.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		GUIStarterAndLoader.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		GamesMenu.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		LevelsMenu.OnChangeStatusOfTopBar -= ChangeStatusOfBar; 
		Games.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		ToolsMain.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		MetronomeSettings.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		LibrarySettings.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		TunerSettings.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		CustomPackMenu.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		GamesCustomWindow.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		SetsCustomWindow.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
		YSTuned.OnChangeStatusOfTopBar -= ChangeStatusOfBar;
	}

	private void ChangeStatusOfBar (string titleText, GlobalState.AndroidTopBarIcon topBarIcon) {

		bool newIsEmpty = string.IsNullOrEmpty (titleText);
		bool prevIsEmpty = string.IsNullOrEmpty (prevTitleText);

		newTitleText = titleText;
		newTopbarIcon = topBarIcon;

		// The shop screen, identified by its title key, shows the bar without its shadow, and
		// every other title turns the shadow back on.
		if (newTitleText.Equals ("shopTitle")) {

			shadow.SetActive (false);

		} else {

			if (!shadow.activeSelf) {

				shadow.SetActive (true);

			}

		}

		// True only when exactly one of the two titles is empty. For example, prev "" to new
		// "tuner" plays the clip, while "a" to "b" updates in place.
		if ((!newIsEmpty && prevIsEmpty) || (newIsEmpty && !prevIsEmpty)) {

			mainAnimation.Play ("AndroidTopBarMenuChange");

		} else {

			UpdateTopBar ();

		}
	}

	public void UpdateTopBar () {

		// An empty title shows the logo, and any other text hides it and shows the back button
		// with the localized title.
		bool isEmpty = string.IsNullOrEmpty (newTitleText);

		logoGO.SetActive (isEmpty);
		backButtonAndTitleGO.SetActive (!isEmpty);

		title.text = Localization.Get(newTitleText);

		StartCoroutine (BlockTopBar ());

		if (newTopbarIcon == GlobalState.AndroidTopBarIcon.None) {

			threeDotsGO.SetActive (false);
			gearGO.SetActive (false);
			sharpFlatGO.SetActive (false);

		} else {

			// ThreeDots wins over Gear, so a value with both flags shows only the three dots.
			if ((newTopbarIcon & GlobalState.AndroidTopBarIcon.ThreeDots) == GlobalState.AndroidTopBarIcon.ThreeDots) {

				threeDotsGO.SetActive (true);
				gearGO.SetActive (false);

			} else if ((newTopbarIcon & GlobalState.AndroidTopBarIcon.Gear) == GlobalState.AndroidTopBarIcon.Gear) {

				gearGO.SetActive (true);
				threeDotsGO.SetActive (false);

			} else {

				gearGO.SetActive (false);
				threeDotsGO.SetActive (false);

			}

			// FlatSharp is checked on its own, so it can appear beside either of the other icons.
			if ((newTopbarIcon & GlobalState.AndroidTopBarIcon.FlatSharp) == GlobalState.AndroidTopBarIcon.FlatSharp) {

				sharpFlatGO.SetActive (true);

			} else {

				sharpFlatGO.SetActive (false);

			}

		}

		// Saved last so that the next ChangeStatusOfBar compares against the title now on screen.
		prevTitleText = newTitleText;
	}

	IEnumerator BlockTopBar () {

		// This blocks input on the bar for Constants.BUTTON_WAIT_TIME seconds after each update.
		blocker.SetActive (true);

		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);

		blocker.SetActive (false);

	}
}
