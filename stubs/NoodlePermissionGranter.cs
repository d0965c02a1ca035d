// Stand-in for the Android permission plug-in. The host decides the answer: Granted says whether
// the permission is held; a request is answered through RequestCallback with HostAnswer.
using System;
using UnityEngine;

public static class NoodlePermissionGranter {

	public enum NoodleAndroidPermission { RECORD_AUDIO }

	public static event Action<bool> RequestCallback;

	public static bool Granted;
	public static bool HostAnswer;
	public static bool CanAsk = true;
	public static int Requests;

	public static bool CheckPermission(NoodleAndroidPermission permission) {
		return Granted;
	}

	public static void GrantPermission(NoodleAndroidPermission permission) {
		Requests++;
		EngineHost.Log("permission request " + permission);
		Granted = HostAnswer;
		if (RequestCallback != null) {
			RequestCallback(Granted);
		}
	}

	public static bool AllowedToShowRequestPermission(NoodleAndroidPermission permission) {
		return CanAsk;
	}

	public static void OpenSettingsAndroid() {
		EngineHost.Log("permission settings opened");
	}
}
