/*
 * Runs the startup scene: it detects a mobile platform, copies saved settings from PlayerPrefs
 * into static fields (with a default for each missing key), starts the background sound at the
 * saved volume, and loads the saved language. It then waits for a download of the published
 * version number and finally switches to the Game scene. GUISettingss and Analytiks read these
 * statics afterwards.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayIntroSound : MonoBehaviour {
	[System.NonSerialized]
	public static bool mobile = false;
	[System.NonSerialized]
	public static int mayorversion = 2;
	[System.NonSerialized]
	public static int publmayorversion = mayorversion;
	
	IEnumerator Start() {
		mobile = (Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer);
		
		Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1);
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", 0);
		GUISettingss.selectionFondo = PlayerPrefs.GetInt("Fondo", 0);
		GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
		GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
		GUISettingss.glowfx = PlayerPrefs.GetInt("Glow", 0) == 1;
		GUISettingss.netbook = PlayerPrefs.GetInt("Netbook", 0) == 1;
		GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", 0);
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", string.Empty);
		GUISettingss.username = PlayerPrefs.GetString("Username", "Username");
		
		// Needs an AudioSource on the same object, which Scenes.Intro adds.
		GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		GetComponent<AudioSource>().Play();
		
		// LoadLanguage does all its work before its first yield, so in Unity the texts are ready
		// when StartCoroutine returns.
		StartCoroutine(LanguageManager.LoadLanguage(GUISettingss.defaultLanguage));
		
		WWW version = new WWW("http://downloads.example/Gems/downloads/version.txt");
		yield return version;
		int published;
		// On an error or non-numeric text the previous value stays; " 3\n" trims to "3" and gives
		// 3.
		if (string.IsNullOrEmpty(version.error) && int.TryParse(version.text.Trim(), out published))
			publmayorversion = published;
		
		// The Game scene loads whether or not the version check succeeded.
		Application.LoadLevel("Game");
	}
}
