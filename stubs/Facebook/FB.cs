// Stand-in for the Facebook SDK: the members the app calls; it logs what it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook {

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);

	public class FBResult {
		public string Text;
	}

	public static class FB {

		/// <summary>
		/// Calls onInitComplete at once and never calls onHideUnity, unlike the Facebook SDK, which
		/// finishes initializing later.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			Debug.Log("facebook: init");
			onInitComplete();
		}

		public static void ActivateApp() {
			Debug.Log("facebook: activate app");
		}

		public static class AppEvents {

			public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) {
				Debug.Log("facebook: purchase " + logPurchase + " " + currency + Parameters(parameters));
			}

			public static void LogEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) {
				Debug.Log("facebook: " + logEvent + Parameters(parameters));
			}

			static string Parameters(Dictionary<string, object> parameters) {
				string line = string.Empty;
				foreach (KeyValuePair<string, object> pair in parameters) {
					line += " " + pair.Key + "=" + pair.Value;
				}
				return line;
			}
		}
	}
}
