using System;

public static class AIConfig
{
	public const bool AI_DEBUG_MODE = false;
	
	public const bool AI_USE_SIMPLE_AI = false; // AI will only pick first move found and not traverse whole tree - faster

	public const bool AI_BUILD_GAME_TREE = false; // Builds tree with the outcome of each move how it would affect the game - very slow, do not use AI_MAX_SEARCH_DEPTH > 1
	public const bool AI_WRITE_GAMETREE_TO_FILE = false;

    /// <summary>
    /// Static rather than const because TimeSpan cannot be a constant; ten seconds by default and
    /// writable at runtime.
    /// </summary>
    public static TimeSpan AI_TIMELIMIT = new TimeSpan(0, 0, 10); // will try to find the best move for given amount of time
	public const int AI_MAX_SEARCH_DEPTH = 2; // Maximum turns from current turn evaluated by AI
}
