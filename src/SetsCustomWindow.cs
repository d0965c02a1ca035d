using UnityEngine;

/// <summary>
/// Settings screen of the custom games: the saved chord sets, each to load or delete.
/// </summary>
public class SetsCustomWindow : MonoBehaviour {

	public delegate void SetsCustomWindow_Callback();
	public delegate void SetsCustomWindow_Callback<S, T>(S parameter1, T parameter2);

	public static event SetsCustomWindow_Callback OnCloseSettings;
	public static event SetsCustomWindow_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	private CanvasGroup rootCanvasGroup;

	void Awake() {
		rootCanvasGroup = transform.FindChild("Root").GetComponent<CanvasGroup>();
		SettingsButton.OnReady += StartAnimation;
	}

	void OnDestroy() {
		SettingsButton.OnReady -= StartAnimation;
	}

	void StartAnimation() {
		if (GUIStarterAndLoader.currentSecondaryMenu != GlobalState.SecondaryScreens.Games_Custom)
			return;
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Games_Settings_CustomLoad;
		rootCanvasGroup.alpha = 1;
	}

	public void LoadSet(int index) {
		GUIStarterAndLoader.Instance.GetCustomMiniGameGO().GetComponent<CustomPackMenu>().OnChangeSet(index);
	}

	public void DeleteSet(int index) {
		GUIStarterAndLoader.Instance.GetCustomMiniGameGO().GetComponent<CustomPackMenu>().OnDeleteSet(index);
		// The custom screen is current again, as after Escape: the shell then hides these sets on close.
		GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Games_Custom;
		if (OnChangeStatusOfTopBar != null) {
			OnChangeStatusOfTopBar("chooseChords", GlobalState.AndroidTopBarIcon.Gear);
		}
		if (OnCloseSettings != null) {
			OnCloseSettings();
		}
	}
}
