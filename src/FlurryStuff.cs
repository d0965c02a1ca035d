using UnityEngine;

/// <summary>
/// The app's wrapper around the analytics service: every event goes through here.
/// </summary>
public class FlurryStuff : SingletonBehaviour<FlurryStuff> {

	private bool initialized;

	void Awake() {
		RegisterSingleton();
	}

	void OnDestroy() {
		UnregisterSingleton();
	}

	public void Init() {
		if (!initialized) {
			initialized = true;
			FlurryAgent.StartSession();
		}
	}

	public void SendToFlurry(string eventName) {
		FlurryAgent.LogEvent(eventName, null, null);
	}

	public void SendToFlurry(string eventName, string parameter, string value) {
		FlurryAgent.LogEvent(eventName, parameter, value);
	}
}
