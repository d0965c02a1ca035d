/*
 * Declares three static events: one for a main screen, one for a secondary screen and one for a
 * top bar title with its icon. The class has no methods of its own.
 */
using UnityEngine;

/// <summary>
/// The level games screen.
/// </summary>
public class LevelsMenu : MonoBehaviour {

	public delegate void LevelsMenu_Callback<T>(T parameter);
	public delegate void LevelsMenu_Callback<S, T>(S parameter1, T parameter2);

	public static event LevelsMenu_Callback<GlobalState.MainScreens> OnPressedMain;
	public static event LevelsMenu_Callback<GlobalState.SecondaryScreens> OnPressedSecondary;
	public static event LevelsMenu_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
}
