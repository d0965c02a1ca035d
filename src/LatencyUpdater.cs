/*
 * Singleton component that starts a song scan when it starts and posts latency settings as JSON.
 * Send builds a flat JSON object from the key/value pairs and passes the bytes to a coroutine that
 * sends the request and waits for it to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class LatencyUpdater : SingletonBehaviour<LatencyUpdater> {
	
	private string keyCurrent;
	// Use this for initialization
	
	void Awake () {
		RegisterSingleton ();
	}
	
	void Start () {
		SongScanner.scanForNewSongs ();
	}
	
	
	
	void OnDestroy(){
		UnregisterSingleton ();
	}
	
	public void Send (string key, Dictionary<string, object> dspValues)
	{
		keyCurrent = key;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-type", "application/json");
		string dsp = string.Empty;
		foreach (KeyValuePair<string, object> pair in dspValues)
			dsp += (dsp.Length > 0 ? ", " : "") + "\"" + pair.Key + "\": \"" + pair.Value + "\"";
		string request = "{\"key\": \"YOUR_API_KEY\", \"dsp\": {"+dsp+"} }";
		var bodyRaw = Encoding.UTF8.GetBytes(request);
		
    	StartCoroutine (Send("https://api.tunerapp.example/settings/latency/guitartuna", bodyRaw, headers));
	}
	
	private IEnumerator Send(string url, byte[] dataBytes, Dictionary<string, string> headers)
	{
		
		// Supplying a body makes WWW send a POST. The using block disposes it after the yielded
		// request completes.
		using (var www = new WWW(url, dataBytes, headers))
		{
			yield return www;
		}
		
	}	
	
}
