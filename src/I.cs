using UnityEngine;

public static class I {
	/// <summary>
	/// True on Android, where store links use market://.
	/// </summary>
	public static bool B() {
		return DeviceTypeUtils.isAndroid();
	}

	/// <summary>
	/// True while the microphone permission still has to be asked for.
	/// </summary>
	public static bool C() {
		return !NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO);
	}
}
