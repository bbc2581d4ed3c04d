using System.Collections.Generic;

/// <summary>
/// Debug output of the AI and managers.
/// </summary>
public static class DebugSupport
{
	public static void Print(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void PrintMoves(List<AIMove> moves)
	{
		// Each move is logged as its own entry.
		foreach (AIMove move in moves)
			Print(move.ToString());
	}

	// A case the code does not handle: logged as an error, the caller goes on.
	public static void TNE(string message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
