using UnityEngine;

public static class ScreenSizeUtils {
	/// <summary>
	/// True on a tablet: the shorter screen side is at least 600 dp (160 dpi being 1 dp per pixel).
	/// </summary>
	public static bool IsTablet() {
		return Mathf.Min(Screen.width, Screen.height) / ScreenScaler.GetScaleFactor() >= 600f;
	}
}
