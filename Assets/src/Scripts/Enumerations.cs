// Music enumeration should contain everything which replaces the currently playing music 
// (useful for quickly starting new tune in mp3player). New tracks from mixtape should not
// be added here.
// When adding new enum values, make sure a matching audio file exists and add it
// to the constant array MUSIC_FILE_NAMES.
public enum Music
{
    /// <summary>
    /// Numbering starts at 1, so default(Music), which is 0, names no member.
    /// </summary>
    None = 1,
	Theme,
	DeckEditor,
    InGame,
    WinMatch,
	LoseMatch
}

// When adding new enum values, make sure a matching audio file exists and add it
// to the constant array SFX_NAMES.
public enum SFX
{
	/// <summary>
	/// Numbering also starts at 1 here; inserting a value shifts the numbers of all later ones.
	/// </summary>
	None = 1,
	ButtonPressed,
	BattleBegin,
	SelectUnit,
	DestroyUnit,
	MoveUnit,
	PlayUnitCard,
	SelectCard,
	Strike,
	TurnEnd,
	TurnStart,
	ConquerLocation,
	ConquerEmpty,
	ConquerStronghold,
	DeselectUnit,
	GainDominance,
	GainResources,
	PlayActionCard,
	UseAbility,
	ZoomOnCard,
	Timer,
	WinningCoda
}

public enum SM_EVENTS
{
	/// <summary>
	/// Null is -1 so that Default is 0, the enum's default value.
	/// </summary>
	Null = -1,
	Default,
	OnEnter,
	OnExit,
	Back,
	Yes,
	No,
	StartOnlineGame,
	AIOpponentSelected,
	QuickChallenge,
	OnlineGame,
	OfflineGame,
	PlayMenuScreen,
	FriendMatch,
	GameOver,
	OnlineAIGame,
	DeckManager,
	ShopScreen,
	ShopScreenInfluence,
	AccountManager,
	Statistics,
	HelpMenu,
	Options,
	LinksMenu,
	CreateGame,
	JoinGame,
	ObserveGame,
	Leaderboards,
	TutorialScreen,
	TutorialGame,
	TutorialExit,
	LanguageMenu,
	CreateNewDeck,
	SymbolSelected,
	DeleteDeck,
	EditDeck
}

public enum STATES
{
	/// <summary>
	/// Null is -1, leaving Splash at 0.
	/// </summary>
	Null = -1,
	Splash,
	LoginScreen,
	MainMenu,
	PlayMenu,
	OptionsScreen,
	HelpMenu,
	SinglePlayerLobby,
	Leaderboard,
	AccountManagement,
	ShopScreen,
	DeckManagement,
	DeckSelection,
	MainGame,
	LoadingScreen,
	FriendMatch,
	LinksMenu,
	LanguageMenu,
	Tutorial,
    RegisterScreen
}

public delegate void ShopClickCallback( System.Object data, int tag );
public delegate void TutorialCallback( System.Object data );
public delegate void TutorialCallbackNoData();
