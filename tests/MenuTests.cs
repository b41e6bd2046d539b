/*
 * Checks the menus and scenes around the game: preferences read at the Intro, the Settings
 * screen's choices, the top bar, saving the preferences, counting sessions and quitting.
 * Play.StartWith writes the given lines as the preferences file before starting. Play.prefs names
 * that file, so a test can read what was saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheIntroReadsBackThePreferencesPlaysAtTheMusicVolumeAndLoadsTheGame()
	{
		// TotalSessions 5 becomes 6 on entering the game. Fondo 3 is the Gold Mine background, and
		// Android gives the mobile layout of 8 columns.
		Play.StartWith(new[] { "VolumeBG=0.25", "VolumeFX=0.75", "Level=1", "Fondo=3", "ShowInstructions=0", "RelaxMode=1", "Glow=1", "Netbook=1", "LangVersions=v", "TotalSessions=5", "Username=Ann" }, "--platform", "Android");
		Assert.Contains("Sound: Intro at volume 0.25", Player.log);
		Assert.Equal((0.75f, 1, 3, false, true, true, true, "v", "Ann", 6), (GUISettingss.volumeFX, GUISettingss.selectionLevel, GUISettingss.selectionFondo, GUISettingss.showInstructions, GUISettingss.relaxMode, GUISettingss.glowfx, GUISettingss.netbook, GUISettingss.langsVersions, GUISettingss.username, Analytiks.totalsessions));
		Assert.Equal(PlayIntroSound.mayorversion, PlayIntroSound.publmayorversion);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(PlayIntroSound.mobile && CreateGems.gemColumns == 8);
		Assert.EndsWith("background Gold Mine, glow on, threshold 0.2\n", Host.Show());
	}

	[Fact]
	public void DifficultyChoosesHowManyColoursTheBoardHas()
	{
		Play.Start();
		Play.Press("Settings");
		Play.Press("Advanced");
		Assert.Equal(2, GUISettingss.selectionLevel);
		Assert.True(Play.Shows("SelectionGrid: Advanced [selected]"));
		Play.Press("Game");
		Play.Settle();
		Assert.Contains(9, CreateGems.NumsArray.Cast<int>());
	}

	[Fact]
	public void BackgroundCyclesNoneAndSevenPicturesWithAPreview()
	{
		Play.Start();
		Play.Press("Settings");
		for (int i = 0; i < 3; i++)
			Play.Press("Background");
		Assert.True(Play.Shows("Label: Gold Mine"));
		// Three presses from None reach Gold Mine. Eight presses in all wrap back to 0, so the
		// cycle has eight entries: None and seven pictures.
		for (int i = 0; i < 5; i++)
			Play.Press("Background");
		Assert.Equal(0, GUISettingss.selectionFondo);
		Assert.True(Play.Shows("Label: None"));
	}

	[Fact]
	public void TogglesAndVolumeSlidersTakeEffectInTheNextGame()
	{
		Play.Start();
		Play.Press("Settings");
		Play.Press("Show Instructions");
		Play.Press("Relax Mode");
		Play.Press("Glowing Effect");
		int slider = GUI.controls.FindIndex(c => c.kind == "Slider");
		// The first slider's 0.3 becomes the Main Camera's volume in the next game, and the slider
		// two controls later sets volumeBG to 0.2.
		Play.Do("press " + slider + " 0.3");
		Play.Do("press " + (slider + 2) + " 0.2");
		Assert.Equal(0.2f, GUISettingss.volumeBG);
		Play.Press("Game");
		Assert.Contains("Sound: Main Camera at volume 0.3", Player.log);
		Assert.False(Play.Shows("Instructions") || Play.Shows("Box: Scores"));
		Assert.Contains("glow on, threshold 0.1", Host.Show());
	}

	[Fact]
	public void TheTopBarLoadsEachScreenAndHighlightsTheCurrentOne()
	{
		Play.Start();
		Assert.True(Play.Shows("Button: New Game") && Play.Shows("Button: Hint"));
		foreach (string screen in new[] { "Settings", "Scores", "About" })
		{
			Play.Press(screen);
			Assert.Equal(screen, Application.loadedLevelName);
			Assert.True(Play.Shows("SelectionGrid: " + screen + " [selected]"));
			Assert.False(Play.Shows("Hint"));
		}
		Play.Press("Game");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void PreferencesAreSavedOnGoingToTheGameAndOnQuittingWhichHappensOnce()
	{
		Play.Start();
		Play.Press("Settings");
		Play.Press("Relax Mode");
		// Changing a setting alone writes nothing. Only going to the game, and quitting, save the
		// file.
		Assert.Empty(File.ReadAllLines(Play.prefs));
		Play.Press("Game");
		Assert.Contains("RelaxMode=1", File.ReadAllLines(Play.prefs));
		Play.Press("Settings");
		Play.Press("Relax Mode");
		Play.Do("quit");
		Assert.True(Player.quit);
		Assert.Contains("RelaxMode=0", File.ReadAllLines(Play.prefs));
		// Quitting saves the latest settings and logs "Quit Game" exactly once.
		Assert.Single(Player.log, l => l.StartsWith("Event: Quit Game"));
	}

	[Fact]
	public void ScenesLogLoadEventsAndEnteringTheGameCountsASession()
	{
		Play.Start();
		int session = Analytiks.session;
		Assert.Equal(1, Analytiks.totalsessions);
		Play.Press("Settings");
		Play.Press("Game");
		// Entering the game again raises both the session and the total sessions by one.
		Assert.Equal((session + 1, 2), (Analytiks.session, Analytiks.totalsessions));
		Assert.Contains("Event: Load Scene (session " + session + ", total sessions 1)", Player.log);
	}

	[Fact]
	public void OnAndroidTheBackKeyQuitsWithThePreferencesSaved()
	{
		Play.Start("--platform", "Android");
		// "key escape" reaches GetKeyDown(KeyCode.Escape), because that key's name is compared in
		// lower case.
		Play.Do("key escape");
		Assert.True(Player.quit);
		Assert.Contains("TotalSessions=1", File.ReadAllLines(Play.prefs));
	}

	[Fact]
	public void OnTheTresDmStoreTheTopBarIsDrawnOnlyWhenPaid()
	{
		Play.Start();
		GUIAbout.appStore = AppStore.TresDm;
		Player.Frame();
		// On the TresDm store, the top bar stays hidden until koins is set.
		Assert.False(Play.Shows("Settings"));
		GUIAbout.koins = 1;
		Player.Frame();
		Assert.True(Play.Shows("Settings"));
	}
}
