/*
 * Each button sets the top bar first and then asks listeners to open its sub-screen; with no
 * listeners attached, a press does nothing.
 */
using UnityEngine;

/// <summary>
/// The games screen: its two buttons lead to the level games or the custom games.
/// </summary>
public class GamesMenu : MonoBehaviour {

	public delegate void GamesMenu_Callback<T>(T parameter);
	public delegate void GamesMenu_Callback<S, T>(S parameter1, T parameter2);

	public static event GamesMenu_Callback<GlobalState.SecondaryScreens> OnPressedToSubMenus;
	public static event GamesMenu_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	public void LevelsPressed() {
		if (OnChangeStatusOfTopBar != null) {
			// Level games show a bare top bar, with an empty title and no icon.
			OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.None);
		}
		if (OnPressedToSubMenus != null) {
			OnPressedToSubMenus(GlobalState.SecondaryScreens.Games_Levels);
		}
	}

	public void CustomPressed() {
		if (OnChangeStatusOfTopBar != null) {
			// Custom games title the bar with the chooseChords key and show the Gear icon, the
			// same state SetsCustomWindow restores when it closes.
			OnChangeStatusOfTopBar("chooseChords", GlobalState.AndroidTopBarIcon.Gear);
		}
		if (OnPressedToSubMenus != null) {
			OnPressedToSubMenus(GlobalState.SecondaryScreens.Games_Custom);
		}
	}
}
