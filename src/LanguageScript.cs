/*
 * Picks a localization text asset from the device's system language when the object wakes, loads
 * it through Localization and records the chosen language name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageScript : MonoBehaviour {
	void Awake () {
		TranslateApp();
	}

	private static Dictionary<string, int> myLangs;
	private void TranslateApp(){

		// The enum name is also the resource file name, so "German" loads Localization/German. All
		// three Chinese variants share one Chinese file, and any language not listed falls back to
		// English.
		string lang = Application.systemLanguage.ToString();
		switch (lang) {
			case "English" : 
			case "Russian" : 
			case "German" : 
			case "French" : 
			case "Spanish" : 
			case "Japanese" : 
			case "Korean" : 
			case "Portuguese" : 
			case "Italian" : 
				Localization.LoadLocalization (Resources.Load<TextAsset >("Localization/" + lang));
				Localization.language = lang;
				break;	
			case "Chinese":
			case "ChineseSimplified":
			case "ChineseTraditional":
				Localization.LoadLocalization (Resources.Load<TextAsset >("Localization/Chinese"));
				Localization.language = "Chinese";
				break;			
			default:
				Localization.LoadLocalization (Resources.Load<TextAsset >("Localization/English"));
				Localization.language = "English";
				break;
		}
	}

}
