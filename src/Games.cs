using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mini game. Its play logic is not part of this code; the shell reads its state flags.
/// </summary>
public class Games : MonoBehaviour {

	public delegate void Games_Callback<T>(T parameter);
	public delegate void Games_Callback<S, T>(S parameter1, T parameter2);

	public static event Games_Callback<GlobalState.MainScreens> OnOpenShop;
	public static event Games_Callback<GlobalState.SecondaryScreens> OnCloseMiniGame;
	public static event Games_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;

	public static bool activeTimeUp;
	public static bool activeEndScreen;
	public static bool activePresent;
	public static bool activeCounter;
	public static bool activeReady;
	public static bool activePause;
	public static bool inGame;
	public static bool inPacksMenu;

	public static int gameType;
	public static int packNumber;

	public List<Diagrams.Chords> levelChords;

	/// <summary>
	/// Takes the chords that the level plays.
	/// </summary>
	public void StartLevel(List<Diagrams.Chords> chords) {
		levelChords = chords;
	}
}
