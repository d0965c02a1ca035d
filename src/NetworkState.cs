/*
 * Any reachability, Wi-Fi or carrier data, counts as connected.
 */
using UnityEngine;

public static class NetworkState {
	public static bool IsConnected() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
