/*
 * Fetches A/B test strings from a backend once at startup and uses them to report link clicks.
 * Start posts a small request only when the localization language is English. A reply with status
 * 200 has its entries copied into the shared static listABText table, keyed by ABText names.
 * SendClick later reads that table: a non-empty entry is posted to the click endpoint before the
 * target URL opens, while an empty one opens the URL at once. Awake stores the single instance
 * that GetInstance hands out, so GetInstance returns null until some Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ABTests : MonoBehaviour
{
	static ABTests _instance;

	/// <summary>
	/// Every listed key starts empty, which SendClick treats as having no test value. Only
	/// changeText replaces entries, so a key missing from the reply stays empty.
	/// </summary>
	public static Dictionary<ABText, string> listABText = new Dictionary<ABText, string>
	{
		{ABText.GUITAR_TUNED_TEXT, string.Empty },
		{ABText.GUITAR_TUNED_LINK, string.Empty},
		{ABText.PRIVAREN_BUTTON_1, string.Empty},
		{ABText.PRIVAREN_BUTTON_2, string.Empty},
		{ABText.PRIVAREN_HEADLINE, string.Empty},
		{ABText.PRIVAREN_BENEFIT_1,string.Empty},
		{ABText.PRIVAREN_BENEFIT_2,string.Empty},
		{ABText.PRIVAREN_BENEFIT_3,string.Empty},
		{ABText.PRIVAREN_PERSUASIVE, string.Empty},
		{ABText.PRIVAREN_FEATURED, string.Empty},
		{ABText.SONGS_TEXT, string.Empty},
		{ABText.PRIVAREN_TAB, string.Empty},
		{ABText.FEATURED, string.Empty},
		{ABText.TUNING, string.Empty},
		{ABText.OPEN_TAB, string.Empty},
		{ABText.INTRO, string.Empty},
		{ABText.MADE_BY, string.Empty},
		{ABText.SES, string.Empty},
		{ABText.STES, string.Empty}
	};

	void Awake ()
	{
		_instance = this;
	}

	void Start ()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// must be for english language
		string url = "https://api.tuner-backend.example/guitartuna/ab";

		// Any other language clears the URL, so the check below skips the request and every entry
		// stays empty.
		if(Localization.language != "English")
		{
			url = string.Empty;
		}
		// Passing a body makes WWW send a POST rather than a GET.
		byte[] dataBytes = new byte[10];

		if(!string.IsNullOrEmpty(url))
		{
			StartCoroutine(SendInitRequest(url, dataBytes, headers));
		}
	}
		
	public static ABTests GetInstance()
	{
		return _instance;
	}

	void changeText (Dictionary<string,object> responseDict)
	{
		foreach(ABText text in System.Enum.GetValues(typeof(ABText)))
		{
			// Reply keys must match enum names exactly, such as "INTRO"; any other key in the
			// reply is ignored.
			if(responseDict.ContainsKey(text.ToString()))
			{
				string toAdd = (string)responseDict[text.ToString()];
				listABText[text] = toAdd;
			}
		}

	}
	void processAPIReply(string text)
	{
		#pragma warning disable 219
		object jsonObject = null;
		Dictionary<string, object> responseDict = null;
		int status = 0;
		#pragma warning restore 219

		try
		{
			jsonObject = MiniJSON.Json.Deserialize(text);

			if(jsonObject != null)
			{
				responseDict = (jsonObject as Dictionary<string, object>);
				if(responseDict != null && responseDict.ContainsKey("status"))
				{
					status = System.Convert.ToInt32(responseDict["status"]);
				}
			}
		}
		catch {}

		// A parse failure, a reply that is not an object, or a missing or different status leaves
		// status at 0 and the table untouched.
		if(status == 200)
		{
			changeText(responseDict);
		}
	}
		


	#pragma warning disable 618
	public void SendClick(ABText module, string secondUrl, bool analytics)
	{
		// For example, a stored "42" with analytics on and a device identifier present gives a
		// body with id "42", medium set to the module name, and identifier.
		if(listABText[module] != string.Empty)
		{
			var headers = new Dictionary<string,string>();
			var dicto = new Dictionary<string, string>();


			headers["Content-Type"] = "application/json";
			dicto["id"] = listABText[module];
			if(analytics)
			{
				string analyId = Analytics.GetIdentifier();

				if(!string.IsNullOrEmpty(analyId))
				{
					dicto["medium"] = module.ToString();
					dicto["identifier"] = analyId;
				}
			}

			var jsonString = MiniJSON.Json.Serialize(dicto);
			var dataBytes = System.Text.Encoding.UTF8.GetBytes(jsonString);

			StartCoroutine(SendClickRequest("https://api.tuner-backend.example/guitartuna/click", dataBytes, headers, secondUrl));

		}
		else
		{
			Application.OpenURL(secondUrl);
		}
	}
	#pragma warning restore 618

	IEnumerator SendClickRequest(string url, byte[] dataBytes, Dictionary<string, string> headers, string secondUrl)
	{
		using (var www = new WWW(url, dataBytes, headers))
		{
			yield return www;
			// The URL opens after the request finishes, whether or not it failed.
			if(!string.IsNullOrEmpty(secondUrl))
			{
				Application.OpenURL(secondUrl);
			}
		}
	}

	IEnumerator SendInitRequest(string url, byte[] dataBytes, Dictionary<string, string> headers)
	{
		using (var www = new WWW(url, dataBytes, headers))
		{
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				processAPIReply(www.text);
			}
		}
	}
}
