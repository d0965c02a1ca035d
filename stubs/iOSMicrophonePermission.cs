// Stand-in for the iOS microphone permission plug-in.
using UnityEngine;

public static class iOSMicrophonePermission {
	public static void OpenApplicationSettings() {
		EngineHost.Log("microphone settings opened");
	}
}
