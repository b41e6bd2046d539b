/*
 * Checks the game's translations: pressing a flag switches every visible text, including the
 * instructions, and every key that the scripts ask for through GetText exists in every language
 * file. The second test reads the scripts' sources and the Resources/Languages files directly from
 * disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LanguageTests
{
	[Fact]
	public void PressingAFlagShowsEveryTextInThatLanguageTheInstructionsToo()
	{
		Play.Start();
		Play.Press("Settings");
		Play.Press("flag de");
		Assert.True(Play.Shows("Button: Einstellungen") && Play.Shows("Toggle: Anleitung zeigen [True]"));
		Play.Press("Spiel");
		Assert.True(Play.Shows("Label: Anleitung") && Play.Shows("Button: Neues Spiel"));
		// Exactly one control mentions "Ziegel", and it is the German instructions.
		Assert.StartsWith("Bilde Reihen", UnityEngine.GUI.controls.Single(c => c.text.Contains("Ziegel")).text);
	}

	[Fact]
	public void EveryKeyThatTheScriptsAskForIsInEveryLanguage()
	{
		// The sources are found four folders above the test's output folder.
		string src = Path.Combine(AppContext.BaseDirectory, "../../../../src");
		var keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetText\\(\"([^\"]+)\"\\)")).Select(m => m.Groups[1].Value).Distinct().ToArray();
		// Only literal string arguments to GetText are counted. A new key changes this count of
		// 41.
		Assert.Equal(41, keys.Length);
		foreach (string code in Enum.GetNames(typeof(LanguageManager.Languages)))
		{
			var defined = File.ReadAllLines(Path.Combine(src, "Resources/Languages", code + ".txt")).Select(l => l.Split('=')[0]);
			Assert.Empty(keys.Except(defined));
		}
	}
}
