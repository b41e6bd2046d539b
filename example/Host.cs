// The host that starts Gems here in Unity's place: it starts the Intro scene, then plays the user's part from typed commands, one a line.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class Host
{
	public static void Main(string[] args)
	{
		// Start plays about three seconds of the Intro before the first command is read. The loop
		// ends when a quit goes through or when input runs out. Each reply already ends in its own
		// newline, so Write adds none.
		Start(args);
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	// Options: --platform NAME, --screen WxH, --seed N, --prefs FILE.
	public static void Start(params string[] args)
	{
		// Options are read in pairs, so a last option without a value is skipped and an unknown
		// one throws. For example, "--screen 800x600" sets width 800 and height 600.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string value = args[i + 1];
			switch (args[i])
			{
				case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(value, true); break;
				case "--screen": Screen.width = int.Parse(value.Split('x')[0]); Screen.height = int.Parse(value.Split('x')[1]); break;
				case "--seed": UnityEngine.Random.InitState(int.Parse(value)); break;
				case "--prefs": PlayerPrefs.file = value; PlayerPrefs.Reload(); break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		// Clearing the quit flag and the log lets a second Start in the same process begin fresh.
		Player.quit = false;
		Player.log.Clear();
		// Scenes are registered before the load because LoadLevel only records the name. The scene
		// is built at the end of the next frame, from the builder registered under that name.
		Scenes.Register();
		Application.LoadLevel("Intro");
		// At the default frame time of 0.02 s, three seconds is about 150 frames, which ends early
		// if a quit goes through.
		Player.Run(3);
	}

	public static string Command(string line)
	{
		// Runs of spaces are collapsed, so "press   4" reads the same as "press 4".
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// A blank line returns at once and does not advance a frame.
			switch (words.Length == 0 ? "" : words[0])
			{
				case "": return "";
				case "show": return Show();
				case "press":
					// N indexes GUI.controls, the list built by the last frame's OnGUI pass and
					// printed by show.
					if (int.Parse(words[1]) >= GUI.controls.Count)
						return "There is no control " + words[1] + ".\n";
					// GUI.act is acted on by OnGUI in the Player.Frame below, then set back to -1,
					// so a press counts for one frame only.
					GUI.act = int.Parse(words[1]);
					// The rest of the line is joined back together, so "press 4 0.3" gives
					// actValue "0.3". With no value, actValue is null.
					GUI.actValue = words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : null;
					break;
				case "drag": return Drag(int.Parse(words[1]), int.Parse(words[2]), words[3]);
				case "key": Input.keys.Add(words[1]); break;
				// The touch lasts one frame, because the end of each frame empties Input.touches.
				case "swipe": Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, float.Parse(words[1], CultureInfo.InvariantCulture)) } }; break;
				// wait returns here, skipping the extra frame and the 0.1 s that other commands
				// add. "wait 0.5" is about 25 frames.
				case "wait": Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
				// This only asks to quit. The quit happens at the end of the next frame, after
				// OnApplicationQuit, unless that handler cancels it.
				case "quit": Application.Quit(); break;
				default: return "Commands: show, press N [VALUE], drag X Y left|right|up|down, key NAME, swipe DY, wait SECONDS, quit.\n";
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			// A missing word (IndexOutOfRange) or a bad number (Format) is reported and no frame
			// is played. Other exceptions are not caught.
			return "Can't read \"" + line + "\": " + e.Message + "\n";
		}
		// One frame delivers the queued press, key, swipe or quit. Then about five more frames let
		// the game react.
		Player.Frame();
		Player.Run(0.1f);
		return "";
	}

	// Drags the gem at column x, row y onto its neighbour and lets go.
	static string Drag(int x, int y, string direction)
	{
		// A known direction makes exactly one of dx and dz nonzero. An unknown word leaves both 0
		// and is rejected by dx == dz. "up" means row y + 1.
		int dx = direction == "right" ? 1 : direction == "left" ? -1 : 0;
		int dz = direction == "up" ? 1 : direction == "down" ? -1 : 0;
		if (Application.loadedLevelName != "Game" || dx == dz || !OnBoard(x, y) || !OnBoard(x + dx, y + dz))
			return "There is no gem at " + x + " " + y + " with a neighbour " + direction + ".\n";
		GameObject gem = CreateGems.GemsArray[x, y];
		Camera camera = Camera.main;
		// This is world units per pixel, the inverse of Camera.ScreenToWorldPoint. With size 5 and
		// height 768, it is 10/768.
		float unit = 2 * camera.orthographicSize / Screen.height;
		Vector3 target = gem.transform.position;
		// Enter and down share one frame, the drag comes a frame later with the pointer moved, and
		// up and exit come in a third. Each Frame sends the queued messages and then empties the
		// queue.
		Player.Mouse(gem, "OnMouseEnter");
		Player.Mouse(gem, "OnMouseDown");
		Player.Frame();
		// The pointer is placed three world units past the gem, the spacing of neighbouring gems.
		// With the camera at x 0, a gem at x 12 dragged right lands at 512 + 15 × 76.8 = 1664 px.
		Input.mousePosition = new Vector3(Screen.width / 2f + (target.x + 3 * dx - camera.transform.position.x) / unit, Screen.height / 2f + (target.z + 3 * dz - camera.transform.position.z) / unit, 0);
		Player.Mouse(gem, "OnMouseDrag");
		Player.Frame();
		Player.Mouse(gem, "OnMouseUp");
		Player.Mouse(gem, "OnMouseExit");
		Player.Frame();
		Player.Run(0.1f);
		return "";
	}

	static bool OnBoard(int x, int y) => x >= 0 && y >= 0 && x < CreateGems.gemColumns && y < CreateGems.gemFiles;

	public static string Show()
	{
		// Controls are numbered as press expects. A control's text that spans several lines is
		// indented to line up under its first line.
		StringBuilder text = new StringBuilder("Screen: " + Application.loadedLevelName + "\n");
		for (int i = 0; i < GUI.controls.Count; i++)
			text.Append(i.ToString().PadLeft(3) + " " + GUI.controls[i].ToString().Replace("\n", "\n      ") + "\n");
		if (Application.loadedLevelName != "Game")
			return text.ToString();
		text.Append("Board, top row first (Q QuadBomb, B Brick, M Multicolor, P MorphGem, O Overkill, * hint, . cleared):\n");
		// Rows run from gemFiles - 1 down to 0, so the top row prints first and "up" in drag means
		// one line higher.
		for (int y = CreateGems.gemFiles - 1; y >= 0; y--)
		{
			text.Append(y.ToString().PadLeft(3) + " |");
			for (int x = 0; x < CreateGems.gemColumns; x++)
				text.Append(Cell(x, y).PadLeft(4));
			text.Append("\n");
		}
		text.Append("     ");
		for (int x = 0; x < CreateGems.gemColumns; x++)
			text.Append(x.ToString().PadLeft(4));
		// The background is shown by its texture's name, or "black" when it has no texture. The
		// glow shows its threshold only while Bloom is enabled.
		Material background = GameObject.Find("Background").GetComponent<Renderer>().material;
		Bloom bloom = Camera.main.GetComponent<Bloom>();
		text.Append("\nScore " + ScoreScript.points + ", lives " + LifeScript.lives + ", background " + (background.mainTexture ? background.mainTexture.name : "black"));
		return text.Append(", glow " + (bloom.enabled ? "on, threshold " + bloom.bloomThreshold.ToString(CultureInfo.InvariantCulture) : "off") + "\n").ToString();
	}

	static string Cell(int x, int y)
	{
		GameObject gem = CreateGems.GemsArray[x, y];
		// A missing, destroyed or inactive gem shows as ".".
		if (!gem || !gem.active)
			return ".";
		// Brick and Multicolor show only their letter. Other gems show their colour number and a
		// letter for their kind: colour 3 as a QuadBomb is "3Q", and "3Q*" when its hint light is
		// on.
		string cell = gem.tag == "Brick" ? "B" : gem.tag == "Multicolor" ? "M" : CreateGems.NumsArray[x, y] + (gem.tag == "QuadBomb" ? "Q" : gem.tag == "MorphGem" ? "P" : gem.tag == "Overkill" ? "O" : "");
		return cell + (gem.GetComponent<Light>().enabled ? "*" : "");
	}
}
