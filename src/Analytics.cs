/*
 * Reports an install event keyed by the device's unique identifier and then opens a link.
 * SendTrackingInfo needs a MonoBehaviour because this plain class cannot run coroutines itself;
 * without an identifier it skips the report and opens the URL directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Analytics
{
	public void SendTrackingInfo(MonoBehaviour ctx, string url, string medium)
	{
		var identifier = GetIdentifier();

		if(!string.IsNullOrEmpty(identifier))
		{
			var headers = new Dictionary<string, string>();
			headers.Add("Content-type", "application/json");
			var json = "{\"identifier\":\"" + identifier + "\", " + "\"medium\":\"" + medium + "\"}";
			var dataBytes = System.Text.Encoding.UTF8.GetBytes(json);
			ctx.StartCoroutine(Send("https://api.tuner-backend.example/guitartuna/install", dataBytes, headers, url));
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	public static string GetIdentifier()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	IEnumerator Send(string url, byte[] dataBytes, Dictionary<string, string> headers, string secondUrl)
	{
		using (var www = new WWW(url, dataBytes, headers))
		{
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Send Done");
			}
			else
			{
				Debug.Log("Send Fail " + www.error);
			}
			// Success and failure are only logged, so the link opens in both cases.
			if(!string.IsNullOrEmpty(secondUrl))
			{
				Application.OpenURL(secondUrl);
			}
		}
	}
}
