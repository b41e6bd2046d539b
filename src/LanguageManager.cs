/*
 * Keeps the current language's key-to-text table, loaded from a Resources text file with one
 * key=value pair per line; GetText returns the key itself when a key is missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LanguageManager {
	public enum Languages { en, es, de, fr, it, pt, ru, gr, pl, ro, tr, ar }
	
	[System.NonSerialized]
	public static int loadedLang = 0;
	private static Dictionary<string, string> texts = new Dictionary<string, string>();
	
	public static string GetText(string key) {
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
	
	public static IEnumerator LoadLanguage(int lang) {
		// The index is cast to the enum name, so 1 loads "Languages/es".
		TextAsset file = (TextAsset)Resources.Load("Languages/" + (Languages)lang);
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		foreach (string line in file.text.Split('\n')) {
			int equals = line.IndexOf('=');
			// A line with no '=' or starting with '=' is skipped, and a later duplicate key
			// overwrites an earlier one; for example, "title=Gems\r" gives key "title" and text
			// "Gems".
			if (equals > 0)
				loaded[line.Substring(0, equals)] = line.Substring(equals + 1).TrimEnd('\r');
		}
		texts = loaded;
		loadedLang = lang;
		yield break;
	}
}
