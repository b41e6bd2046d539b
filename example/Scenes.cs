// The host's scenes, built in code as Unity would load them: the objects, tags and components that Gems' scripts look up.
// Pictures, meshes, fonts and sounds are blank named placeholders.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
	/// <summary>
	/// Shapes and Colours are parallel arrays of 15 entries each, so Colours[i] is the material and
	/// light colour for Shapes[i].
	/// </summary>
	static readonly string[] Shapes = { "Square", "Pyramid", "Pearl", "Red TubeCube", "Orange TubeCube", "Yellow TubeCube", "LightBlue TubeCube", "Blue TubeCube", "Violet TubeCube", "Magenta TubeCube", "Overkill", "MorphGem", "QuadBomb", "Multicolor", "Brick" };
	static readonly Color[] Colours = { new Color(0, 1, 0, 1), new Color(1, 1, 1, 1), new Color(0.9f, 0.9f, 0.8f, 1), new Color(1, 0, 0, 1), new Color(1, 0.5f, 0, 1), new Color(1, 1, 0, 1), new Color(0.5f, 0.8f, 1, 1), new Color(0, 0, 1, 1), new Color(0.5f, 0, 1, 1), new Color(1, 0, 1, 1), new Color(0.2f, 0.2f, 0.2f, 1), new Color(0.6f, 0.6f, 0.6f, 1), new Color(0.3f, 0.3f, 0.3f, 1), new Color(1, 1, 1, 1), new Color(0.6f, 0.3f, 0.1f, 1) };
	/// <summary>
	/// Index 0, "None", has no CreateGems field, so Game skips it, while Settings passes all eight
	/// so that picture i matches Backgrounds[i].
	/// </summary>
	static readonly string[] Backgrounds = { "None", "Glyph Stone", "Amethyst Cave", "Gold Mine", "Lapis Lazuli", "Ajanta Temple", "Aztec Tomb", "Greek Mosaic" };
	/// <summary>
	/// Holds the ten gem templates built by Register; Game reads them, so Register must run before
	/// the Game scene is built.
	/// </summary>
	static GameObject[] gems;

	public static void Register()
	{
		// Builds one template object per shape, each with a blank mesh named after the shape and a
		// material in its colour.
		GameObject[] shapes = new GameObject[Shapes.Length];
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i] = new GameObject(Shapes[i]);
			shapes[i].AddComponent<MeshFilter>().mesh = new Mesh { name = Shapes[i] };
			shapes[i].AddComponent<MeshRenderer>().material.color = Colours[i];
		}
		// Only the first ten shapes, Square through Magenta TubeCube, become gems; each one also
		// gets a disabled Light in its colour, a GemController that holds all 15 shapes and its
		// own index, and a "Diamond FX" child that holds an inactive "Sparks" child.
		gems = new GameObject[10];
		for (int i = 0; i < gems.Length; i++)
		{
			gems[i] = Object.Instantiate(shapes[i], Vector3.zero, Quaternion.identity);
			// Replaces the "(Clone)" suffix that Instantiate adds, giving the names Gem0 to Gem9.
			gems[i].name = "Gem" + i;
			Light light = gems[i].AddComponent<Light>();
			light.enabled = false;
			light.color = Colours[i];
			GemController controller = gems[i].AddComponent<GemController>();
			controller.g0 = shapes;
			controller.mynum = i;
			GameObject fx = new GameObject("Diamond FX");
			fx.transform.parent = gems[i].transform;
			fx.AddComponent<ParticleEmitter>();
			GameObject sparks = new GameObject("Sparks");
			sparks.transform.parent = fx.transform;
			sparks.SetActive(false);
		}
		Player.Prefabs();
		// Each scene is registered under the name that scripts load, with a builder method; About
		// is built inline from a GUIAbout object plus the shared navigation bar.
		Player.Register("Intro", Intro);
		Player.Register("Game", Game);
		Player.Register("Settings", Settings);
		Player.Register("Scores", Scores);
		Player.Register("About", () => { new GameObject("About").AddComponent<GUIAbout>(); Navigation(); });
	}

	static Texture2D Picture(string name) => new Texture2D { name = name };
	static GUISkin Skin(string name) => new GUISkin { name = name };

	/// <summary>
	/// Every scene except Intro adds this GUINavegation object with its four skins.
	/// </summary>
	static void Navigation()
	{
		GUINavegation navigation = new GameObject("Navigation").AddComponent<GUINavegation>();
		navigation.skinleft = Skin("left");
		navigation.skincenter = Skin("center");
		navigation.skinright = Skin("right");
		navigation.skinalone = Skin("alone");
	}

	static void Intro()
	{
		GameObject intro = new GameObject("Intro");
		intro.AddComponent<AudioSource>();
		intro.AddComponent<PlayIntroSound>();
	}

	static void Game()
	{
		// The MainCamera tag lets tag lookups find this camera, and CreateGems is attached to it.
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(13.5f, 40, 13.5f);
		camera.AddComponent<Camera>().orthographicSize = 18;
		camera.AddComponent<AudioSource>();
		camera.AddComponent<Bloom>();
		CreateGems game = camera.AddComponent<CreateGems>();
		// Fills the fields Gem0 to Gem9 and Sound0 to Sound9 by name through reflection; if
		// CreateGems lacked one of them, GetField would return null and SetValue would throw.
		for (int i = 0; i < 10; i++)
		{
			typeof(CreateGems).GetField("Gem" + i).SetValue(game, gems[i]);
			GameObject sound = new GameObject("Sound" + i);
			sound.AddComponent<AudioSource>();
			typeof(CreateGems).GetField("Sound" + i).SetValue(game, sound);
		}
		// Starts at 1 so that Fondo1 to Fondo7 receive the seven real backgrounds.
		for (int i = 1; i < Backgrounds.Length; i++)
			typeof(CreateGems).GetField("Fondo" + i).SetValue(game, Picture(Backgrounds[i]));
		// Fills the fields life0 to life3 with pictures named "0 lives" to "3 lives".
		for (int i = 0; i <= 3; i++)
			typeof(CreateGems).GetField("life" + i).SetValue(game, Picture(i + " lives"));
		game.texture_Scores = Picture("Scores");
		game.instructionsTexture = Picture("Instructions");
		game.inst_Back = Picture("Instructions Back");
		game.inst_Bomb = Picture("QuadBomb");
		game.inst_Brick = Picture("Brick");
		game.inst_Morph = Picture("MorphGem");
		game.inst_Multi = Picture("Multicolor");
		game.inst_Over = Picture("Overkill");
		game.blockedTexture = Picture("Blocked");
		game.skinalone = Skin("alone");
		game.skinRest = Skin("rest");
		game.score_font = new Font { name = "Score" };
		new GameObject("Background").AddComponent<MeshRenderer>();
		// LifeScript's Start resets the shared life count to 3 when this scene starts.
		new GameObject("Lives").AddComponent<LifeScript>();
		Navigation();
	}

	static void Settings()
	{
		GUISettingss settings = new GameObject("Settings").AddComponent<GUISettingss>();
		settings.fondoImgaes = System.Array.ConvertAll(Backgrounds, Picture);
		settings.skintop = Skin("top");
		settings.skinmiddle = Skin("middle");
		settings.skinbottom = Skin("bottom");
		settings.skinrest = Skin("rest");
		// Gives one flag skin per Languages name, in enum order: 12 skins, from "flag en" to "flag
		// ar".
		settings.skinFlags = System.Array.ConvertAll(System.Enum.GetNames(typeof(LanguageManager.Languages)), code => Skin("flag " + code));
		Navigation();
	}

	static void Scores()
	{
		GUIScores scores = new GameObject("Scores").AddComponent<GUIScores>();
		scores.skinleft = Skin("left");
		scores.skinright = Skin("right");
		scores.skinrest = Skin("rest");
		Navigation();
	}
}
