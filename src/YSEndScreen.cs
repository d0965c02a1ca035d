using UnityEngine;

/// <summary>
/// The song's end screen. Its logic is not part of this code.
/// </summary>
public class YSEndScreen : MonoBehaviour {
	public void Init(YSMainScreen mainScreen) {
	}
}
