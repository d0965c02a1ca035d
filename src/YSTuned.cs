using UnityEngine;

/// <summary>
/// Popup shown after all strings are tuned, leading to the songs.
/// </summary>
public class YSTuned : MonoBehaviour {

	public delegate void YSTuned_Callback<T>(T parameter);

	public delegate void YSTuned_Callback<S, T>(S parameter1, T parameter2);

	public static event YSTuned_Callback<GlobalState.MainScreens> OnOpenScreen;
	public static event YSTuned_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	/// <summary>
	/// Going to the songs marks the popup as answered, so it is not offered again.
	/// </summary>
	public void OpenPressed() {
		SingletonBehaviour<GuitarTunaSettings>.Instance.tunedYS = 1;
		PlayerPrefs.SetInt("TunedYS", 1);
		PlayerPrefs.Save();

		gameObject.SetActive(false);

		// The top bar as the bottom menu's Songs button sends it: no title, no icons.
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.None);
		if (OnOpenScreen != null)
			OnOpenScreen(GlobalState.MainScreens.Songs);
	}

	public void ClosePressed() {
		gameObject.SetActive(false);
	}
}
