using UnityEngine;

/// <summary>
/// Scale of the menu canvases: density-independent pixels, 160 dpi being 1.
/// </summary>
public static class ScreenScaler {
	public static float GetScaleFactor() {
		return Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
	}
}
