using UnityEngine;

/// <summary>
/// The screen over the song gameplay. Its logic is not part of this code.
/// </summary>
public class YSMainScreen : MonoBehaviour {
	public void Init(YSMainGamePlay gamePlay, YSPauseMenu pauseMenu, YSEndScreen endScreen) {
	}
}
