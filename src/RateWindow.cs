/*
 * Runs a rating dialog: a first panel of five smileys, then a feedback panel for 1–3 or a
 * store-rating panel for 4–5. Each step sends an analytics event carrying the chosen smiley, and
 * the static rateWindowActive flag tells other code whether the dialog is open. Submit stores
 * Rated=2 and posts the typed feedback as JSON along with a summary of purchases; Rate stores
 * Rated=1 and opens the store page. The escape handler is attached in Awake and removed in
 * OnDestroy, so it stays attached while the object is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RateWindow : MonoBehaviour 
{
	public static bool rateWindowActive;
	public GameObject rateFirst;
	public GameObject rateBad;
	public GameObject rateGood;
	public Text textFeedback;
	public Text textEmail;
	
	private int starsPressed;
	
	private void Awake()
	{
		GUIStarterAndLoader.OnEscapePressed_Rate += ClosePressed;
	}
	
	private void OnDestroy()
	{
		GUIStarterAndLoader.OnEscapePressed_Rate -= ClosePressed;
	}
	
	private void Start()
	{
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "Show", "Show");
		rateWindowActive = true;
		rateFirst.SetActive(true);
	}
	
	public void ClosePressed()
	{
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "PressedBad", "Close " + starsPressed);
		// Deactivating the panel's parent closes the entire dialog, not only this panel.
		rateWindowActive = false; rateBad.transform.parent.gameObject.SetActive(false);
	}
	
	public void SubmitPressed()
	{
		// Rated 2 marks feedback sent, while RatePressed stores 1 for a store rating.
		PlayerPrefs.SetInt("Rated", 2);
		PlayerPrefs.Save();
		
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "PressedBad", "Submit " + starsPressed);
		SendReportToServer(textFeedback.text, textEmail.text);
		rateWindowActive = false;
		rateBad.SetActive(false);rateBad.transform.parent.Find("Shadow").gameObject.SetActive(false);
		
		WarningPopup.ShowWarningWindow(true, " ", "RateThanksText");
	}
	
	public void LaterPressed()
	{
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "PressedGood", "Later " + starsPressed);
		rateWindowActive = false; rateGood.transform.parent.gameObject.SetActive(false);
	}
	
	public void RatePressed()
	{
		rateGood.transform.parent.gameObject.SetActive(false);
		rateWindowActive = false;
		
		PlayerPrefs.SetInt("Rated", 1);
		PlayerPrefs.Save();
		
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "PressedGood", "Rate " + starsPressed);
		rateWindowActive = false;
		rateGood.SetActive(false);
		rateGood.transform.parent.Find("Shadow").gameObject.SetActive(false);
		Application.OpenURL("market://details?id=com.example.guitartuna");
	}
	
	/// <summary>
	/// Indices 1 to 3 open the feedback panel and 4 or 5 the store panel; starsPressed keeps the
	/// choice for later events and the report.
	/// </summary>
	private void SmilePressed(int index)
	{
		starsPressed = index;
		
		if(index < 4)
		{
			rateBad.SetActive(true);
			rateGood.SetActive(false);
		}
		else
		{
			rateGood.SetActive(true);
			rateBad.SetActive(false);
		}
		
		rateFirst.SetActive(false);
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("RateWindow", "Smile", string.Empty + starsPressed);
	}
	
	public void Smile1Pressed()
	{
		SmilePressed(1);
	}
	
	public void Smile2Pressed()
	{
		SmilePressed(2);
	}
	
	public void Smile3Pressed()
	{
		SmilePressed(3);
	}
	
	public void Smile4Pressed()
	{
		SmilePressed(4);
	}
	
	public void Smile5Pressed()
	{
		SmilePressed(5);
	}
	
	private void SendReportToServer(string text, string email)
	{
		// Nothing is sent when the feedback is empty or still holds the localized placeholder; an
		// email left at its placeholder is sent as "No email".
		if(!string.IsNullOrEmpty(text) && text != Localization.Get("YouCanTypeHere"))
		{
			string sendEmail = (email == Localization.Get("RateEmail")) ? "No email" : email;
			Send(text, sendEmail);
		}
	}
	
	private void Send(string text, string email)
	{
		Dictionary<string,string> headers = new Dictionary<string,string>();
		headers.Add("Content-type", "application/json");
		
		// Example: no pro version, only the power bundle bought gives "Power Tunings, "; with
		// nothing bought the string stays short and becomes "Free".
		string purchasesString = string.Empty;
		
		if(SaveShop.proVersion)
		{
			purchasesString = "!PRO VERSION!";
		}
		else
		{
			if(SaveShop.guitarCustomOpen) purchasesString = "All Tunings, ";
			if(SaveShop.chordsAllOpen)    purchasesString += "All Chords, ";
		}
		
		string subpurchasesString = string.Empty;
		
		if(!SaveShop.guitarCustomOpen && !SaveShop.proVersion)
		{
			string[] tuningPurchases = {
			string.Empty,
			(SaveShop.bundle1Open) 		? "Power Tunings, " 			   : string.Empty,
			(SaveShop.bundle2Open) 		? "Open Tunings, " 				   : string.Empty,
			(SaveShop.ukulele1Open) 	? "Ukulele & Cavaquinho Tunings, " : string.Empty,
			(SaveShop.bass41Open) 		? "Bass Tunings, " 				   : string.Empty,
			(SaveShop.banjo41Open) 		? "Banjo Tunings, " 			   : string.Empty,
			(SaveShop.guitar71Open) 	? "Guitar 7 Tunings, " 			   : string.Empty,
			(SaveShop.guitar121Open) 	? "Guitar 12 Tunings, " 		   : string.Empty,
			(SaveShop.balalaika1Open) 	? "Balalaika Tunings, " 		   : string.Empty,
			(SaveShop.violin1Open) 		? "Violin Tunings, " 			   : string.Empty,
			(SaveShop.guitars1Open) 	? "Guitars Tunings, " 			   : string.Empty,
			(SaveShop.otherInstr1Open) 	? "Other Tunings, " 			   : string.Empty,
			(SaveShop.mandolin1Open) 	? "Mandolin Tunings, " 			   : string.Empty
			};
			
			subpurchasesString = string.Concat(tuningPurchases);
			
			// Every label is at least 10 characters long, so this check only drops an empty
			// result; the leading empty entries add nothing.
			if(subpurchasesString.Length < 10)
			{
				subpurchasesString = string.Empty;
			}
			else
			{
				purchasesString += subpurchasesString;
			}
		}
		
		if(!SaveShop.chordsAllOpen && !SaveShop.proVersion)
		{
			string[] chordPurchases = {
			string.Empty,
			(SaveShop.openChordsOpen)      ? "Open Chords, " : string.Empty,
			(SaveShop.powerChordsOpen)     ? "Power Chords, " : string.Empty,
			(SaveShop.seventhChordsOpen)   ? "7th Chords, " : string.Empty,
			(SaveShop.aShapeChordsOpen) 	  ? "A Shape Chords, " : string.Empty,
			(SaveShop.eShapeChordsOpen)       ? "E Shape Chords, " : string.Empty
			};
			
			subpurchasesString = string.Concat(chordPurchases);
			
			if(subpurchasesString.Length < 10)
			{
				subpurchasesString = string.Empty;
			}
			else
			{
				purchasesString += subpurchasesString;
			}
		}
		
		if(purchasesString.Length < 10)
		{
			purchasesString = "Free";
		}
		
		// The JSON is built by hand: email and feedback go through EscapeJson, while the other
		// values are inserted as they are.
		string data = "{\"token\": \"YOUR_FEEDBACK_TOKEN\", \"platform\": \"" + Application.platform + "\", \"platform_ver\": \"" + SystemInfo.operatingSystem + "\", \"version\": \"" + Application.version + "\", \"email\": \"" + EscapeJson(email) + "\", \"purchases\": \"" + purchasesString + "\", \"rating\": \"" + starsPressed + "\", \"feedback\": \"" + EscapeJson(text) + "\" }";
		
		byte[] passdataBytes = System.Text.Encoding.UTF8.GetBytes(data);
		
		StartCoroutine(Send("https://feedback.example/tuner/feedback", passdataBytes, headers));
	}
	
	/// <summary>
	/// Backslashes are doubled first, so the backslashes added for quotes and line breaks are not
	/// doubled again; for example, a"b becomes a\"b.
	/// </summary>
	private static string EscapeJson(string value)
	{
		if(value == null)
		{
			return string.Empty;
		}
		
		return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
	}
	
	/// <summary>
	/// WWW sends a POST because data bytes are given; the outcome is only logged and nothing
	/// retries.
	/// </summary>
	private IEnumerator Send(string url, byte[] dataBytes, Dictionary<string,string> headers)
	{
		using (WWW www = new WWW(url, dataBytes, headers))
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
		}
	}
}
