/// <summary>
/// Holds the points total as one static field shared across scenes.
/// </summary>
public class ScoreScript {
	[System.NonSerialized]
	public static int points = 0;
}
