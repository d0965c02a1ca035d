/*
 * Tells whether the engine reports the running platform as Android.
 */
using UnityEngine;

public static class DeviceTypeUtils {
	public static bool isAndroid() {
		return Application.platform == RuntimePlatform.Android;
	}
}
