/*
 * Tests of the scores and settings screens, driven through Play. Most tests call Play.Site before
 * Play.Start so the game's requests reach the local scores site. Each test then sets the score or
 * paid state, presses on-screen controls, and checks the GUI controls, the site's stored scores or
 * winners, the player log, or saved preferences.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoresTests
{
	static string[] List()
	{
		// The three controls after the first ScrollView are the rank, name and score columns; with
		// no ScrollView, FindIndex gives -1 and the first three controls are read.
		int i = GUI.controls.FindIndex(c => c.kind == "ScrollView");
		return GUI.controls.Skip(i + 1).Take(3).Select(c => c.text).ToArray();
	}

	static void Post(string name)
	{
		// Typing is done by pressing the first TextField with the name as its value.
		Play.Do("press " + GUI.controls.FindIndex(c => c.kind == "TextField") + " " + name);
		Play.Press("Post");
		Play.Do("wait 1.2");
	}

	[Fact]
	public void TheGlobalTop100ComesInRankNameAndScoreColumnsWithNamesRankedTenAndOnWhole()
	{
		ScoresSite site = Play.Site();
		Play.Start();
		Play.Press("Scores");
		string[] list = List();
		var top = site.scores.OrderByDescending(s => s.score).ToArray();
		// Each column starts with a newline and separates rows with a blank line, so three scores
		// give "\n1\n\n2\n\n3"; names get a leading space, and "{0:n0}" adds group separators,
		// e.g. 12345 as 12,345 in English.
		Assert.Equal("\n" + string.Join("\n\n", top.Select((s, i) => i + 1)), list[0]);
		Assert.Equal("\n" + string.Join("\n\n", top.Select(s => " " + s.name)), list[1]);
		Assert.Equal("\n" + string.Join("\n\n", top.Select(s => string.Format("{0:n0}", s.score))), list[2]);
	}

	[Fact]
	public void TheLastGamesScoreGoesIntoTheLocalTopTenWhenItBeatsTheLowest()
	{
		// Ten saved scores of 500 fill the local top ten, so 700 beats the lowest and 100 does
		// not.
		Play.StartWith(Enumerable.Range(0, 10).Select(i => "MyScore" + i + "=500").ToArray());
		ScoreScript.points = 700;
		Play.Press("Scores");
		Play.Press("Local");
		Assert.True(Play.Shows("Label: 1.                700") && Play.Shows("Label: 2.                500"));
		Play.Press("Game");
		ScoreScript.points = 100;
		Play.Press("Scores");
		Assert.Equal(500, PlayerPrefs.GetInt("MyScore0", 0));
	}

	[Fact]
	public void APaidTopScoreIsPostedForAForumUserAndTheListReloads()
	{
		ScoresSite site = Play.Site();
		Play.Start();
		GUIAbout.unlocked = true;
		ScoreScript.points = 2000;
		Play.Press("Scores");
		Play.Press("Register");
		Assert.Contains("Open URL: http://www.scores.example/Forums/register.html", Player.log);
		Post("Big Bob");
		Assert.Contains((2000, "Big Bob"), site.scores);
		// The reloaded list places 2000 between the site's neighbouring names.
		Assert.EndsWith("\n\n Katarzyna\n\n Big Bob\n\n Leopold", List()[1]);
		Assert.False(Play.Shows("Post"));
		Assert.Equal("Big Bob", PlayerPrefs.GetString("Username", ""));
	}

	[Fact]
	public void NoFormUnpaidOrBelowTheLowestGlobalScoreAndPostingNeedsAForumUsersName()
	{
		ScoresSite site = Play.Site();
		Play.Start();
		ScoreScript.points = 2000;
		Play.Press("Scores");
		Assert.False(Play.Shows("Post"));
		GUIAbout.unlocked = true;
		Play.Press("Game");
		ScoreScript.points = 1000;
		Play.Press("Scores");
		Assert.False(Play.Shows("Post"));
		Play.Press("Game");
		ScoreScript.points = 2000;
		Play.Press("Scores");
		// An empty name and a name the site does not know are both refused, so the site keeps its
		// 12 scores.
		Post("");
		Post("Nobody");
		Assert.Equal(12, site.scores.Count);
		Assert.True(Play.Shows("Label: This name is not a forum user: register first."));
	}

	[Fact]
	public void AWinnerIsSentWithTheHash()
	{
		ScoresSite site = Play.Site();
		Play.Start();
		Play.Press("Scores");
		GUIScores scores = GameObject.Find("Scores").GetComponent<GUIScores>();
		// The coroutine is started directly, and the site records the email, name and score joined
		// by spaces.
		scores.StartCoroutine(scores.postWinner("ann@example.com", "Ann Lee", 5000));
		Assert.Equal("ann@example.com Ann Lee 5000", Assert.Single(site.winners));
	}

	[Fact]
	public void OnMobileTheListScrollsWithAFinger()
	{
		Play.Site();
		Play.Start("--platform", "Android");
		Play.Press("Scores");
		Play.Do("swipe 20");
		Assert.True(Play.Shows("ScrollView: rest [20]"));
		Play.Do("swipe 100");
		// A swipe of 100 stops at 27, the furthest the list scrolls.
		Assert.True(Play.Shows("ScrollView: rest [27]"));
	}

	[Fact]
	public void TheSiteDownGivesTheErrorLine()
	{
		Play.Start();
		// The proxy changes after start, so the request goes to port 9 and fails.
		System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Play.Press("Scores");
		Assert.True(Play.Shows("Label: An Internet connection is needed to get the scores."));
	}

	[Fact]
	public void ANewerPublishedVersionOffersItsDownloadOnDesktop()
	{
		Play.Site();
		Play.Start();
		Play.Press("Settings");
		Play.Press("Download New Version");
		Assert.Contains("Shell: xdg-open http://downloads.example/Gems/downloads/Linux/Gems.zip", Player.log);
		// StartWith clears the stored proxy, so each Start needs a fresh Play.Site.
		Play.Site();
		Play.Start("--platform", "Android");
		Play.Press("Settings");
		Assert.False(Play.Shows("Download New Version"));
	}
}
