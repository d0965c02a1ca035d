/*
 * Starts a custom mini game. The chosen game type goes to the custom pack menu, and listeners are
 * told to switch to the in-game screen. The pack menu then gets the Games component before it
 * saves and starts.
 */
using UnityEngine;

public class GamesCustomWindow : MonoBehaviour {

	public delegate void GamesCustomWindow_Callback();
	public delegate void GamesCustomWindow_Callback<T>(T parameter);
	public delegate void GamesCustomWindow_Callback<S, T>(S parameter1, T parameter2);

	public static event GamesCustomWindow_Callback<GlobalState.SecondaryScreens> OnStartMinigamePressed;
	public static event GamesCustomWindow_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
	public static event GamesCustomWindow_Callback OnCloseSettings;

	/// <summary>
	/// The game screen is opened before the pack starts in it.
	/// </summary>
	public void StartMinigame(int gameType) {
		CustomPackMenu customPackMenu = GUIStarterAndLoader.Instance.GetCustomMiniGameGO().GetComponent<CustomPackMenu>();
		customPackMenu.OnChangeGame(gameType);
		if (OnStartMinigamePressed != null) {
			OnStartMinigamePressed(GlobalState.SecondaryScreens.Games_InGame);
		}
		// The Games component comes from the games object that GUIStarterAndLoader holds, so the
		// pack starts on that screen's script.
		customPackMenu.SetGamesScript(GUIStarterAndLoader.Instance.GetGamesGO().GetComponent<Games>());
		customPackMenu.SaveAndStart();
	}
}
