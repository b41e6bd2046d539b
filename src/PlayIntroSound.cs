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
		
		Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", Analytiks.totalsessions);
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", GUISettingss.volumeFX);
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", GUISettingss.volumeBG);
		GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", GUISettingss.selectionLevel);
		GUISettingss.selectionFondo = PlayerPrefs.GetInt("Fondo", GUISettingss.selectionFondo);
		GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", GUISettingss.showInstructions ? 1 : 0) == 1;
		GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", GUISettingss.relaxMode ? 1 : 0) == 1;
		GUISettingss.glowfx = PlayerPrefs.GetInt("Glow", GUISettingss.glowfx ? 1 : 0) == 1;
		GUISettingss.netbook = PlayerPrefs.GetInt("Netbook", GUISettingss.netbook ? 1 : 0) == 1;
		GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", GUISettingss.defaultLanguage);
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", GUISettingss.langsVersions);
		GUISettingss.username = PlayerPrefs.GetString("Username", "Username");
		
		GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		GetComponent<AudioSource>().Play();
		
		StartCoroutine(LanguageManager.LoadLanguage(GUISettingss.defaultLanguage));
		
		WWW version = new WWW("http://downloads.example/Gems/downloads/version.txt");
		yield return version;
		int published;
		if (string.IsNullOrEmpty(version.error) && int.TryParse(version.text.Trim(), out published))
			publmayorversion = published;
		
		Application.LoadLevel("Game");
	}
}
