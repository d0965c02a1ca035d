using UnityEngine;

/// <summary>
/// The song's pause screen. Its logic is not part of this code.
/// </summary>
public class YSPauseMenu : MonoBehaviour {
	public void Init(YSMainScreen mainScreen) {
	}
}
