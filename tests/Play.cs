using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Starts the game through the host as a new process would, and plays the user's part.
static class Play
{
	public static string prefs;
	static string proxy;

	// The scores and downloads sites' stand-in, on a free port, for the next start.
	public static ScoresSite Site()
	{
		ScoresSite site = ScoresSite.Start(0, Path.Combine(AppContext.BaseDirectory, "site.txt"));
		proxy = "http://127.0.0.1:" + site.port;
		return site;
	}

	public static void Start(params string[] options) => StartWith(new string[0], options);

	public static void StartWith(string[] preferences, params string[] options)
	{
		// These statics outlive a start, so each one is reset here before the host runs again.
		GUIAbout.unlocked = false;
		GUIAbout.koins = 0;
		GUIAbout.appStore = AppStore.Samsung;
		CreateGems.gemColumns = 10;
		GUIScores.selectionList = 0;
		PlayIntroSound.publmayorversion = PlayIntroSound.mayorversion;
		Application.platform = RuntimePlatform.LinuxPlayer;
		// Start always consumes the address Site set, and a null value removes the variable, so a
		// start without a fresh Site has no proxy.
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		proxy = null;
		// A new preferences file for each start keeps saved scores and names from leaking between
		// tests.
		prefs = Path.GetTempFileName();
		File.WriteAllLines(prefs, preferences);
		Host.Start(new[] { "--seed", "7", "--screen", "1024x768", "--prefs", prefs }.Concat(options).ToArray());
	}

	public static void Do(string command) => Assert.Equal("", Host.Command(command));

	public static void Press(string text, string value = null)
	{
		int i = GUI.controls.FindIndex(c => c.text == text);
		Assert.True(i >= 0, text + " is not on the screen");
		Do("press " + i + (value == null ? "" : " " + value));
	}

	public static bool Shows(string text) => GUI.controls.Any(c => c.text == text || c.ToString() == text);

	public static GameObject Gem(int x, int y) => CreateGems.GemsArray[x, y];

	public static bool Cleared(GameObject gem) => !gem || !gem.active;

	public static void Settle()
	{
		// The cap of 1000 frames stops the loop from hanging on a board that never rests.
		for (int i = 0; i < 1000 && !CreateGems.resting; i++)
			Player.Frame();
	}

	// A settled board with no line and no move, colour 9 at the given x, y pairs, and score 0.
	public static void Board(params int[] nines)
	{
		Settle();
		for (int x = 0; x < CreateGems.gemColumns; x++)
			for (int y = 0; y < CreateGems.gemFiles; y++)
				Colour(x, y, (x + 3 * y) % 8);
		for (int i = 0; i < nines.Length; i += 2)
			Colour(nines[i], nines[i + 1], 9);
		ScoreScript.points = 0;
	}

	static void Colour(int x, int y, int colour)
	{
		Gem(x, y).tag = "Untagged";
		Gem(x, y).GetComponent<Light>().enabled = false;
		Gem(x, y).GetComponent<GemController>().mynum = colour;
		// NumsArray and the gem's mynum must agree.
		CreateGems.NumsArray[x, y] = colour;
	}
}
