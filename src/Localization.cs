using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/Localization/&lt;Language&gt; as "key=value"
/// lines. A language without its own file uses English; an unknown key is shown as the key.
/// </summary>
public static class Localization {
	public static string language = "English";
	private static Dictionary<string, string> texts;

	public static void LoadLocalization(TextAsset asset) {
		if (asset == null) {
			asset = Resources.Load<TextAsset>("Localization/English");
		}
		texts = new Dictionary<string, string>();
		if (asset == null) {
			return;
		}
		foreach (string line in asset.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq > 0 && !line.StartsWith("#")) {
				texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
	}

	public static string Get(string key) {
		if (texts == null) {
			LoadLocalization(Resources.Load<TextAsset>("Localization/" + language));
		}
		string value;
		return (key != null && texts.TryGetValue(key, out value)) ? value : key;
	}

	public static string Localize(this string key) {
		return Get(key);
	}
}
