// Developer switches; all off in a player build.
public static class DebugOptions
{
	public static bool Debug = false;
	public static bool FreshInstall = false;
	public static bool DisableAutoLogin = false;
}

/// <summary>
/// Like DebugOptions, each switch starts false and is a plain static field that any code may set
/// while the game runs.
/// </summary>
public static class CHEATS
{
	public static bool DisableCardStatIndicators = false;
	public static bool DisableHandCardDisabledOverlay = false;
	public static bool DisableNodeGridShadows = false;
	public static bool DisableOpponentsCards = false;
}
