/*
 * Chooses UI fonts for the device's system language. Awake registers the singleton and stores the
 * language once in lang. Get maps a font name to a weight, and the GetBold, GetRegular and
 * GetMedium shortcuts return a fixed weight. For Japanese every call returns japaneseFont, and for
 * Korean or Chinese every call returns asianFont, whatever weight is asked for.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontManager : SingletonBehaviour<FontManager> 
{
	/// <summary>
	/// Only Japanese, Korean and Chinese change the fonts returned; every other language gets the
	/// android* fonts.
	/// </summary>
	private enum Language
	{
		English,
		Russian,
		Spanish,
		Italian,
		Portuguese,
		Japanese,
		Korean,
		Chinese,
		German,
		French,
	}

	public Font androidLight;
	public Font androidRegular;
	public Font androidMedium;
	public Font androidBold;
	public Font asianFont;

    public Font japaneseFont;
    static Dictionary<string, int> ts = new Dictionary<string, int>
    {
        {"Roboto-Light",0},
        {"Roboto-Medium",0},
        {"Roboto-Regular",0},
    };

    static Dictionary<string, int> tt = new Dictionary<string, int>
    {
        {"Roboto-Light-",-10},
        {"Roboto-Medium-",-5},
        {"Roboto-Regular-",0},
    };

    private Language lang;
	
	/// <summary>
	/// lang is set only here. A getter called before this Awake sees the enum default, English.
	/// </summary>
	void Awake()
	{
		RegisterSingleton();

		DefineLanguage();
	}

	void OnDestroy()
	{
		UnregisterSingleton();
	}
	
	void DefineLanguage()
	{
		// The switch matches the SystemLanguage enum name. For example ChineseTraditional becomes
		// "ChineseTraditional" and maps to Chinese, while any language without a case, such as
		// Dutch, falls to English.
		string lng = Application.systemLanguage.ToString();
		
		switch(lng)
		{
		case "English":
			lang = Language.English;
			break;

		case "Russian":
			lang = Language.Russian;
			break;

		case "German":
			lang = Language.German;
			break;

		case "French":
			lang = Language.French;
			break;

		case "Spanish":
			lang = Language.Spanish;
			break;
			
		case "Japanese":
			lang = Language.Japanese;
			break;

		case "Korean":
			lang = Language.Korean;
			break;

		case "Portuguese":
			lang = Language.Portuguese;
			break;

		case "Italian":
			lang = Language.Italian;
			break;
			
		case "Chinese":
		case "ChineseSimplified":
		case "ChineseTraditional":
			lang = Language.Chinese;
			break;
			
		default:
			lang = Language.English;
			break;
		}
	}
	
	public Font Get(string fontName)
	{
	    // For Japanese, Korean and Chinese the font name is ignored.
	    switch(lang)
	    {
	        case Language.Japanese:
	            return japaneseFont;

	        case Language.Korean:
	        case Language.Chinese:
	            return asianFont;

	        default:
	            // The three plain Roboto names return null exactly, while a suffixed name like
	            // "Roboto-Light-" goes on to the substring checks and returns androidLight.
	            switch (fontName)
	            {
	                case "Roboto-Light":
	                case "Roboto-Medium":
	                case "Roboto-Regular":
	                    return null;

	                default:
	                    // The checks run in this order and the first match wins, so "Light-Bold"
	                    // returns androidLight. A null fontName gets here and throws a
	                    // NullReferenceException from Contains.
	                    if (fontName.Contains("Light"))
	                    {
	                        return androidLight;
	                    }
	                    if (fontName.Contains("Regular"))
	                    {
	                        return androidRegular;
	                    }
	                    if (fontName.Contains("Medium"))
	                    {
	                        return androidMedium;
	                    }
	                    if (fontName.Contains("Bold"))
	                    {
	                        return androidBold;
	                    }
	                    break;
	            }
	            break;
	    }

	    // Names matching none of the weight words, such as "Roboto-Thin", return null.
	    return null;
    }

    /// <summary>
    /// Uses the same language routing as Get but with no name lookup, so it never returns null for
    /// a language in the enum unless the assigned font field is null.
    /// </summary>
    public Font GetBold()
	{
	    switch(lang)
	    {
	        case Language.Japanese:
	            return japaneseFont;

	        case Language.Korean:
	        case Language.Chinese:
	            return asianFont;

	        default:
	            return androidBold;
	    }
	}

	/// <summary>
	/// Same language routing as GetBold, with androidRegular as the default font.
	/// </summary>
	public Font GetRegular()
	{		
	    switch(lang)
	    {
	        case Language.Japanese:
	            return japaneseFont;

	        case Language.Korean:
	        case Language.Chinese:
	            return asianFont;

	        default:
	            return androidRegular;
	    }
	}

    /// <summary>
    /// Same language routing as GetBold, with androidMedium as the default font.
    /// </summary>
    public Font GetMedium()
	{
	    switch(lang)
	    {
	        case Language.Japanese:
	            return japaneseFont;

	        case Language.Korean:
	        case Language.Chinese:
	            return asianFont;

	        default:
	            return androidMedium;
	    }
	}
}
