/*
 * Runs a match-three board. Start fills a gemColumns by gemFiles grid with random gem prefabs.
 * Each frame, Update either waits for falling gems to settle through checkstop or, once they rest,
 * calls checklines. Two parallel static grids hold the state: GemsArray holds the scene objects
 * and NumsArray the gem type of each cell, and the rows from gemFiles upward serve as spawn slots
 * above the board. checklines clears runs of five, four and three gems, turns some gems into Brick
 * or QuadBomb gems and spawns replacements; when no run exists it searches for a possible move,
 * which feeds the space-key hint, or takes a life if none is found. OnGUI draws the lives, the
 * score, the blocked notice and the localized instructions panel.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class CreateGems : MonoBehaviour{
	/// <summary>
	/// Start overwrites this with GameObject.Find("Background"), so any object assigned here in the
	/// Inspector is replaced.
	/// </summary>
	public GameObject fondo;
	/// <summary>
	/// Fondo1 to Fondo7 fill the Fondos array in Start; a background selection of n uses
	/// Fondos[n-1], and selection 0 uses no texture.
	/// </summary>
	public Texture Fondo1;
	public Texture Fondo2;
	public Texture Fondo3;
	public Texture Fondo4;
	public Texture Fondo5;
	public Texture Fondo6;
	public Texture Fondo7;
	
	/// <summary>
	/// Gem0 to Gem9 become indices 0 to 9 of Gems, and that index is the type number stored in
	/// NumsArray for the cell holding the gem.
	/// </summary>
	public GameObject Gem0; //square prefab
	public GameObject Gem1; //pyramid prefab
	public GameObject Gem2; //pearl/ball prefab
	public GameObject Gem3; //red tubecube prefab
	public GameObject Gem4; //orange tubecube prefab
	public GameObject Gem5; //yellow tubecube prefab
	public GameObject Gem6; //lightblue tubecube prefab
	public GameObject Gem7; //blue tubecube prefab
	public GameObject Gem8; //violaet tubecube prefab
	public GameObject Gem9; //magenta tubecube prefab
	/// <summary>
	/// Start assigns it the same Array instance as Gems, so both fields refer to one collection.
	/// </summary>
	public Array GemsCopy; //collection of prefabs copied for random selection
	
	/// <summary>
	/// Sound0 to Sound9 go into Sounds in the same order as the gems, so Sounds[n] is the one
	/// played when a gem of type n is cleared.
	/// </summary>
	public GameObject Sound0;
	public GameObject Sound1;
	public GameObject Sound2;
	public GameObject Sound3;
	public GameObject Sound4;
	public GameObject Sound5;
	public GameObject Sound6;
	public GameObject Sound7;
	public GameObject Sound8;
	public GameObject Sound9;

	/// <summary>
	/// five is set when a five-gem run is cleared, and quad when a four-gem run clears gems;
	/// checklines resets both at its start and uses them to skip the smaller-run scans.
	/// </summary>
	public bool five;
	public bool quad;
	
	[System.NonSerialized]
	public static int dragx;
	[System.NonSerialized]
	public static int dragy;
	[System.NonSerialized]
	public static GameObject[,] GemsArray; //collection of BGG grid positions, prefab selected randomly from array
	[System.NonSerialized]
	public static Array Sounds;
	[System.NonSerialized]
	public static int gemColumns = 10;
	[System.NonSerialized]
	public static int gemFiles = 10;
	[System.NonSerialized]
	public static int gemrange;
	[System.NonSerialized]
	public static bool GoHint;
	[System.NonSerialized]
	public static bool initialized = false;
	[System.NonSerialized]
	public static int initialx;
	[System.NonSerialized]
	public static int initialz;
	[System.NonSerialized]
	public static bool moving;
	[System.NonSerialized]
	public static int[,] NumsArray;
	[System.NonSerialized]
	public static bool resting;
	
	/// <summary>
	/// Set by each bomb method when a QuadBomb goes off, read by the move search, and cleared when
	/// a life is taken.
	/// </summary>
	private bool bombexpl = false;
	/// <summary>
	/// Counts each inactive board cell met by the refill loop and is only reset in Start; the first
	/// gemColumns*gemFiles counts come from refilling the all-inactive starting board and earn no
	/// points.
	/// </summary>
	private int deactcounter = 0;
	private bool firstpass = true;
	private Array Fondos;
	private bool gameBlocked = false;
	private Array Gems; //collection of prefabs copied for random selection
	private bool hinted;
	private bool showInst;
	/// <summary>
	/// Starts true so the first checklines refills the whole board even with no matches; it is also
	/// set when a life is lost, and while it is set, cleared gems give no points or sounds.
	/// </summary>
	private bool lifehit = true;
	private int[,] MarkedArray;
	/// <summary>
	/// movex and movey hold the cell of the last possible move found by the search in checklines;
	/// Update lights the gem there when a hint is requested.
	/// </summary>
	private int movex;
	private int movey;
	private Light myhalo;
	private bool nextmove = false;
	public int restcount = 0;

	public Texture2D instructionsTexture;
	
	public Texture2D inst_Back;
	public Texture2D inst_Bomb;
	public Texture2D inst_Brick;
	public Texture2D inst_Morph;
	public Texture2D inst_Multi;
	public Texture2D inst_Over;
	public Texture2D blockedTexture;
	
	private float maxwidth;
	private float maxheight;
	private string instructions2;
	private string instructions3;
	private int boxXCoord;
	private int boxYCoord;
	private int boxWidth;
	private int boxHeight;
	private Color tempColor;

	public Texture life3;
	public Texture life2;
	public Texture life1;
	public Texture life0;

	public Texture texture_Scores;
	private Texture texture_Lives;

	public GUISkin skinalone;
	public GUISkin skinRest;
	public Font score_font;
	private string score;
	
	/// <summary>
	/// Static fields keep their values between scene loads, so each piece of shared state is reset
	/// here before the board is built.
	/// </summary>
	void Start() {
        // On mobile the board shrinks to 8 columns and the camera is re-centred and zoomed to fit;
        // this has to run before the grids below are sized from gemColumns.
        if (PlayIntroSound.mobile)
        {
        	gemColumns = 8;
			Vector3 vector = Camera.main.transform.position;
			vector.x = 10.4f;
			Camera.main.transform.position = vector;
			Camera.main.orthographicSize = 22;
        }
        
        bombexpl = false;

		firstpass = true;
		initialized = true;
		
		ScoreScript.points = 0;
		GUIScores.posted = false;
		
		gemrange = 8 + GUISettingss.selectionLevel;

		Gems = new Array(new object[]{Gem0, Gem1, Gem2, Gem3, Gem4, Gem5, Gem6, Gem7, Gem8, Gem9});
		GemsCopy = Gems;
		
		Sounds = new Array(new object[]{Sound0, Sound1, Sound2, Sound3, Sound4, Sound5, Sound6, Sound7, Sound8, Sound9});
		
		Fondos = new Array(new object[]{Fondo1, Fondo2, Fondo3, Fondo4, Fondo5, Fondo6, Fondo7});
		
		// Both grids get double height so replacement gems have slots in row gemFiles and above;
		// MarkedArray covers only the visible board.
		GemsArray = new GameObject[gemColumns*2,gemFiles*2];
		NumsArray = new int[gemColumns*2,gemFiles*2];
		MarkedArray = new int[gemColumns,gemFiles];

		dragx = -1;
		dragy = -1;
		
		// moving starts true, so the first Update runs checkstop rather than checklines.
		moving = true;
		resting = false;
		restcount = 0;

		deactcounter = 0;
		
		nextmove = false;
		
		hinted = false;
		GoHint = false;

		// The instructions panel appears at start when the setting is on; any key press in Update
		// hides it.
		showInst = GUISettingss.showInstructions;
		
		lifehit = true;
		
		gameBlocked = false;

		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().Play();

		fondo = GameObject.Find("Background");

		// Background 0 means plain black; any other value n tints the material grey and uses
		// Fondos[n-1] as its texture.
		if (GUISettingss.selectionFondo == 0)
			fondo.GetComponent<Renderer>().material.SetColor("_Color", Color.black);
		else
		{
			fondo.GetComponent<Renderer>().material.SetColor("_Color", new Color(0.4f, 0.4f, 0.4f, 0));
			fondo.GetComponent<Renderer>().material.SetTexture("_MainTex", (Texture)Fondos[GUISettingss.selectionFondo-1]);
		}

		// The background's x position is set to match the camera x chosen above for the mobile or
		// desktop board.
		if (PlayIntroSound.mobile)
		{
			Vector3 vector = fondo.transform.position;
			vector.x = 10.3f;
			fondo.transform.position = vector;
		}
		else
		{
			Vector3 vector = fondo.transform.position;
			vector.x = 13.5f;
			fondo.transform.position = vector;
		}

		// The Bloom effect on the main camera follows the glow setting, with a lower threshold on
		// the black background.
		if (GUISettingss.glowfx)
		{
			((UnityStandardAssets.ImageEffects.Bloom)Camera.main.GetComponent(typeof(UnityStandardAssets.ImageEffects.Bloom))).enabled = true;
			if (GUISettingss.selectionFondo == 0)
				((UnityStandardAssets.ImageEffects.Bloom)Camera.main.GetComponent(typeof(UnityStandardAssets.ImageEffects.Bloom))).bloomThreshold = 0.1f;
			else
				((UnityStandardAssets.ImageEffects.Bloom)Camera.main.GetComponent(typeof(UnityStandardAssets.ImageEffects.Bloom))).bloomThreshold = 0.2f;
		}
		else
			((UnityStandardAssets.ImageEffects.Bloom)Camera.main.GetComponent(typeof(UnityStandardAssets.ImageEffects.Bloom))).enabled = false;
	
		int xchange;
		int zchange;
		int gemnum;
		// Fills the visible board with inactive gems at world position (x*3, 0, z*3), one grid
		// step being 3 units. Because all of them start inactive and lifehit is true, the first
		// checklines treats every cell as cleared and spawns a full set of replacements above the
		// board.
		for(xchange=0;xchange<gemColumns;xchange++)
		{
			for(zchange=0;zchange<gemFiles;zchange++)
			{
				gemnum = UnityEngine.Random.Range(0,gemrange);
				GemsArray[xchange,zchange] = (GameObject)Instantiate((UnityEngine.Object)Gems[gemnum], new Vector3(xchange*3, 0, zchange*3), Quaternion.identity);
				GemsArray[xchange,zchange].name = "Gem" + xchange + "-" + zchange; //name in unity editor		

				NumsArray[xchange,zchange] = gemnum; //populate array
				MarkedArray[xchange,zchange] = gemnum;
		
				GemsArray[xchange,zchange].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Draws the HUD on every GUI pass, reading game state and writing only the cached layout
	/// fields and the label style.
	/// </summary>
	void OnGUI()
	{
		maxwidth = Screen.width;
		maxheight = Screen.height;
		
		// On narrow screens or on mobile the GUI is scaled so layout happens on a virtual canvas
		// widthLimit pixels wide; if widthLimit were 1000 on an 800x600 screen, the scale would be
		// 0.8, maxwidth 1000 and maxheight 750.
		if ( (Screen.width < GUISettingss.widthLimit) || (PlayIntroSound.mobile))
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0,1,0)), new Vector3(1.0f*Screen.width/GUISettingss.widthLimit, 1.0f*Screen.width/GUISettingss.widthLimit, 1));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		
		// Centres a 300x150 notice while the board is replaced after a lost life; checkstop clears
		// gameBlocked once the new gems settle.
		if (gameBlocked)
		{
			boxXCoord = (int)(maxwidth*0.5f - 150);
			boxYCoord = (int)(maxheight*0.5f - 75);
			boxWidth = 300;
			boxHeight = 150;
			GUI.Box(new Rect(boxXCoord, boxYCoord, boxWidth, boxHeight), blockedTexture, string.Empty);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			tempColor = GUI.skin.label.normal.textColor;
			GUI.skin.label.fontSize = 32;
			GUI.Label(new Rect(boxXCoord, boxYCoord+30, boxWidth, 150), LanguageManager.GetText("Game Blocked"));
		}
		
		// A lives value outside 0 to 3 keeps whichever texture was chosen before.
		if (LifeScript.lives == 3)
			texture_Lives = life3;
		if (LifeScript.lives == 2)
			texture_Lives = life2;
		if (LifeScript.lives == 1)
			texture_Lives = life1;
		if (LifeScript.lives == 0)
			texture_Lives = life0;
		
		GUI.skin = skinalone;
		GUI.Box(new Rect(maxwidth/2 - 350, maxheight - 80, 200, 80), texture_Lives);
		
		// Relax mode hides the score box.
		if (!GUISettingss.relaxMode)
		{
			score = string.Empty + ScoreScript.points;

	 		GUI.Box(new Rect(maxwidth/2 +150, maxheight - 80, 200, 60), texture_Scores);		//Scores
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = 24;
			GUI.Label(new Rect(maxwidth/2 +150, maxheight - 78, 200, 50), score);
		}
		
		if (showInst)
		{
			// ratio compares the virtual width with the real screen height. When it exceeds 1 and
			// the canvas is shorter than widthLimit, the matrix is rebuilt to shrink by 1/ratio
			// with an offset, so the 700x560 instructions panel fits within the screen height.
			float ratio = 1.0f*GUISettingss.widthLimit/Screen.height;
			float ratio2 = 1.0f;
			if (Screen.width > GUISettingss.widthLimit)
				ratio2 = 1.0f*Screen.width/GUISettingss.widthLimit;
			if ((ratio > 1.0f) && (maxheight < GUISettingss.widthLimit*1.0f/1.0f))
			{
				GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width-Screen.height)*0.5f, Screen.height*(ratio-1)*0.25f, 0), Quaternion.identity, new Vector3(1.0f/ratio, 1.0f/ratio, 1)) ;
				maxwidth = Screen.height*ratio;
				maxheight = Screen.height;
			}
			
			GUI.skin = skinRest;
			
			// The 700x560 panel is centred on the canvas, and the five icon rows below are placed
			// relative to its top.
			boxXCoord = (int)(maxwidth*0.5f - 350f);
			boxYCoord = (int)(maxheight*0.5f - 280f);
			boxWidth = 700;
			boxHeight = 560;
			
			float posY_1 = 0;
			float posY_2 = 0;
			float posY_3 = 0;
			float posY_4 = 0;
			float posY_5 = 0;

			// Icon y positions are set per language to line up with the translated paragraphs; a
			// language in none of these lists leaves every icon at y 0.
			if ((LanguageManager.loadedLang == (int)LanguageManager.Languages.it) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.pl) ||
				(LanguageManager.loadedLang == (int)LanguageManager.Languages.ro) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.tr)
				||(LanguageManager.loadedLang == (int)LanguageManager.Languages.fr) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.ar))
			{
				posY_1 = boxYCoord + 250f;
				posY_2 = boxYCoord + 300f;
				posY_3 = boxYCoord + 350f;
				posY_4 = boxYCoord + 400f;
				posY_5 = boxYCoord + 450f;
			}

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.en)
			{
				posY_1 = boxYCoord + 265f;
				posY_2 = boxYCoord + 315f;
				posY_3 = boxYCoord + 365f;
				posY_4 = boxYCoord + 415f;
				posY_5 = boxYCoord + 465f;
			}
			
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.es)
			{
				posY_1 = boxYCoord + 260f;
				posY_2 = boxYCoord + 305f;
				posY_3 = boxYCoord + 350f;
				posY_4 = boxYCoord + 395f;
				posY_5 = boxYCoord + 440f;
			}

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.ru)
			{
				posY_1 = boxYCoord + 260f;
				posY_2 = boxYCoord + 310f;
				posY_3 = boxYCoord + 360f;
				posY_4 = boxYCoord + 410f;
				posY_5 = boxYCoord + 460f;
			}

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.de)
			{
				posY_1 = boxYCoord + 240f;
				posY_2 = boxYCoord + 290f;
				posY_3 = boxYCoord + 350f;
				posY_4 = boxYCoord + 420f;
				posY_5 = boxYCoord + 490f;
			}

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.gr)
			{
				posY_1 = boxYCoord + 220f;
				posY_2 = boxYCoord + 265f;
				posY_3 = boxYCoord + 310f;
				posY_4 = boxYCoord + 370f;
				posY_5 = boxYCoord + 425f;
			}

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.pt)
			{
				posY_1 = boxYCoord + 245f;
				posY_2 = boxYCoord + 295f;
				posY_3 = boxYCoord + 360f;
				posY_4 = boxYCoord + 425f;
				posY_5 = boxYCoord + 482f;
			}

			// Arabic moves the icons to the right-hand side of the panel, next to its
			// right-aligned text.
			int posImg = 50;

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.ar)
				posImg = 600;
			
			GUI.Box(new Rect(boxXCoord, boxYCoord, boxWidth, boxHeight), inst_Back, string.Empty);
			GUI.Box(new Rect(boxXCoord + posImg, posY_1, 50, 50), inst_Bomb, string.Empty);
			GUI.Box(new Rect(boxXCoord + posImg, posY_2, 50, 50), inst_Multi, string.Empty);
			GUI.Box(new Rect(boxXCoord + posImg, posY_3, 50, 50), inst_Over, string.Empty);
			GUI.Box(new Rect(boxXCoord + posImg, posY_4, 50, 50), inst_Morph, string.Empty);
			GUI.Box(new Rect(boxXCoord + posImg, posY_5, 50, 50), inst_Brick, string.Empty);
			
			// Mobile and desktop use different text keys for the second and third paragraphs.
			if (PlayIntroSound.mobile)
			{
				instructions2 = LanguageManager.GetText("Instructions22");
				instructions3 = LanguageManager.GetText("Instructions32");
			}
			else
			{
				instructions2 = LanguageManager.GetText("Instructions21");
				instructions3 = LanguageManager.GetText("Instructions31");
			}
			
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			tempColor = GUI.skin.label.normal.textColor;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.fontSize = 36;
			GUI.Label(new Rect(boxXCoord + 25, boxYCoord + 30, boxWidth - 30, 60), LanguageManager.GetText("Instructions"));
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.en)
				GUI.skin.label.fontSize = 21;
			
			// All paragraphs are joined with blank lines into one label, so the font size chosen
			// below decides where each paragraph falls against the fixed icon rows.
			string textLabel = LanguageManager.GetText("Instructions1")+"\n\n"+instructions2+"\n\n"+instructions3+"\n\n"+LanguageManager.GetText("Instructions4") +"\n\n"+LanguageManager.GetText("Instructions5") +"\n\n"+LanguageManager.GetText("Instructions6") +"\n\n"+LanguageManager.GetText("Instructions7")+"\n\n"+LanguageManager.GetText("Instructions8");
			
            if ((LanguageManager.loadedLang == (int)LanguageManager.Languages.it) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.fr)
				|| (LanguageManager.loadedLang == (int)LanguageManager.Languages.ru) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.pl) 
			    || (LanguageManager.loadedLang == (int)LanguageManager.Languages.ro) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.tr)
			    || (LanguageManager.loadedLang == (int)LanguageManager.Languages.ar) || (LanguageManager.loadedLang == (int)LanguageManager.Languages.pt))
					GUI.skin.label.fontSize = 21;

			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.en)
					GUI.skin.label.fontSize = 20;
			
			// Spanish also gets two leading blank lines, which move its whole text two lines
			// lower.
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.es)
			{
					GUI.skin.label.fontSize = 18;
					textLabel = "\n\n" + textLabel;
			}
			
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.de)
					GUI.skin.label.fontSize = 20;
			
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.gr)
					GUI.skin.label.fontSize = 18;	
			
			GUI.skin.label.fontStyle = FontStyle.Normal;
			
			// Arabic text is right-aligned in a narrower rect: it starts at x offset 110 with
			// width 450, so its right edge at 560 stays left of the icons at 600.
			if (LanguageManager.loadedLang == (int)LanguageManager.Languages.ar)
			{
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(boxXCoord + 110, boxYCoord + 90, boxWidth - 250, 480), textLabel);
			}
			else
			{
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(boxXCoord + 110, boxYCoord + 90, boxWidth - 140, 480), textLabel);
			}
			
			// Changes to a skin's label style stay in effect, so alignment is restored and the
			// size is set to 0, meaning the font's default size, before later GUI calls.
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = 0;
		}
	}
	
	/// <summary>
	/// Coroutine started by Update on the first idle frame; it restores initialized after one
	/// second, and until then Update runs checkstop instead of checklines.
	/// </summary>
	IEnumerator DelayedInit() {
        yield return new WaitForSeconds(1);
        initialized = true;
	}

	/// <summary>
	/// Runs once per idle frame. It scans horizontally, then vertically, from the longest runs down
	/// (five, four, three) and deactivates matched gems, since an inactive cell is what marks it as
	/// cleared. The refill step at the end then turns each inactive cell into a new gem above its
	/// column; if nothing was cleared, a search for a possible move runs instead.
	/// </summary>
	public void checklines()
 	{
		bool again = false;
		
    	int xchange;
    	int zchange; 
    	
    	// Reset on each call. A five found in either direction suppresses the later four-gem
    	// scans, and a five or quad suppresses the three-gem scans that follow it.
    	quad = false;
    	five = false;
    	
    	// x stops at gemColumns-5 so x+4 stays on the board, and only types 0 to 9 can start a
    	// run.
    	for (xchange=0; xchange < (gemColumns-4); xchange++)
	    {
			for (zchange=0; zchange < gemFiles; zchange++)
		    {
			    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))
			    {
			    	if ((NumsArray[xchange, zchange] == NumsArray[xchange+1, zchange]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange+2, zchange]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange+3, zchange]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange+4, zchange]))
			    	{
			    		moving = true;
			    		// The centre gem of a five-run becomes a Brick and stays active while the
			    		// other four are cleared; the bomb methods never clear Brick gems.
			    		GemsArray[xchange+2, zchange].gameObject.tag = "Brick";
			    		
						GemsArray[xchange, zchange].active = false;
						GemsArray[xchange+1, zchange].active = false;
						GemsArray[xchange+3, zchange].active = false;
						GemsArray[xchange+4, zchange].active = false;
					
						five = true;
						again = true;
			    	}
			    }
		    }
		}
		
		if (!five)
		{
			// A four-run may create a QuadBomb. first records that a new bomb was made at x,
			// second that x+1 or x+2 already held one, and third that x+1 or x+2 was just made
			// one.
			for (xchange=0; xchange < (gemColumns-3); xchange++)
		    {
				for (zchange=0; zchange < gemFiles; zchange++)
			    {
				    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))
				    {
				    	if ((NumsArray[xchange, zchange] == NumsArray[xchange+1, zchange]) 
				    	 && (NumsArray[xchange, zchange] == NumsArray[xchange+2, zchange]) 
				    	 && (NumsArray[xchange, zchange] == NumsArray[xchange+3, zchange]))
				    	{
							bool first = false;
							bool second = false;
							bool third = false;
							moving = true;
							// x+1 becomes the bomb when its GemController has test set and no gem
							// in the run is a bomb yet; once x+1 is tagged, the x+2 test below
							// cannot pass for the same run.
							if (GemsArray[xchange+1, zchange].gameObject && GemsArray[xchange+1, zchange].gameObject.GetComponent("GemController")
			    					&& (GemsArray[xchange+1,zchange].gameObject.GetComponent("GemController") as GemController).test
			    					&& (GemsArray[xchange, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange+1, zchange].gameObject.tag != "QuadBomb")
			    					&& (GemsArray[xchange+2, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange+3, zchange].gameObject.tag != "QuadBomb"))
			    			{
			    				GemsArray[xchange+1, zchange].gameObject.tag = "QuadBomb";
			    				third = true;
			    			}
			    			else if (GemsArray[xchange+1, zchange].gameObject.tag == "QuadBomb")
			    				second = true;
			    				
			    			// Same rule for x+2, which can pass only when x+1 was not tagged
			    			// above, for example because its test flag is off.
			    			if (GemsArray[xchange+2, zchange].gameObject && GemsArray[xchange+2, zchange].gameObject.GetComponent("GemController")
			    					&& (GemsArray[xchange+2,zchange].gameObject.GetComponent("GemController") as GemController).test
			    					&& (GemsArray[xchange, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange+1, zchange].gameObject.tag != "QuadBomb")
			    					&& (GemsArray[xchange+2, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange+3, zchange].gameObject.tag != "QuadBomb"))
			    			{
			    				GemsArray[xchange+2, zchange].gameObject.tag = "QuadBomb";
			    				third = true;
			    			}
			    			else if (GemsArray[xchange+2, zchange].gameObject.tag == "QuadBomb")
			    				second = true;
			    					
			    			// A run with no tags at all makes its leftmost gem the bomb; this
			    			// never coincides with third, because a gem tagged above is no longer
			    			// Untagged.
			    			if ((GemsArray[xchange, zchange].gameObject.tag == "Untagged") && (GemsArray[xchange+1, zchange].gameObject.tag == "Untagged")
			    				&& (GemsArray[xchange+2,zchange].gameObject.tag == "Untagged") && (GemsArray[xchange+3,zchange].gameObject.tag == "Untagged"))
			    			{
			    				first = true;
			    				GemsArray[xchange, zchange].gameObject.tag = "QuadBomb";
		    				}

							// When an older bomb sits at x+1 or x+2, this block clears nothing and
							// quad stays false, so the three-gem scan handles the run. Otherwise
							// every non-bomb gem is cleared. A bomb made in this pass is kept:
							// third skips the bomb case, and first is used up at x. Any older bomb
							// is cleared, and its method removes its diagonal neighbours.
							if (second == false)
							{
								if (GemsArray[xchange,zchange].gameObject.tag != "QuadBomb") 
									GemsArray[xchange,zchange].active = false;
								else if (third == false)
								{
									if (first == false)
									{
										GemsArray[xchange,zchange].active = false;		
										// Each bomb method takes an anchor and offsets from it to
										// the bomb: LeftMost targets column x, Middle column x+1
										// and RightMost column x+2, which is why the bombs at x+2
										// and x+3 are passed xchange+1.
										LeftMost(xchange, zchange);
			    					}
			    					else
			    						first = false;
								}
							
								if (GemsArray[xchange+1,zchange].gameObject.tag != "QuadBomb")
									GemsArray[xchange+1,zchange].active = false;
								else if (third == false)
								{
									if (first == false)
									{
										GemsArray[xchange+1,zchange].active = false;
										Middle(xchange, zchange);
			 						}
									first = false;
								}
								
								if (GemsArray[xchange+2,zchange].gameObject.tag != "QuadBomb")
									GemsArray[xchange+2,zchange].active = false;
								else if (third == false)
								{
									if (first == false)
									{
										GemsArray[xchange+2,zchange].active = false;
										Middle(xchange+1, zchange);
			 				    	}
									first = false;
								}

								if (GemsArray[xchange+3,zchange].gameObject.tag != "QuadBomb") 
									GemsArray[xchange+3,zchange].active = false;
								else if (third == false)
								{
									if (first == false)
									{
										GemsArray[xchange+3,zchange].active = false;
										RightMost(xchange+1, zchange);
			     					}
									first = false;
								}
							
								quad = true;
							}
							
							// Only the first Overkill gem in the run counts, and its type number
							// selects which gems Overkill clears across the board.
							if (GemsArray[xchange, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange]);
							else if (GemsArray[xchange+1, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange+1, zchange]);
							else if (GemsArray[xchange+2, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange+2, zchange]);
							else	if (GemsArray[xchange+3, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange+3, zchange]);
						
							third = false;
							again = true;
			    		}
		    		}
			    }
		    }
		}

		if (quad == false && five == false)
		{
		// Three-gem scan in which 13 stands in for any type, so 4,4,13 and 4,13,4 both match. The
		// three if-blocks are independent, so one triple such as 4,4,13 can match two of them;
		// clearing the same gems twice changes nothing.
		for (xchange=0; xchange < (gemColumns-2); xchange++)
	    {
			for (zchange=0; zchange < gemFiles; zchange++)
		    {
			    if (((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))
			    	|| (NumsArray[xchange, zchange] == 13))
			    {
			    	if ((NumsArray[xchange, zchange] == NumsArray[xchange+1, zchange]) || (NumsArray[xchange, zchange] == 13))
			    	{
				    	if ((NumsArray[xchange+1, zchange] == NumsArray[xchange+2, zchange])
				    		|| (NumsArray[xchange+1, zchange] == 13) || (NumsArray[xchange+2, zchange] == 13))
				    	{
				    		moving = true;
							
							// A bomb already in the triple goes off and clears its diagonal
							// neighbours; bombs and Overkill are handled only in this first test,
							// not in the 13-only tests below.
							if (GemsArray[xchange+2, zchange].gameObject.tag == "QuadBomb")
								RightMost(xchange, zchange);
							
							if (GemsArray[xchange+1, zchange].gameObject.tag == "QuadBomb")
								Middle(xchange, zchange);

							if (GemsArray[xchange, zchange].gameObject.tag == "QuadBomb")
								LeftMost(xchange, zchange);
							
							if (GemsArray[xchange, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange]);
							else if (GemsArray[xchange+1, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange+1, zchange]);
							else if (GemsArray[xchange+2, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange+2, zchange]);

							HorizontalCommon(xchange, zchange);
							again = true;
				    	}
			    	}
			    	
			    	// Catches a 13 in the middle, as in 4,13,4, which the first test misses
			    	// because it requires the first two gems to be equal or the first to be 13.
			    	if (NumsArray[xchange+1, zchange] == 13)
			    	{
				    	if ((NumsArray[xchange, zchange] == NumsArray[xchange+2, zchange])
				    		|| (NumsArray[xchange+2, zchange] == 13))
				    	{
				    		moving = true;
							
							HorizontalCommon(xchange,zchange);
							again = true;
				    	}
			    	}
			    	
			    	if (NumsArray[xchange+2, zchange] == 13)
			    	{
			    		if (NumsArray[xchange, zchange] == NumsArray[xchange+1, zchange])
				    	{
				    		moving = true;
							
							HorizontalCommon(xchange,zchange);
							again = true;
				    	}
			    	}
			    }
		    }
		}
		}
		

		// The vertical scans mirror the horizontal ones with z in place of x, and they run even
		// after a horizontal match, so one call can clear both directions.
		for (xchange=0; xchange < gemColumns; xchange++)
	    {
			for (zchange=0; zchange < (gemFiles-4); zchange++)
		    {
			    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))
			    {
			    	if ((NumsArray[xchange, zchange] == NumsArray[xchange, zchange+1]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+2]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+3]) 
			    	 && (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+4]))
			    	{
			    		moving = true;
			    		GemsArray[xchange, zchange+2].gameObject.tag = "Brick";
			    		
						GemsArray[xchange, zchange].active = false;
						GemsArray[xchange, zchange+1].active = false;
						GemsArray[xchange, zchange+3].active = false;
						GemsArray[xchange, zchange+4].active = false;
					
						five = true;
						again = true;
			    	}
			    }
		    }
		}
		
		if (!five)
		{
			for (xchange=0; xchange < gemColumns; xchange++)
		    {
				for (zchange=0; zchange < (gemFiles-3); zchange++)
			    {
				    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))
				    {
				    	if ((NumsArray[xchange, zchange] == NumsArray[xchange, zchange+1]) 
				    	 && (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+2]) 
				    	 && (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+3]))
				    	{
							bool first = false;
							bool second = false;
							bool third = false;
							moving = true;
							// Unlike the horizontal scan, the z+2 test here sits in an else chain,
							// so it is tried only when z+1 was neither tagged nor already a bomb.
							if (GemsArray[xchange, zchange+1].gameObject && GemsArray[xchange, zchange+1].gameObject.GetComponent("GemController")
			    						&& (GemsArray[xchange,zchange+1].gameObject.GetComponent("GemController") as GemController).test
			    						&& (GemsArray[xchange, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange, zchange+1].gameObject.tag != "QuadBomb")
			    						&& (GemsArray[xchange, zchange+2].gameObject.tag != "QuadBomb") && (GemsArray[xchange, zchange+3].gameObject.tag != "QuadBomb"))
			    			{
			    				GemsArray[xchange, zchange+1].gameObject.tag = "QuadBomb";
			    				third = true;
			    			}
			    			else if (GemsArray[xchange, zchange+1].gameObject.tag == "QuadBomb")
			    					second = true;
			    			else 
		    				if	(GemsArray[xchange, zchange+2].gameObject && GemsArray[xchange, zchange+2].gameObject.GetComponent("GemController")
			    						&& (GemsArray[xchange,zchange+2].gameObject.GetComponent("GemController") as GemController).test
			    						&& (GemsArray[xchange, zchange].gameObject.tag != "QuadBomb") && (GemsArray[xchange, zchange+1].gameObject.tag != "QuadBomb")
			    						&& (GemsArray[xchange, zchange+2].gameObject.tag != "QuadBomb") && (GemsArray[xchange, zchange+3].gameObject.tag != "QuadBomb"))
			    			{
			    				GemsArray[xchange, zchange+2].gameObject.tag = "QuadBomb";
			    				third = true;
			    			}
			    			else if (GemsArray[xchange, zchange+2].gameObject.tag == "QuadBomb")
			    				second = true;
		    					
			    			if ((GemsArray[xchange, zchange].gameObject.tag == "Untagged") && (GemsArray[xchange, zchange+1].gameObject.tag == "Untagged")
			    				&& (GemsArray[xchange, zchange+2].gameObject.tag == "Untagged") && (GemsArray[xchange, zchange+3].gameObject.tag == "Untagged"))
			    			{
			    				first = true;
			    			    GemsArray[xchange, zchange].gameObject.tag = "QuadBomb";
		    				}
			    			
							// Same keep-or-detonate rule as the horizontal four. The anchors
							// follow the same pattern: Middle_V(z) targets row z+1 and TopMost(z)
							// targets row z+2.
							if (second == false)
							{
								if (GemsArray[xchange, zchange].gameObject.tag != "QuadBomb") 
									GemsArray[xchange, zchange].active = false;
								else if (third == false)
									if (first == false)
									{
			    						GemsArray[xchange, zchange].active = false;
										BottomMost(xchange, zchange);
									}
									else
										first = false;
							
								if (GemsArray[xchange, zchange+1].gameObject.tag != "QuadBomb")
									 GemsArray[xchange, zchange+1].active = false;
								else if (third == false)
									if (first == false)
									{
										GemsArray[xchange, zchange+1].active = false;
										Middle_V(xchange, zchange);
									}
									else
										first = false;
							
								if (GemsArray[xchange, zchange+2].gameObject.tag != "QuadBomb")
									GemsArray[xchange, zchange+2].active = false;
								else if (third == false)
									if (first == false)
									{
										GemsArray[xchange, zchange+2].active = false;
										Middle_V(xchange, zchange+1);
									}
									else
										first = false;

								if (GemsArray[xchange, zchange+3].gameObject.tag != "QuadBomb")
									GemsArray[xchange, zchange+3].active = false;
								else	if (third == false)
									if (first == false)
									{
										GemsArray[xchange, zchange+3].active = false;
										TopMost(xchange, zchange+1);
									}
									else
										first = false;
							
								quad = true;
							}

							if (GemsArray[xchange, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange]);
							else if (GemsArray[xchange, zchange+1].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange+1]);
							else if (GemsArray[xchange, zchange+2].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange+2]);
							else	if (GemsArray[xchange, zchange+3].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange+3]);
						
							third = false;
							again = true;
			    		}
		    		}
			    }
		    }
		}

		if (quad == false && five == false)
		{
		for (xchange=0; xchange < gemColumns; xchange++)
	    {
			for (zchange=0; zchange < (gemFiles-2); zchange++)
		    {
			    if (((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 9))	|| (NumsArray[xchange, zchange] == 13))
			    {
			    	if ((NumsArray[xchange, zchange] == NumsArray[xchange, zchange+1]) || (NumsArray[xchange, zchange] == 13))
			    	{
				    	if ((NumsArray[xchange, zchange+1] == NumsArray[xchange, zchange+2])
				    		|| (NumsArray[xchange, zchange+1] == 13) || (NumsArray[xchange, zchange+2] == 13))
				    	{
				    		moving = true;
							
							if (GemsArray[xchange, zchange+2].gameObject.tag == "QuadBomb")
								 TopMost(xchange,zchange);
							
							if (GemsArray[xchange, zchange+1].gameObject.tag == "QuadBomb")
								Middle_V(xchange, zchange);

							if (GemsArray[xchange, zchange].gameObject.tag == "QuadBomb")
								BottomMost(xchange, zchange);	
							
							if (GemsArray[xchange, zchange].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange]);
							else if (GemsArray[xchange, zchange+1].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange+1]);
							else if (GemsArray[xchange, zchange+2].gameObject.tag == "Overkill")
								Overkill(NumsArray[xchange, zchange+2]);

							VerticalCommon(xchange,zchange);
							again = true;
				    	}
			    	}
			    	
			    	if (NumsArray[xchange, zchange+1] == 13)
			    	{
				    	if ((NumsArray[xchange, zchange] == NumsArray[xchange, zchange+2])
				    		|| (NumsArray[xchange, zchange+2] == 13))
				    	{
				    		moving = true;
							
							VerticalCommon(xchange,zchange);
							again = true;
				    	}
			    	}
			    	
			    	if (NumsArray[xchange, zchange+2] == 13)
			    	{
				    	if (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+1])
				    	{
				    		moving = true;
							
							VerticalCommon(xchange, zchange);
							again = true;
				    	}
			    	}
			    }
		    }
		}
		}
	    
		// Refill step: runs when anything was cleared, or when lifehit calls for a fresh board.
		// Any hint light is switched off first, since the hinted gem may be gone.
		if (again == true || lifehit)
		{
			if (hinted)
			{
				myhalo.enabled = false;
				hinted = false;
			}
			
			for (xchange=0; xchange < (gemColumns); xchange++)
			{
			    // Each column's replacements stack upward from row gemFiles, one per inactive
			    // cell; two cleared cells in column 3 spawn gems in rows gemFiles and gemFiles+1,
			    // at z = 3*gemFiles and 3*(gemFiles+1).
			    int newz = gemFiles;
				
				for (zchange=0; zchange < gemFiles; zchange++)
				{
						if (GemsArray[xchange, zchange].active == false)
						{
					        deactcounter++;
					        // Points, sound and particles apply only once the first board's worth
					        // of counts has passed; at level 1 each cleared gem then adds 100
					        // points unless lifehit is set.
					        if (deactcounter > ((gemFiles)*gemColumns))
					        {
					        	if (!lifehit)
					        		ScoreScript.points += 50 + (GUISettingss.selectionLevel * 50);
					        	if ((NumsArray[xchange, zchange] < 10) && (NumsArray[xchange, zchange] >= 0) 
					        		&& !(Sounds[NumsArray[xchange, zchange]] as GameObject).GetComponent<AudioSource>().isPlaying && (!lifehit))
					        	{
					        		(Sounds[NumsArray[xchange, zchange]] as GameObject).GetComponent<AudioSource>().volume = 1;
									(Sounds[NumsArray[xchange, zchange]] as GameObject).GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					        		(Sounds[NumsArray[xchange, zchange]] as GameObject).GetComponent<AudioSource>().Play();
					        	}
					        	
					        	// The gem is briefly reactivated with its renderer hidden so its
					        	// child particle emitters can start; the children are then
					        	// detached, so the effect stays in the scene after the gem is
					        	// deactivated again.
					        	GemsArray[xchange, zchange].GetComponent<Renderer>().enabled = false;
					        	GemsArray[xchange, zchange].active = true;
							    foreach (ParticleEmitter part in GemsArray[xchange, zchange].GetComponentsInChildren(typeof(ParticleEmitter)))
							    {
							    	part.GetComponent<ParticleEmitter>().emit = true;
							    }
							    GemsArray[xchange, zchange].transform.DetachChildren();
							    
							    GemsArray[xchange, zchange].active = false;
					        }

					        // Replacements draw from Gems with the same gemrange as Start, and
					        // each new type is written into NumsArray at its spawn slot.
					        int gemnum = UnityEngine.Random.Range(0,gemrange); //random prefab
							GemsArray[xchange, newz] = (GameObject)Instantiate((UnityEngine.Object)Gems[gemnum], new Vector3(xchange*3, 0, newz*3), Quaternion.identity);
							GemsArray[xchange, newz].name = "Gem"+xchange+"-"+newz; //name in unity editor		
							NumsArray[xchange, newz] = gemnum; //populate array
							newz++;
						}
				}
			} //end for

			// lifehit is used up here, so only one refill after a lost life gives no points;
			// setting moving makes Update run checkstop until the new gems settle.
			lifehit = false;
			moving = true;
		}
		else //end if
		{
			// Move search, reached only on a call that cleared nothing. Every find sets nextmove,
			// and each later find overwrites movex and movey, so the stored hint is the last move
			// in scan order.
			nextmove = false;
			
			for (xchange=0; xchange < (gemColumns-1); xchange++)
		    {
				for (zchange=0; zchange < gemFiles; zchange++)
			    {
				    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 13))
				    {
				    	// For an equal pair at x and x+1, it tests the cells that could move into
				    	// x-1 or x+2 to complete three. A candidate counts if it has the same type
				    	// or is tagged MorphGem or Multicolor, and the cell it would move into
				    	// must not hold 14.
				    	if (NumsArray[xchange, zchange] == NumsArray[xchange+1, zchange])
				    	{
				    		if ((xchange-1 >= 0) && (zchange+1 <= (gemFiles-1)))
				    			if ((NumsArray[xchange-1, zchange+1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-1, zchange+1].gameObject.tag == "MorphGem") || (GemsArray[xchange-1, zchange+1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange-1, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange-1;
										movey = zchange+1;
				    				}

				    		if ((xchange-2 >= 0))
				    			if ((NumsArray[xchange-2, zchange] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-2, zchange].gameObject.tag == "MorphGem") || (GemsArray[xchange-2, zchange].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange-1, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange-2;
										movey = zchange;
				    				}

				    		if ((xchange-1 >= 0) && (zchange-1 >= 0))
				    			if ((NumsArray[xchange-1, zchange-1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-1, zchange-1].gameObject.tag == "MorphGem") || (GemsArray[xchange-1, zchange-1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange-1, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange-1;
										movey = zchange-1;
				    				}

				    		if ((xchange+2 <= (gemColumns-1)) && (zchange+1 <= (gemFiles-1)))
				    			if ((NumsArray[xchange+2, zchange+1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+2, zchange+1].gameObject.tag == "MorphGem") || (GemsArray[xchange+2, zchange+1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange+2, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange+2;
										movey = zchange+1;
				    				}
				    		if ((xchange+3 <= (gemColumns-1)))
				    			if ((NumsArray[xchange+3, zchange] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+3, zchange].gameObject.tag == "MorphGem") || (GemsArray[xchange+3, zchange].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange+2, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange+3;
										movey = zchange;
				    				}

				    		if ((xchange+2 <= (gemColumns-1)) && (zchange-1 >= 0))
				    			if ((NumsArray[xchange+2, zchange-1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+2, zchange-1].gameObject.tag == "MorphGem") || (GemsArray[xchange+2, zchange-1].gameObject.tag == "Multicolor"))
				    				if ((NumsArray[xchange+2, zchange] != 14) && (NumsArray[xchange+2, zchange] != 14))
				    				{
										nextmove = true;
										movex = xchange+2;
										movey = zchange-1;
				    				}
				    	}
				    	
				    	// Gap pattern: equal types at x and x+2 are completed by a gem moving into
				    	// x+1 from above or below, as in 5,_,5 with a 5 at (x+1, z+1).
				    	if (((xchange+2 <= (gemColumns-1)) && (NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 13)
				    				&& (NumsArray[xchange, zchange] == NumsArray[xchange+2, zchange])))
				    	{
				    		if (zchange+1 <= (gemFiles-1))
				    			if ((NumsArray[xchange+1, zchange+1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+1, zchange+1].gameObject.tag == "MorphGem") || (GemsArray[xchange+1, zchange+1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange+1, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange+1;
										movey = zchange+1;
				    				}

				    		if ((zchange-1 >= 0))
				    			if ((NumsArray[xchange+1, zchange-1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+1, zchange-1].gameObject.tag == "MorphGem") || (GemsArray[xchange+1, zchange-1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange+1, zchange] != 14)
				    				{
										nextmove = true;
										movex = xchange+1;
										movey = zchange-1;
				    				}
				    	}
				    }
			    }
		    }

			// Vertical version of the same search: pairs along z with targets at z-1 or z+2, plus
			// the gap at z+1.
			for (xchange=0; xchange < (gemColumns); xchange++)
		    {
				for (zchange=0; zchange < (gemFiles-1); zchange++)
			    {
				    if ((NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 13))
				    {
				    	if (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+1])
				    	{
				    		if ((zchange-1 >= 0) && (xchange+1 <= (gemColumns-1)))
				    			if ((NumsArray[xchange+1, zchange-1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+1, zchange-1].gameObject.tag == "MorphGem") || (GemsArray[xchange+1, zchange-1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange-1] != 14)
				    				{
										nextmove = true;
										movex = xchange+1;
										movey = zchange-1;
				    				}
				    		if ((zchange-2 >= 0))
				    			if ((NumsArray[xchange, zchange-2] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange, zchange-2].gameObject.tag == "MorphGem") || (GemsArray[xchange, zchange-2].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange-1] != 14)
				    				{
										nextmove = true;
										movex = xchange;
										movey = zchange-2;
				    				}

				    		if ((zchange-1 >= 0) && (xchange-1 >= 0))
				    			if ((NumsArray[xchange-1, zchange-1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-1, zchange-1].gameObject.tag == "MorphGem") || (GemsArray[xchange-1, zchange-1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange-1] != 14)
				    				{
										nextmove = true;
										movex = xchange-1;
										movey = zchange-1;
				    				}

				    		if ((zchange+2 <= (gemFiles-1)) && (xchange+1 <= (gemColumns-1)))
				    			if ((NumsArray[xchange+1, zchange+2] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+1, zchange+2].gameObject.tag == "MorphGem") || (GemsArray[xchange+1, zchange+2].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange+2] != 14)
				    				{
										nextmove = true;
										movex = xchange+1;
										movey = zchange+2;
				    				}

				    		if ((zchange+3 <= (gemFiles-1)))
				    			if ((NumsArray[xchange, zchange+3] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange, zchange+3].gameObject.tag == "MorphGem") || (GemsArray[xchange, zchange+3].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange+2] != 14)
				    				{
										nextmove = true;
										movex = xchange;
										movey = zchange+3;
				    				}

				    		if ((zchange+2 <= (gemFiles-1)) && (xchange-1 >= 0))
				    			if ((NumsArray[xchange-1, zchange+2] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-1, zchange+2].gameObject.tag == "MorphGem") || (GemsArray[xchange-1, zchange+2].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange+2] != 14)
				    				{
										nextmove = true;
										movex = xchange-1;
										movey = zchange+2;
				    				}
				    	}
				    	
				    	if (((zchange+2 <= (gemFiles-1)) && (NumsArray[xchange, zchange] >= 0) && (NumsArray[xchange, zchange] <= 13)
				    				&& (NumsArray[xchange, zchange] == NumsArray[xchange, zchange+2])))
				    	{
				    		if (xchange+1 <= (gemColumns-1))
				    			if ((NumsArray[xchange+1, zchange+1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange+1, zchange+1].gameObject.tag == "MorphGem") || (GemsArray[xchange+1, zchange+1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange+1] != 14)
				    				{
										nextmove = true;
										movex = xchange+1;
										movey = zchange+1;
				    				}

				    		if ((xchange-1 >= 0))
				    			if ((NumsArray[xchange-1, zchange+1] == NumsArray[xchange, zchange])
				    					|| (GemsArray[xchange-1, zchange+1].gameObject.tag == "MorphGem") || (GemsArray[xchange-1, zchange+1].gameObject.tag == "Multicolor"))
				    				if (NumsArray[xchange, zchange+1] != 14)
				    				{
										nextmove = true;
										movex = xchange-1;
										movey = zchange+1;
				    				}
				    	}
				    }
			    }
		    }
			
			if (bombexpl)
				nextmove = false;
			
		    // With no move found, a life is lost and lifehit is set, so the next refill gives no
		    // points or sounds.
		    if(!nextmove && !lifehit && LifeScript.lives > 0)
			{
				lifehit = true;
				bombexpl = false;
				
			    LifeScript.lives--;
			    
			    // If lives remain and the player is unlocked or has koins, the board is blocked
			    // and every gem cleared, so the next checklines spawns a whole new board;
			    // gameBlocked stays true until checkstop sees it settle.
			    if (LifeScript.lives > 0)
				    if (GUIAbout.unlocked || GUIAbout.koins > 0)
				    {
					    gameBlocked = true;
				    	for (xchange=0; xchange < gemColumns; xchange++)
						{
						    for (zchange=0; zchange < gemFiles; zchange++)
							    GemsArray[xchange, zchange].active = false;
						}
						
				    }
			}

		}
	}

	/// <summary>
	/// The board counts as settled when each board gem's z is a whole multiple of 3, the grid step;
	/// z 4.5 gives 1.5 against a rounded 2, so movement is still under way.
	/// </summary>
	public void checkstop()
	{
		bool again= false;
		for (int xchange = 0; xchange <= (gemColumns-1); xchange++)
		    for (int zchange = 0; zchange <= (gemFiles-1); zchange++)
			    if (Mathf.Round(GemsArray[xchange,zchange].transform.position.z/3) !=
			    	(GemsArray[xchange,zchange].transform.position.z)/3)
				    again = true;
				
		if (!again)
		{		
			moving = false;
			
			if (gameBlocked)
				gameBlocked = false;
		}
		
	}

 	/// <summary>
 	/// Clears every board gem of type num and activates its child at Diamond FX/Sparks; since a
 	/// negative num never passes the first test, it clears nothing.
 	/// </summary>
 	public void Overkill (int num)
 	{
 		for (int xchange=0; xchange < (gemColumns); xchange++)
	    {
			for (int zchange=0; zchange < (gemFiles); zchange++)
		    {
			    if ((NumsArray[xchange,zchange]>=0) && (NumsArray[xchange, zchange] == num))
			    {
			    	GemsArray[xchange,zchange].active = false;
			    	GemsArray[xchange,zchange].transform.Find("Diamond FX/Sparks").gameObject.active = true;
		    	}
		    }
		}
	}
	
	/// <summary>
	/// Clears three gems from (x, y) to the right; callers loop x only up to gemColumns-3, so x+2
	/// stays on the board.
	/// </summary>
	public void HorizontalCommon(int x, int y)
	{
		GemsArray[x,y].active = false;
		GemsArray[x+1,y].active = false;
		GemsArray[x+2,y].active = false;
	}
	
	/// <summary>
	/// Clears three gems from (x, y) upward; callers keep y+2 below gemFiles.
	/// </summary>
	public void VerticalCommon(int x, int y)
	{
		GemsArray[x,y].active = false;
		GemsArray[x,y+1].active = false;
		GemsArray[x,y+2].active = false;
	}
	
	/// <summary>
	/// Every bomb method clears the four diagonal neighbours of the bomb cell, skipping Brick gems
	/// and cells off the board. Here the bomb is at (x, y): y+1 &gt; 1 is the same test as y-1
	/// &gt;= 0, and column x+1 needs no check because the run continues to the right.
	/// </summary>
	public void LeftMost(int x, int y)
	{
		bombexpl = true;
		
		if (y+1 < gemFiles)
			if ((GemsArray[x+1,y+1].gameObject.tag != "Brick"))
				GemsArray[x+1,y+1].active = false;
		
		if ((y+1 > 1) && (GemsArray[x+1,y-1].gameObject.tag != "Brick"))
			GemsArray[x+1,y-1].active = false;

		if ((x-1 >= 0) && (y+1 < gemFiles))
			if ((GemsArray[x-1,y+1].gameObject.tag != "Brick"))
				GemsArray[x-1,y+1].active = false;

		if ((x-1 >= 0) && ((y+1 > 1)) && (GemsArray[x-1,y-1].gameObject.tag != "Brick"))
			GemsArray[x-1,y-1].active = false;
	}

	/// <summary>
	/// Bomb at (x+1, y): clears (x, y±1) and (x+2, y±1); both columns lie inside the run, so only y
	/// is checked.
	/// </summary>
	public void Middle(int x, int y)
	{
		bombexpl = true;
		
		if (y+1 < gemFiles)
			if (GemsArray[x+2,y+1].gameObject.tag != "Brick")
				GemsArray[x+2,y+1].active = false;
		
		if ((y-1 >= 0) && (GemsArray[x+2,y-1].gameObject.tag != "Brick"))
			GemsArray[x+2,y-1].active = false;

		if ((y+1 < gemFiles) && (GemsArray[x,y+1].gameObject.tag != "Brick"))
			GemsArray[x,y+1].active = false;
		
		if ((y-1 >= 0) && (GemsArray[x,y-1].gameObject.tag != "Brick"))
			GemsArray[x,y-1].active = false;
	}

	/// <summary>
	/// Bomb at (x+2, y): column x+3 may lie past the run and is checked against gemColumns, while
	/// x+1 is inside the run.
	/// </summary>
	public void RightMost(int x, int y)
	{
		bombexpl = true;
		
		if ((y+1 < gemFiles) && (x+3 < gemColumns) && (GemsArray[x+3,y+1].gameObject.tag != "Brick"))
			GemsArray[x+3,y+1].active = false;
		
		if ((y-1 >= 0) && (x+3 < gemColumns) && (GemsArray[x+3,y-1].gameObject.tag != "Brick"))
			GemsArray[x+3,y-1].active = false;

		if ((y+1 < gemFiles) && (GemsArray[x+1,y+1].gameObject.tag != "Brick"))
			GemsArray[x+1,y+1].active = false;
		
		if ((y-1 >= 0) && (GemsArray[x+1,y-1].gameObject.tag != "Brick"))
			GemsArray[x+1,y-1].active = false;
	}

	/// <summary>
	/// Bomb at (x, y) in a vertical run; row y+1 belongs to the run, so only row y-1 and the
	/// columns are checked.
	/// </summary>
	public void BottomMost(int x, int y)
	{
		bombexpl = true;
		
		if (((x-1 >= 0) && (y-1 >= 0)) && (GemsArray[x-1,y-1].gameObject.tag != "Brick"))
			GemsArray[x-1,y-1].active = false;
		
		if (((x+1 < gemColumns) && (y-1 >= 0)) && (GemsArray[x+1,y-1].gameObject.tag != "Brick"))
			GemsArray[x+1,y-1].active = false;

		if ((x-1 >= 0) && (GemsArray[x-1,y+1].gameObject.tag != "Brick"))
			GemsArray[x-1,y+1].active = false;

		if ((x+1 < gemColumns) && (GemsArray[x+1,y+1].gameObject.tag != "Brick"))
			GemsArray[x+1,y+1].active = false;
	}

	/// <summary>
	/// Bomb at (x, y+1): clears columns x±1 at rows y and y+2, both inside the run.
	/// </summary>
	public void Middle_V(int x, int y)
	{
		bombexpl = true; 
		
		if ((x-1 >= 0) && (GemsArray[x-1,y].gameObject.tag != "Brick"))
			GemsArray[x-1,y].active = false;
		
		if ((x+1 < gemColumns) && (GemsArray[x+1,y].gameObject.tag != "Brick"))
			GemsArray[x+1,y].active = false;

		if ((x-1 >= 0) && (GemsArray[x-1,y+2].gameObject.tag != "Brick"))
			GemsArray[x-1,y+2].active = false;
		
		if ((x+1 < gemColumns) && (GemsArray[x+1,y+2].gameObject.tag != "Brick"))
			GemsArray[x+1,y+2].active = false;
	}

	/// <summary>
	/// Bomb at (x, y+2): row y+3 may be off the board and is checked, while row y+1 lies inside the
	/// run.
	/// </summary>
	public void TopMost(int x, int y)
	{
		bombexpl = true;
		
		if ((x-1 >= 0) && (GemsArray[x-1,y+1].gameObject.tag != "Brick"))
			GemsArray[x-1,y+1].active = false;
		
		if ((x+1 < gemColumns) && (GemsArray[x+1,y+1].gameObject.tag != "Brick"))
			GemsArray[x+1,y+1].active = false;

		if ((x-1 >= 0) && ((y+3 < gemFiles)) && (GemsArray[x-1,y+3].gameObject.tag != "Brick"))
			GemsArray[x-1,y+3].active = false;
		
		if ((x+1 < gemColumns) && ((y+3 < gemFiles)) && (GemsArray[x+1,y+3].gameObject.tag != "Brick"))
			GemsArray[x+1,y+3].active = false;
	}
	
	/// <summary>
	/// Each frame either advances matching when the board is idle or checks whether movement has
	/// stopped, then handles the hint.
	/// </summary>
	void Update() {
		if (showInst)
			if (Input.anyKeyDown)
				showInst = false;
		
		if ((!moving) && initialized)
		{
			// On the first idle frame, checks pause for one second: initialized is cleared and
			// DelayedInit started, though this frame still runs checklines below.
			if (firstpass)
			{
				initialized = false;
				StartCoroutine(DelayedInit());
				firstpass = false;
			}
			
			// Any object still referenced in the spawn rows above the board is destroyed and its
			// slot set to null before matching, so the next refill writes into empty slots.
			for(int x=0; x < gemColumns; x++)
		    {
				for(int z=gemFiles; z < gemFiles*2; z++)
				{
				    if (GemsArray[x,z] != null)
				    {
				    	Destroy(GemsArray[x,z].gameObject);
				    	GemsArray[x,z] = null;
				    }
				}
		    }

			restcount++;
			if (restcount > 3)
				resting = true;
			
			checklines();
		}
		else
		{
			restcount = 0;
			resting = false;
			checkstop();
		}
		
		if ((Input.GetKeyDown("space")))
		{
			GoHint = true;
		}
		
		if (GoHint)
		{
			// A hint costs 150 plus 150 per level, so 300 at level 1, and never drops the score
			// below 0; it enables the Light component of the gem at movex, movey.
			if (!moving && !hinted)
			{
				ScoreScript.points -= 150 + ((GUISettingss.selectionLevel)*150);
				if (ScoreScript.points < 0)
					ScoreScript.points = 0;
				
				myhalo = (Light)GemsArray[movex, movey].GetComponent(typeof(Light));
				myhalo.enabled = true;
				hinted = true;
			}
			
			GoHint = false;
		}
		
		if (hinted)
		{
			// Pulses the hint light with a two-second period: t is the fractional part of half the
			// time, so sin(2πt)+1 runs 1, 2, 1, 0. At Time.time 0.5, t is 0.25 and the intensity
			// is 2.
			float t = Time.time * 0.5f;
			t -= Mathf.Floor(t);
			float curIntensity = Mathf.Sin (t * 2 * Mathf.PI);
			myhalo.intensity = curIntensity+1;
		}

	}	
}
