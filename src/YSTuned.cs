using UnityEngine;

/// <summary>
/// Popup shown after all strings are tuned, leading to the songs.
/// </summary>
public class YSTuned : MonoBehaviour {

	public delegate void YSTuned_Callback<T>(T parameter);

	public static event YSTuned_Callback<GlobalState.MainScreens> OnOpenScreen;
}
