/*
 * Draws the shared top bar that moves between the Game, Settings, Scores and About scenes, shows
 * the current scene's tab as selected, and adds a Hint button in Game. Start logs a scene-load
 * event and counts sessions when Game loads. SavePrefs writes settings and session totals to
 * PlayerPrefs before entering Game from another scene, and again on quit. OnApplicationQuit
 * cancels the first quit request so the log and save can run, then lets SavePrefs quit.
 */
using UnityEngine;
using System;

[Serializable]
public class GUINavegation : MonoBehaviour
{
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	public float maxwidth;
	public float maxheight;
	public string gamebuttontitle;
	/// <summary>
	/// Set by the first OnApplicationQuit so that the second quit request, made by SavePrefs, is
	/// let through instead of being cancelled again.
	/// </summary>
	private bool quitCancelled;
	
	public virtual void Start()
	{
		StartCoroutine(Analytiks.LogEvent("Load Scene"));
		if (Application.loadedLevelName == "Game") {
			Analytiks.session++;
			Analytiks.totalsessions++;
		}
	}
	public virtual void Update()
	{
		// The Android back key logs the quit and saves before quitting, but only in the Samsung
		// store build.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && GUIAbout.appStore == AppStore.Samsung) {
			StartCoroutine(Analytiks.LogEvent("Quit Game"));
			SavePrefs(true);
		}
	}
	public virtual void OnGUI()
	{
		// Draws no bar in the TresDm store build while it is neither unlocked nor holding any
		// koins.
		if (GUIAbout.appStore == AppStore.TresDm && !GUIAbout.unlocked && GUIAbout.koins < 1) {
			return;
		}
		if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.mobile ) {
			// Scales the GUI uniformly so that a layout widthLimit wide fills the screen. For
			// example, a widthLimit of 800 on a 400-pixel-wide screen gives scale 0.5, and
			// maxheight becomes 800*height/400 layout units.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,new Vector3(0,1,0)),new Vector3(1.0f*Screen.width/GUISettingss.widthLimit,1.0f*Screen.width/GUISettingss.widthLimit,1.0f));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		else {
			maxwidth = Screen.width;
			maxheight = Screen.height;
		}
		if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Twisted") {
			gamebuttontitle = LanguageManager.GetText("New Game");
		}
		else {
			gamebuttontitle = LanguageManager.GetText("Game");
		}
		GUI.skin = skinleft;
		// Four 120-wide tabs at offsets -240, -120, 0 and +120 form a 480-wide bar centred on
		// maxwidth/2.
		if (GUI.Button(new Rect(maxwidth/2-240,0,120,60),gamebuttontitle)) {
			// Reloading Game from Game skips the save.
			if (Application.loadedLevelName != "Game") {
				SavePrefs(false);
			}
			Application.LoadLevel("Game");
		}
		GUI.skin = skincenter;
		if (GUI.Button(new Rect(maxwidth/2-120,0,120,60),LanguageManager.GetText("Settings"))) {
			Application.LoadLevel("Settings");
		}
		if (GUI.Button(new Rect(maxwidth/2    ,0,120,60),LanguageManager.GetText("Scores"))) {
			Application.LoadLevel("Scores");
		}
		GUI.skin = skinright;
		if (GUI.Button(new Rect(maxwidth/2+120,0,120,60),LanguageManager.GetText("About"))) {
			Application.LoadLevel("About");
		}
		GUI.skin = skincenter;
		// A one-item SelectionGrid given index 0 redraws the tab in its selected state on top of
		// the button, marking the current scene. Its return value is ignored.
		if (Application.loadedLevelName == "Settings") {
			GUI.SelectionGrid(new Rect(maxwidth/2-120,0,120,60),0,new string[]{LanguageManager.GetText("Settings")},1);
		}
		if (Application.loadedLevelName == "Scores") {
			GUI.SelectionGrid(new Rect(maxwidth/2,0,120,60),0,new string[]{LanguageManager.GetText("Scores")},1);
		}
		GUI.skin = skinright;
		if (Application.loadedLevelName == "About") {
			GUI.SelectionGrid(new Rect(maxwidth/2+120,0,120,60),0,new string[]{LanguageManager.GetText("About")},1);
		}
		GUI.skin = skinalone;
		if (Application.loadedLevelName == "Game" && GUI.Button(new Rect(maxwidth/2-100,maxheight-80,200,60),LanguageManager.GetText("Hint"))) {
			CreateGems.GoHint = true;
		}
	}
	public virtual void OnApplicationQuit()
	{
		if (quitCancelled) {
			return;
		}
		quitCancelled = true;
		Application.CancelQuit();
		StartCoroutine(Analytiks.LogEvent("Quit Game"));
		SavePrefs(true);
	}
	/// <summary>
	/// Booleans are stored as 1 or 0. Save flushes the values before the optional quit.
	/// </summary>
	public virtual void SavePrefs(bool quitting)
	{
		PlayerPrefs.SetInt("TotalSessions",Analytiks.totalsessions);
		PlayerPrefs.SetFloat("VolumeFX",GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG",GUISettingss.volumeBG);
		PlayerPrefs.SetInt("Level",GUISettingss.selectionLevel);
		PlayerPrefs.SetInt("Fondo",GUISettingss.selectionFondo);
		PlayerPrefs.SetInt("ShowInstructions",(GUISettingss.showInstructions ? 1 : 0));
		PlayerPrefs.SetInt("RelaxMode",(GUISettingss.relaxMode ? 1 : 0));
		PlayerPrefs.SetInt("Glow",(GUISettingss.glowfx ? 1 : 0));
		PlayerPrefs.SetInt("Netbook",(GUISettingss.netbook ? 1 : 0));
		PlayerPrefs.SetInt("Language",GUISettingss.defaultLanguage);
		PlayerPrefs.SetString("LangVersions",GUISettingss.langsVersions);
		PlayerPrefs.Save();
		if (quitting) {
			Application.Quit();
		}
	}
}
