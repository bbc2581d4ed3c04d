// The level states and high scores that SaveLoad keeps.
public class GameState
{
	/// <summary>
	/// Every array has ten slots, each zero until written.
	/// </summary>
	public int[] levelStateCircus = new int[10];
	public int[] levelStateJungle = new int[10];
	public int[] levelStateCandy = new int[10];
	public int[] highscoresCircus = new int[10];
	public int[] highscoresJungle = new int[10];
	public int[] highscoresCandy = new int[10];
}
