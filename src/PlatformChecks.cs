using UnityEngine;

public static class PlatformChecks {
	/// <summary>
	/// True on Android, where store links use market://.
	/// </summary>
	public static bool IsAndroid() {
		return DeviceTypeUtils.isAndroid();
	}

	/// <summary>
	/// True while the microphone permission still has to be asked for.
	/// </summary>
	public static bool MicrophonePermissionNeeded() {
		return !NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO);
	}
}
