using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The app's texts in its language, read from Resources/Localization as key=value lines.
/// </summary>
public class LocalizationApp {

	public enum LANGUAGE { ES };

	public static readonly string PATH = "Localization/";
	public static LANGUAGE languageApp = LANGUAGE.ES;

	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void InitLocalizationApp() {
		texts = new Dictionary<string, string>();
		string data = Resources.Load(PATH + languageApp.ToString()).ToString();
		foreach(string line in data.Split('\n')) {
			int separator = line.IndexOf('=');
			if(separator > 0) {
				texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
			}
		}
	}

	/// <summary>
	/// The text for a key; an unknown key gives the key itself.
	/// </summary>
	public static string TextApp(string key) {
		string text;
		if(texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}
}
