using GarbeRio.GameEngine;

/// <summary>
/// The scripted steps of each tutorial, one string per step. Nodes are board places 0..24 of the scenario's layout
/// (TutorialScenario.GetLayout: row by row, five to a row); cards are card classes; texts are translation keys.
///   turn N          wait until turn N             say K        show text K, wait for a tap
///   draw N          the player draws N cards      deploy C N   the player deploys card C on node N
///   move C N        the player moves unit C to N  end          the player ends the turn
///   foe-deploy C N, foe-move C N                  the scripted opponent's moves (TutorialOpponent)
///   play            the player plays freely to the end of the match
///   wait K          (shop) show text K until the shop reports the step done
///   done            (shop) the tutorial is done
/// </summary>
public static class TutorialSteps
{
	// The basics: S1 is node 17, a neutral node 12, S2 node 7. Deploy, move, conquer.
	static readonly string[] rules1 = {
		"turn 1", "draw 2", "say 3001", "say 3002", "deploy 35 17", "say 3003", "move 35 12", "say 3004", "end",
		"turn 3", "say 3005", "move 35 7" };

	// Fighting: S1 22, the path 17-12-7, S2 2; a resource node 16 beside 17.
	static readonly string[] rules2 = {
		"turn 1", "draw 2", "say 3010", "deploy 10 22", "move 10 17", "end",
		"turn 2", "foe-deploy 66 2", "foe-move 66 7", "say 3011",
		"turn 3", "say 3012", "deploy 59 22", "move 10 16", "move 59 17", "end",
		"turn 4", "foe-move 66 12", "say 3013",
		"turn 5", "say 3014", "move 59 12", "say 3015", "play" };

	// Winning: S1 22, the path 17-12-7, S2 2.
	static readonly string[] rules3 = {
		"turn 1", "draw 3", "say 3020", "deploy 28 22", "move 28 17", "end",
		"turn 2", "foe-deploy 76 2", "foe-move 76 7", "say 3021",
		"turn 3", "say 3022", "deploy 27 22", "move 28 12", "end",
		"turn 5", "say 3023", "move 28 7", "move 27 17", "end",
		"turn 7", "say 3024", "move 28 2" };

	// A real match against the AI with the player's own deck.
	static readonly string[] aiStarter = { "turn 1", "say 3030", "say 3031", "play" };

	// The shop's tutorials: the shop calls SetTutorialUI when a "wait" is done. MY_COLLECTION's parts 2, 3 and 4
	// are the ones Shop checks (My Collection opened, a faction opened, a card shown).
	static readonly string[] shopStarter = { "say 3040", "wait 3041", "say 3042", "done" };
	/// <summary>
	/// In these two, index 1 is the "wait" that the shop's report moves past.
	/// </summary>
	static readonly string[] shopBooster = { "say 3050", "wait 3051", "say 3052", "done" };
	/// <summary>
	/// Index 5 ("wait 3065") is the part where ShopStep adds the upgrade highlight; keep it there
	/// if the steps change.
	/// </summary>
	static readonly string[] myCollection = { "say 3060", "say 3061", "wait 3062", "wait 3063", "wait 3064", "wait 3065", "say 3066", "done" };

	/// <summary>
	/// The arrays are shared rather than copied, so callers must not write to them.
	/// </summary>
	public static string[] For(TutorialManager.TutorialProgress tutorial)
	{
		switch (tutorial)
		{
		case TutorialManager.TutorialProgress.RULES_1: return rules1;
		case TutorialManager.TutorialProgress.RULES_2: return rules2;
		case TutorialManager.TutorialProgress.RULES_3: return rules3;
		case TutorialManager.TutorialProgress.AI_STARTER: return aiStarter;
		case TutorialManager.TutorialProgress.SHOP_STARTER: return shopStarter;
		case TutorialManager.TutorialProgress.SHOP_BOOSTER: return shopBooster;
		case TutorialManager.TutorialProgress.MY_COLLECTION: return myCollection;
		// An unknown tutorial has no steps: CurrentStep is null at once, and MatchStep and
		// ShopStep do nothing.
		default: return new string[0];
		}
	}
}
