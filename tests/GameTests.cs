/*
 * Plays short situations of the game through the host's commands and checks the board, score,
 * lives and log afterwards. Each test starts with Play.Start and shapes the board through
 * Play.Board, which takes column and row pairs, or by setting a gem's tag. Time then passes
 * through drag and wait commands, which run whole frames. Play.Gem gives the gem now in a cell and
 * Play.Cleared tells whether a gem has gone. All tests share the game's static state, so they rely
 * on running one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void NewGameFallsInWithTheLevelsColoursThreeLivesScoreZeroAndInstructionsUntilAKey()
	{
		Play.Start();
		Play.Settle();
		Play.Press("New Game");
		Assert.Equal((0, 3), (ScoreScript.points, LifeScript.lives));
		Assert.True(Play.Shows("Instructions"));
		Play.Do("key a");
		Assert.False(Play.Shows("Instructions"));
		Play.Settle();
		// Every cell of the 10 by 10 board must hold an active gem, and any number of 8 or more
		// must belong to a tagged special gem.
		for (int x = 0; x < 10; x++)
			for (int y = 0; y < 10; y++)
				Assert.True(Play.Gem(x, y).active && (CreateGems.NumsArray[x, y] < 8 || Play.Gem(x, y).tag != "Untagged"));
		// With no settings changed, the board has no background texture and the glow is off.
		Assert.EndsWith("background black, glow off\n", Host.Show());
	}

	[Fact]
	public void ASwapThatMakesALineStaysAndTheLineClears()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 3, 0);
		GameObject dragged = Play.Gem(3, 0), other = Play.Gem(2, 0);
		Play.Do("drag 3 0 left");
		Play.Do("wait 0.5");
		// After the swap with (2,0), the other gem sits in column 3, while the dragged gem, now in
		// the line at 0 to 2, has been cleared.
		Assert.Same(other, Play.Gem(3, 0));
		Assert.True(Play.Cleared(dragged));
	}

	[Fact]
	public void ASwapThatMakesNoLineSnapsBackAndABrickNeitherMovesNorIsMovedOnto()
	{
		Play.Start();
		Play.Board(6, 5, 8, 5, 9, 5);
		Play.Gem(7, 5).tag = "Brick";
		GameObject[] row = Enumerable.Range(4, 4).Select(x => Play.Gem(x, 5)).ToArray();
		Play.Do("drag 4 5 right");
		Play.Do("drag 7 5 up");
		Play.Do("drag 6 5 right");
		Play.Do("wait 0.5");
		// The row must be unchanged in its cells and in position, three units per column (column 4
		// at x 12). So neither the plain swap, the brick's drag nor the swap onto the brick moved
		// anything, and the brick keeps its number 14.
		Assert.Equal(row, Enumerable.Range(4, 4).Select(x => Play.Gem(x, 5)));
		Assert.Equal(new float[] { 12, 15, 18, 21 }, row.Select(g => g.transform.position.x));
		Assert.Equal(14, CreateGems.NumsArray[7, 5]);
	}

	[Fact]
	public void ALineClearsScoringByLevelTheGemsAboveFallAndTheColoursSoundPlays()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 2, 0);
		GUISettingss.selectionLevel = 1;
		GameObject above = Play.Gem(0, 1);
		Play.Do("wait 1");
		// At difficulty 1, this three-gem line scores 300. The gem above (0,0) falls into it, the
		// top cell is refilled and Sound9 plays.
		Assert.Equal(300, ScoreScript.points);
		Assert.Same(above, Play.Gem(0, 0));
		Assert.True(Play.Gem(0, 9).active);
		Assert.Contains("Sound: Sound9 at volume 1", Player.log);
	}

	[Fact]
	public void FourInARowLeaveTheDraggedGemAsAQuadBombThatBlastsItsDiagonalsWhenItClears()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 3, 0, 2, 1);
		GameObject dragged = Play.Gem(2, 1);
		// Dragging (2,1) down fills (2,0), making four in a row from 0 to 3. The dragged gem stays
		// there as a QuadBomb.
		Play.Do("drag 2 1 down");
		Play.Do("wait 0.5");
		Assert.Equal("QuadBomb", dragged.tag);
		Assert.Same(dragged, Play.Gem(2, 0));
		Play.Board(4, 5, 5, 5, 6, 5);
		Play.Gem(5, 5).tag = "QuadBomb";
		GameObject[] diagonals = { Play.Gem(4, 4), Play.Gem(6, 4), Play.Gem(4, 6), Play.Gem(6, 6) };
		// (3,5) and (7,5) lie just outside the line from 4 to 6, and (5,4) is straight below the
		// bomb. The blast takes only the four diagonal cells.
		GameObject[] straight = { Play.Gem(5, 4), Play.Gem(3, 5), Play.Gem(7, 5) };
		Play.Do("wait 0.1");
		Assert.All(diagonals, g => Assert.True(Play.Cleared(g)));
		Assert.All(straight, g => Assert.False(Play.Cleared(g)));
	}

	[Fact]
	public void FiveInARowLeaveABrick()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 2, 0, 3, 0, 4, 0);
		GameObject middle = Play.Gem(2, 0), first = Play.Gem(0, 0);
		Play.Do("wait 0.1");
		// Of the five cleared in a row, the middle gem at (2,0) stays as a Brick holding 14, while
		// the others go.
		Assert.Equal("Brick", middle.tag);
		Assert.True(middle.active && Play.Cleared(first));
		Assert.Equal(14, CreateGems.NumsArray[2, 0]);
	}

	[Fact]
	public void AMulticolorMatchesAnyColour()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0);
		Play.Gem(2, 0).tag = "Multicolor";
		GameObject multicolor = Play.Gem(2, 0);
		Play.Do("wait 0.1");
		Assert.True(Play.Cleared(multicolor));
		Assert.Equal(150, ScoreScript.points);
	}

	[Fact]
	public void AnOverkillClearsEveryGemOfItsColour()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 2, 0, 7, 7, 9, 9);
		Play.Gem(1, 0).tag = "Overkill";
		GameObject far = Play.Gem(7, 7), farther = Play.Gem(9, 9);
		Play.Do("wait 0.1");
		Assert.True(Play.Cleared(far) && Play.Cleared(farther));
	}

	[Fact]
	public void NoMoveLeftCostsALifeAndUnpaidTheBoardStays()
	{
		Play.Start();
		// With no arguments, Play.Board leaves no move. Without the paid unlock, a life is lost
		// but the same gems stay, and New Game gives three lives again.
		Play.Board();
		GameObject gem = Play.Gem(0, 0);
		Play.Do("wait 0.5");
		Assert.True(LifeScript.lives < 3);
		Assert.Same(gem, Play.Gem(0, 0));
		Assert.False(Play.Shows("Game Blocked"));
		Play.Press("New Game");
		Assert.Equal(3, LifeScript.lives);
	}

	[Fact]
	public void NoMoveLeftPaidForClearsAndRefillsTheBoardUnderGameBlocked()
	{
		Play.Start();
		GUIAbout.unlocked = true;
		Play.Board();
		GameObject gem = Play.Gem(0, 0);
		// With GUIAbout.unlocked, the blocked board is cleared under "Game Blocked" at the cost of
		// one life and no points, then refilled within three seconds.
		Play.Do("wait 0.1");
		Assert.Equal(2, LifeScript.lives);
		Assert.True(Play.Shows("Game Blocked") && Play.Cleared(gem));
		Assert.Equal(0, ScoreScript.points);
		Play.Do("wait 3");
		Assert.True(Play.Gem(0, 0).active);
		Assert.False(Play.Shows("Game Blocked"));
	}

	[Fact]
	public void AHintCostsPointsNotBelowZeroAndLightsAMovableGemUntilTheNextClear()
	{
		Play.Start();
		Play.Board(0, 0, 1, 0, 3, 0);
		ScoreScript.points = 1000;
		Play.Do("key space");
		// A hint costs 150: 1000 becomes 850. From 100 it stops at 0 rather than going to -50.
		Assert.Equal(850, ScoreScript.points);
		Light light = Play.Gem(3, 0).GetComponent<Light>();
		float intensity = light.intensity;
		Play.Do("wait 0.3");
		// The hint light's intensity changes while it is lit, and the clear that follows the next
		// swap turns the light off.
		Assert.True(light.enabled && light.intensity != intensity);
		Play.Do("drag 3 0 left");
		Play.Do("wait 0.5");
		Assert.False(light.enabled);
		Play.Settle();
		ScoreScript.points = 100;
		Play.Press("Hint");
		Assert.Equal(0, ScoreScript.points);
	}

	[Fact]
	public void TheHudShowsTheLivesPictureAndTheScoreUnlessRelaxMode()
	{
		Play.Start();
		foreach (int lives in new[] { 3, 2, 1, 0 })
		{
			LifeScript.lives = lives;
			Player.Frame();
			// Each number of lives from 3 down to 0 has its own picture box, redrawn on the next
			// frame.
			Assert.True(Play.Shows("Box: " + lives + " lives"));
		}
		Assert.True(Play.Shows("Box: Scores") && Play.Shows("Label: " + ScoreScript.points));
		GUISettingss.relaxMode = true;
		Player.Frame();
		Assert.False(Play.Shows("Box: Scores"));
	}
}
