// Stand-in for the analytics service's SDK: it records and logs every event it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAgent {
	public static readonly List<string> Events = new List<string>();

	public static void StartSession() {
		Debug.Log("analytics: session started");
	}

	public static void LogEvent(string eventName, string parameter, string value) {
		string line = parameter == null ? eventName : eventName + " " + parameter + "=" + value;
		Events.Add(line);
		Debug.Log("analytics: " + line);
	}
}
