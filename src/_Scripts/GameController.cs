/*
 * Draws an options menu every GUI pass with Unity's immediate-mode GUI and writes the player's
 * choices into public static fields: level, background, toggles, volumes and language. Other
 * scripts can read these statics without holding a reference to this component. On screens
 * narrower than widthLimit, or on mobile, the GUI matrix is scaled so the layout is built for a
 * fixed virtual width. Each exclusive choice is drawn as a stack of separate one-item
 * SelectionGrids that together act as a single radio group. A language change starts the
 * LanguageManager.LoadLanguage coroutine.
 */
using UnityEngine;



/// <summary>
/// The inspector must supply fondoImgaes and at least twelve skinFlags entries, because OnGUI
/// indexes skinFlags 0 through 11 on every pass.
/// </summary>
[System.Serializable]
public class GUISettingss : MonoBehaviour {
	

	public Texture2D[] fondoImgaes;
	
	
	public GUISkin skintop;
	public GUISkin skinmiddle;
	public GUISkin skinbottom;
	public GUISkin skinrest;
	
	string[] GameLevel = {LanguageManager.GetText("Beginner"), LanguageManager.GetText("Intermediate"), LanguageManager.GetText("Advanced")};
	string[] FondoNames = {"None","Glyph Stone","Amethyst Cave",
		"Gold Mine","Lapis Lazuli","Ajanta Temple",
		"Aztec Tomb","Greek Mosaic"};
	
	
	/// <summary>
	/// Layout extent in GUI units, recomputed on each OnGUI call: either the real screen size or
	/// the scaled virtual size.
	/// </summary>
	float maxwidth;
	float maxheight;
	
	[System.NonSerialized]
	public static bool relaxMode = false;
	
	[System.NonSerialized]
	public static float volumeFX = 1;
	
	[System.NonSerialized]
	public static float volumeBG = 0.5f;
	
	[System.NonSerialized]
	public static int selectionLevel = 0;
	
	
	[System.NonSerialized]
	public static bool showAnimation = true;
	[System.NonSerialized]
	public static bool showInstructions = true;
	
	/// <summary>
	/// Virtual layout width in GUI units, used for scaling whenever the screen is narrower than
	/// this or the platform is mobile.
	/// </summary>
	[System.NonSerialized]
	public static int widthLimit = 720;
	[System.NonSerialized]
	public static bool startNewGame = true;
	[System.NonSerialized]
	public static int selectionFondo = 0;
	
	[System.NonSerialized]
	public static bool netbook = false;
	
	
	[System.NonSerialized]
	public static bool lite = false;
	[System.NonSerialized]
	public static bool glowfx = false;
	[System.NonSerialized]	
	public static int defaultLanguage = 0;
	[System.NonSerialized]	
	public static string langsVersions;
	
	
	public GUISkin[] skinFlags;
	/// <summary>
	/// Language index seen on the previous GUI pass, used to detect a change.
	/// </summary>
	int prevLang=0;
	
	[System.NonSerialized]	
	public static int score = 0;
	[System.NonSerialized]	
	public static string username;
	
	
	public void OnGUI() {
		
		
		
		// Rebuilt on each pass so the level labels use whatever language is currently loaded.
		GameLevel = new string[] {LanguageManager.GetText("Beginner"), LanguageManager.GetText("Intermediate"), LanguageManager.GetText("Advanced")};
		
		
		maxwidth = Screen.width;
		maxheight = Screen.height;
		if((Screen.width < widthLimit) || (PlayIntroSound.mobile)){
			// Uniform scale of Screen.width/widthLimit; for example, a 480-pixel-wide screen gives
			// 480/720 ≈ 0.667, so a 720-unit layout fills the screen.
			GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.AngleAxis(0, new Vector3(0,1,0)), new Vector3(Screen.width*1f/widthLimit, Screen.width*1f/widthLimit, 1));
			maxwidth = widthLimit;
			// Integer arithmetic with truncation: a 480×320 screen gives 720*320/480 = 480.
			maxheight = widthLimit*Screen.height/Screen.width;
		}
		
		GUI.skin = skintop;
		selectionLevel = GUI.SelectionGrid(new Rect(maxwidth/2-240,maxheight/2-220,200,60),selectionLevel,new string[] {(GameLevel[0])},1);
		GUI.skin = skinmiddle;
		// A one-item grid returns 0 when clicked and otherwise returns the index it was passed.
		// With selectionLevel 0, it receives -1 and returns -1, so 1+(-1) keeps 0. A click returns
		// 0, giving 1.
		selectionLevel = 1+GUI.SelectionGrid(new Rect(maxwidth/2-240,maxheight/2-160,200,60),selectionLevel-1,new string[] {(GameLevel[1])},1);
		GUI.skin = skinbottom;
		selectionLevel = 2+GUI.SelectionGrid(new Rect(maxwidth/2-240,maxheight/2-100,200,60),selectionLevel-2,new string[] {(GameLevel[2])},1);
		
		GUI.skin = skinrest;
		
		
		
		if(GUI.Button(new Rect(maxwidth/2-240,maxheight/2-10,200,60),LanguageManager.GetText("Background")))
		{
			// Steps through the backgrounds and wraps to 0 once past the last image.
			selectionFondo = selectionFondo+1;
			if(selectionFondo >= fondoImgaes.Length)selectionFondo = 0;
		}
		
		// Index 0 means no background, so fondoImgaes[0] is never drawn; the "None" text appears
		// instead.
		if(selectionFondo > 0)GUI.Label(new Rect(maxwidth/2-240,maxheight/2+50,207,207),fondoImgaes[selectionFondo]);
		else GUI.Label(new Rect(maxwidth/2-165,maxheight/2+110,200,40),LanguageManager.GetText("None"));
		showInstructions = GUI.Toggle(new Rect(maxwidth/2+40,maxheight/2-220,220,60),showInstructions,LanguageManager.GetText("Show Instructions"));
		relaxMode = GUI.Toggle(new Rect(maxwidth/2+40,maxheight/2-140,200,60),relaxMode,LanguageManager.GetText("Relax Mode"));
		glowfx = GUI.Toggle(new Rect(maxwidth/2+40,maxheight/2-60,300,60),glowfx,LanguageManager.GetText("Glowing Effect"));
		
		GUI.skin = skinrest;
		
		GUI.Label(new Rect(maxwidth/2+40,maxheight/2+30,200,40),LanguageManager.GetText("Sounds Volume"));
		volumeFX = GUI.HorizontalSlider(new Rect(maxwidth/2+40,maxheight/2+80,200,40),volumeFX,0,1);
		GUI.Label(new Rect(maxwidth/2+40,maxheight/2+130,200,40),LanguageManager.GetText("Music Volume"));
		volumeBG = GUI.HorizontalSlider(new Rect(maxwidth/2+40,maxheight/2+180,200,40),volumeBG,0,1);
		
		GUI.skin = skinrest;
		
		// && short-circuits, so the button is only drawn, and can only be clicked, when the
		// version values differ and neither GUIAbout.unibill nor mobile is set.
		if( ( PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion) && (!GUIAbout.unibill) && (!PlayIntroSound.mobile) && GUI.Button(new Rect(maxwidth/2-140,maxheight-130,280,60),LanguageManager.GetText("Download New Version")))
		{
			
			if(Application.platform == RuntimePlatform.OSXPlayer)
				Application.OpenURL("http://downloads.example/Gems/downloads/MacOSX/Gems.zip");
			if(Application.platform == RuntimePlatform.WindowsPlayer)
				Application.OpenURL("http://downloads.example/Gems/downloads/Windows/Gems.zip");
			if(Application.platform == RuntimePlatform.LinuxPlayer)
				Boo.Lang.Builtins.shell("xdg-open", "http://downloads.example/Gems/downloads/Linux/Gems.zip");
		}
		
		
		GUI.skin = skinFlags[0];
		// The same offset radio trick runs across twelve flag cells; each label is empty, so only
		// the skin's styling tells the cells apart.
		defaultLanguage = GUI.SelectionGrid(new Rect(maxwidth/2-360,maxheight-60,60,60),defaultLanguage,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[1];
		defaultLanguage = 1+GUI.SelectionGrid(new Rect(maxwidth/2-300,maxheight-60,60,60),defaultLanguage-1,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[2];
		defaultLanguage = 2+GUI.SelectionGrid(new Rect(maxwidth/2-240,maxheight-60,60,60),defaultLanguage-2,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[3];
		defaultLanguage = 3+GUI.SelectionGrid(new Rect(maxwidth/2-180,maxheight-60,60,60),defaultLanguage-3,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[4];
		defaultLanguage = 4+GUI.SelectionGrid(new Rect(maxwidth/2-120,maxheight-60,60,60),defaultLanguage-4,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[5];
		defaultLanguage = 5+GUI.SelectionGrid(new Rect(maxwidth/2-60,maxheight-60,60,60),defaultLanguage-5,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[6];
		defaultLanguage = 6+GUI.SelectionGrid(new Rect(maxwidth/2-0,maxheight-60,60,60),defaultLanguage-6,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[7];
		defaultLanguage = 7+GUI.SelectionGrid(new Rect(maxwidth/2+60,maxheight-60,60,60),defaultLanguage-7,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[8];
		defaultLanguage = 8+GUI.SelectionGrid(new Rect(maxwidth/2+120,maxheight-60,60,60),defaultLanguage-8,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[9];
		defaultLanguage = 9+GUI.SelectionGrid(new Rect(maxwidth/2+180,maxheight-60,60,60),defaultLanguage-9,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[10];
		defaultLanguage = 10+GUI.SelectionGrid(new Rect(maxwidth/2+240,maxheight-60,60,60),defaultLanguage-10,new string[] {string.Empty},1);
		
		GUI.skin = skinFlags[11];
		defaultLanguage = 11+GUI.SelectionGrid(new Rect(maxwidth/2+300,maxheight-60,60,60),defaultLanguage-11,new string[] {string.Empty},1);
		
		// Loads only on a change, which avoids starting a coroutine on every frame. A nonzero
		// defaultLanguage set before the first pass also triggers a load, because prevLang starts
		// at 0.
		if(defaultLanguage!=prevLang)StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
		
		prevLang = defaultLanguage;
	}
	
}
