/*
 * Drives the card engine directly, with no UI, against the card data in Resources/cards.xml. Each
 * test rebuilds the `Game.Instance` singleton through one of two start helpers, either human
 * against AI or hotseat. Small helpers then place units, hand out cards and read active stats, and
 * the tests call `PlayController` the way the UI would. `PlayHumanTurn` and `PlayAITurn` alternate
 * until a match ends. The catalogue test replays every non-elite card's ability on a fresh board
 * and compares string snapshots taken before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GarbeRio.GameEngine;
using P = GarbeRio.GameEngine.Player.PLAYER_ID;

// One Game at a time (Game.Instance) and one card table: in the collection of the other game tests, not in parallel.
[Collection("Unity host")]
public class EngineTests
{
	/// <summary>
	/// Runs once per test process. It loads the card table before any card is copied and subscribes
	/// the static handlers once, so they don't pile up as games are recreated.
	/// </summary>
	static EngineTests()
	{
		// `CardManager` must be initialized before `GetCopyOfCard`, `GetDeck` or
		// `GetCardsMatching` are called; the file is read from the test output folder.
		CardManager.Initialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "cards.xml")));
		// MainGameUIController listens to these in the game; a targeting ability fires them.
		Ability.TargetingRequiredEvent += c => targetingRequested = c;
		Ability.SacrificeRequiredEvent += c => sacrificeRequested = c;
	}

	/// <summary>
	/// Each field holds the last card that raised its event. Tests set them to null before an
	/// activation, so a non-null value afterwards means that activation asked for a target or a
	/// sacrifice.
	/// </summary>
	static Card targetingRequested, sacrificeRequested;

	// As GridTest.StartOfflineGame, GridTest.Awake and GridTest.InitLocalGame join the engine.
	static Game StartOfflineGame(int heroClass, List<Deck.CardInfo> deck, int enemyHero, int stars, out Player player, out AIOpponent opponent)
	{
		// Drops the previous test's game, so the new `Game` becomes the instance that the engine's
		// statics refer to.
		Game.Release();
		Game game = new Game(null, null, Game.GameType.LOCAL_AI);
		PlayController playController = new PlayController(game);
		player = new Player(P.P1, game, playController);
		opponent = new AIOpponent(P.P2, game, playController);
		opponent.SetLevel(1);
		player.SetHeroCardWithClass(heroClass);
		player.InitDeck(deck);
		opponent.SetHeroCardWithClass(enemyHero);
		// The AI's deck comes from the card manager's single-player table for the chosen enemy
		// hero and star count, while the human's deck is the list passed in.
		opponent.InitDeck(CardManager.GetSingleplayerAIDeck(enemyHero, stars));
		game.SetPlayerForID(player, P.P1);
		game.SetPlayerForID(opponent, P.P2);
		game.LocalPlayerID = P.P1;
		game.PlayController = playController;
		// The grid layout is set before `InitGame`, which runs last, once both players and the
		// controller are in place.
		game.InitGrid(NodeGrid.GetLayout(1));
		game.InitGame();
		return game;
	}

	// A hotseat game (GridTest.Awake without a game) on map 1; P1 has the turn.
	static Game StartHotseatGame()
	{
		Game.Release();
		Game game = new Game(null, null, Game.GameType.LOCAL_HOTSEAT);
		PlayController playController = new PlayController(game);
		// Neither hotseat player receives a hero or deck here; tests add units and cards by hand
		// through `Put` and `GiveCard`.
		Player p2 = new Player(P.P2, game, playController);
		game.PlayController = playController;
		Player p1 = new Player(P.P1, game, playController);
		game.SetPlayerForID(p1, P.P1);
		game.SetPlayerForID(p2, P.P2);
		game.LocalPlayerID = P.P1;
		game.InitGrid(NodeGrid.GetLayout(1));
		game.InitGame();
		return game;
	}

	/// <summary>
	/// Static and never reset, so card IDs stay unique across every game in the process, starting
	/// at 50000.
	/// </summary>
	static int nextId = 50000;

	/// <summary>
	/// Makes a fresh copy of the card class and deploys it through the controller with the
	/// deployment-point reason, so deployment rules and effects still run.
	/// </summary>
	static Creature Put(Game game, int cardClass, P owner, int x, int y)
	{
		Creature c = CardManager.GetCopyOfCard(game, cardClass, nextId++, owner) as Creature;
		game.PlayController.DeployCreature(c, game.Grid.GetNode(x, y), owner, Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT);
		return c;
	}

	/// <summary>
	/// Puts the copy straight into the hand, skipping the draw.
	/// </summary>
	static Card GiveCard(Game game, int cardClass, P owner)
	{
		Card c = CardManager.GetCopyOfCard(game, cardClass, nextId++, owner);
		game.PlayerWithID(owner).HandCards.Add(c);
		return c;
	}

	/// <summary>
	/// Active stats include modifiers. For example, an Encantado reads strength 3, which is its
	/// base 1 plus 2 from its location.
	/// </summary>
	static CreatureStats Stats(Creature c)
	{
		return c.GetActiveStats() as CreatureStats;
	}

	// The human side as the UI drives it: deploy what it can, then march on the enemy stronghold.
	static void PlayHumanTurn(Game game, Player player)
	{
		PlayController pc = PlayController.Instance;
		Node target = game.OpposingPlayer.Stronghold;
		// Loops over a copy of the hand, because playing a card changes the hand while the loop
		// runs.
		foreach (Card card in new List<Card>(player.HandCards.cards))
		{
			if (!(card is Creature) || !Customization.CanHandCardBePlayed(game, card, P.P1))
				continue;
			foreach (Node n in game.Grid.GetAllNodes())
			{
				bool deployed;
				// `CanDeployToNode` is checked first, and the card goes to the first node where
				// `PlayCard` succeeds.
				if (Customization.CanDeployToNode(P.P1, card as Creature, n) && pc.PlayCard(P.P1, card, n, out deployed))
					break;
			}
		}
		// Each unit takes at most two greedy steps, each to the neighbour closest to the enemy
		// stronghold. Because the comparison is strict, ties keep the first neighbour found: with
		// neighbours at distances 3, 2 and 2, the first 2 wins. A unit stops when the game ends,
		// when it leaves the board, or when no neighbour can be entered or the move is refused.
		foreach (Creature c in game.Grid.GetCreaturesForPlayer(P.P1))
		{
			for (int step = 0; step < 2 && !game.IsGameOver() && c.HostNode != null; step++)
			{
				Node best = null;
				foreach (Node n in game.Grid.AdjacentNodesTo(c.HostNode))
				{
					if (Customization.CanEnterNode(c, n) && (best == null || game.Grid.GetDistanceBetweenNodes(n, target) < game.Grid.GetDistanceBetweenNodes(best, target)))
						best = n;
				}
				if (best == null || !pc.MoveCreature(P.P1, c, best))
					break;
			}
		}
		// A turn is only ended while the game is still running.
		if (!game.IsGameOver())
			pc.EndTurn(P.P1);
	}

	// As MainGameUIController.TurnChangedHandler and AImovePoller drive the AI.
	static int PlayAITurn(Game game)
	{
		int moves = 0;
		AIOpponent.Instance.BeginTurn();
		bool done = false;
		while (!done)
		{
			// Polls every 20 ms until the AI has a move ready. `MakeMove` returns true once the
			// AI's turn is finished.
			while (!AIOpponent.Instance.IsAIMoveReady())
				Thread.Sleep(20);
			done = AIOpponent.Instance.MakeMove();
			moves++;
			if (game.IsGameOver())
				break;
		}
		PlayController.Instance.EndTurn(game.OpposingPlayer.PlayerID);
		return moves;
	}

	[Fact]
	public void LocalMatchAgainstAIPlaysToGameOver()
	{
		Player player;
		AIOpponent ai;
		List<Deck.CardInfo> deck = new List<Deck.CardInfo>();
		// Ten card classes at three copies each make a 30-card deck.
		foreach (int c in new[] { 15, 27, 33, 36, 34, 46, 51, 55, 58, 59 })
		{
			deck.Add(new Deck.CardInfo(c));
			deck.Add(new Deck.CardInfo(c));
			deck.Add(new Deck.CardInfo(c));
		}
		Game game = StartOfflineGame(62, deck, 13, 1, out player, out ai);
		P? winner = null;
		game.GameOverEvent += (w, vt) => winner = w;
		int aiDeployed = 0;
		game.PlayController.CreatureDeployed += (pid, c) => { if (pid == P.P2) aiDeployed++; };

		Assert.Equal(P.P1, game.PlayerIDWithTurn);
		Assert.Equal(7, player.HandSize);
		// Each pass plays one player's turn, and 80 passes is the limit in which the match has to
		// end.
		for (int turn = 0; turn < 80 && !game.IsGameOver(); turn++)
		{
			if (game.PlayerIDWithTurn == P.P1)
				PlayHumanTurn(game, player);
			else
				PlayAITurn(game);
		}

		Assert.True(game.IsGameOver());
		Assert.NotNull(winner);
		// Shows that the AI did more than end its turns: the `CreatureDeployed` handler counts
		// only P2's deployments.
		Assert.True(aiDeployed > 0);
	}

	[Fact]
	public void StrongerAttackerDestroysDefenderAndTakesItsNode()
	{
		Game game = StartHotseatGame();
		Creature attacker = Put(game, 36, P.P1, 1, 3);	// Berserker: strength 2
		Creature defender = Put(game, 11, P.P2, 1, 2);	// Scout: strength 1
		Node defenderNode = defender.HostNode;
		int graveyard = game.PlayerWithID(P.P2).GraveyardSize;

		// Strength 2 against 1 destroys the Scout, so the attacker moves into its node and claims
		// it. It takes 1 damage, equal to the defender's strength, and ends exhausted.
		Assert.True(game.PlayController.MoveCreature(P.P1, attacker, defenderNode));

		Assert.True(defender.IsDestroyed);
		Assert.Null(defender.HostNode);
		Assert.Equal(graveyard + 1, game.PlayerWithID(P.P2).GraveyardSize);
		Assert.Same(attacker, defenderNode.Card);
		Assert.Equal(Node.NodeOwner.P1, Customization.NodeOwner(defenderNode));
		Assert.Equal(1, attacker.DamageTaken);
		Assert.True(Stats(attacker).exhausted);
	}

	[Fact]
	public void FirstStrikeKillsBeforeTheDefenderStrikesBack()
	{
		Game game = StartHotseatGame();
		Creature attacker = Put(game, 15, P.P1, 1, 3);	// Duelist: strength 2, strikes first
		Creature defender = Put(game, 44, P.P2, 3, 3);	// Encantado: strength 1 (+2 from its own location)
		Creature weak = Put(game, 11, P.P2, 2, 3);	// Scout: strength 1
		Assert.Equal(3, Stats(defender).strength);

		// First strike removes the Scout before it can hit back, so the Duelist takes 0 damage.
		Assert.True(game.PlayController.MoveCreature(P.P1, attacker, weak.HostNode));
		Assert.True(weak.IsDestroyed);
		Assert.Equal(0, attacker.DamageTaken);

		// Its aura left with it: Encantado loses the +2 when it leaves its node.
		Node old = defender.HostNode;
		// Setting `HostNode` directly empties the old node but leaves the +2. Only `Removed()`
		// takes the strength back down to 1.
		defender.HostNode = game.Grid.GetNode(3, 2);
		Assert.Equal(3, Stats(defender).strength);
		Assert.Null(old.Card);
		defender.Removed();
		Assert.Equal(1, Stats(defender).strength);
	}

	[Fact]
	public void StrengthFromItsOwnLocationKeepsADamagedUnitAlive()
	{
		Game game = StartHotseatGame();
		// Gives P1 enough resources to pay for both spells.
		game.PlayerWithID(P.P1).ApplyPlayerEffect(Customization.CreateResourceChange(10, 0), null, false);
		Creature titan = Put(game, 41, P.P2, 1, 1);	// Titan: strength 2, +2 from its own location

		Assert.True(game.PlayController.ActivateAbilityWithTargetCreature(P.P1, GiveCard(game, 49, P.P1), titan));	// Firebolt: 2 damage
		Assert.False(titan.IsDestroyed);
		Assert.True(game.PlayController.ActivateAbilityWithTargetCreature(P.P1, GiveCard(game, 53, P.P1), titan));	// Trephination: 1 damage, +2 strength
		Assert.False(titan.IsDestroyed);
		// Titan's strength is 2, plus 2 from its location, which makes 4. Firebolt's 2 damage
		// stays below 4. Trephination then adds 2 strength and 1 damage, giving strength 6 against
		// 3 damage taken.
		Assert.Equal(6, Stats(titan).strength);
	}

	[Fact]
	public void EnteringTheEnemyStrongholdWinsByConquest()
	{
		Game game = StartHotseatGame();
		P? winner = null;
		Game.VictoryType? how = null;
		game.GameOverEvent += (w, vt) => { winner = w; how = vt; };
		Creature c = Put(game, 27, P.P1, 2, 1);

		// Entering the opponent's stronghold ends the game at once with a Conquer victory.
		Assert.True(game.PlayController.MoveCreature(P.P1, c, game.PlayerWithID(P.P2).Stronghold));

		Assert.True(game.IsGameOver());
		Assert.Equal(P.P1, winner);
		Assert.Equal(Game.VictoryType.Conquer, how);
	}

	[Fact]
	public void DominationFromLocationsWinsAtSixty()
	{
		Game game = StartHotseatGame();
		Game.VictoryType? how = null;
		game.GameOverEvent += (w, vt) => how = vt;
		Player p1 = game.PlayerWithID(P.P1);
		// The second argument of `CreateResourceChange` goes into domination, which starts here at
		// 58.
		p1.ApplyPlayerEffect(Customization.CreateResourceChange(0, 58), null, false);
		Assert.False(game.IsGameOver());

		game.PlayController.EndTurn(P.P1);
		// The assertions need the end-of-turn gains to bring domination to exactly 60 and the game
		// over event to report Domination.
		game.PlayController.EndTurn(P.P2);	// P1's stronghold gives it its 60th domination point

		Assert.Equal(60, (p1.GetPlayerStats() as PlayerStats).domination);
		Assert.Equal(Game.VictoryType.Domination, how);
	}

	[Fact]
	public void TimeLimitedEffectAndAuraExpire()
	{
		Game game = StartHotseatGame();
		game.PlayerWithID(P.P1).ApplyPlayerEffect(Customization.CreateResourceChange(10, 0), null, false);
		Creature enemy = Put(game, 34, P.P2, 1, 1);
		Card stroke = GiveCard(game, 74, P.P1);	// Underworld Stroke: no move, no ability in its next turn

		Assert.True(game.PlayController.ActivateAbilityWithTargetCreature(P.P1, stroke, enemy));
		game.PlayController.EndTurn(P.P1);
		// After P1's turn ends, the effect leaves the enemy with 0 movement points during P2's
		// turn, so the controller refuses its move.
		Assert.Equal(0, Stats(enemy).movementPoints);
		Assert.False(game.PlayController.MoveCreature(P.P2, enemy, game.Grid.GetNode(1, 2)));
		game.PlayController.EndTurn(P.P2);
		// The effect has expired once P2's turn ends, and movement returns to 1.
		Assert.Equal(1, Stats(enemy).movementPoints);

		// Pushling's aura: adjacent enemies cannot move, until Pushling leaves the board.
		Creature pushling = Put(game, 4, P.P1, 1, 2);
		// The Pushling at (1,2) is next to the enemy at (1,1), so its aura takes effect as soon as
		// it is deployed and is lifted by `Destroyed()`.
		Assert.Equal(0, Stats(enemy).movementPoints);
		pushling.Destroyed();
		Assert.Equal(1, Stats(enemy).movementPoints);
	}

	[Fact]
	public void TargetedSpellNeedsAValidTarget()
	{
		Game game = StartHotseatGame();
		Player p1 = game.PlayerWithID(P.P1);
		p1.ApplyPlayerEffect(Customization.CreateResourceChange(5, 0), null, false);
		Creature own = Put(game, 46, P.P1, 1, 3);
		Creature enemy = Put(game, 46, P.P2, 1, 1);
		Card firebolt = GiveCard(game, 49, P.P1);	// 2 damage to an enemy unit
		int resources = (p1.GetPlayerStats() as PlayerStats).resources.Value;

		targetingRequested = null;
		// Activating without a target fails and raises `TargetingRequiredEvent` with the spell.
		// The next line shows that the player's own unit is refused as a target.
		Assert.False(game.PlayController.ActivateAbility(P.P1, firebolt));
		Assert.Same(firebolt, targetingRequested);
		Assert.False(game.PlayController.ActivateAbilityWithTargetCreature(P.P1, firebolt, own));

		Assert.True(game.PlayController.ActivateAbilityWithTargetCreature(P.P1, firebolt, enemy));
		Assert.Equal(2, enemy.DamageTaken);
		Assert.DoesNotContain(firebolt, p1.HandCards.cards);
		// A successful cast removes the spell from the hand and takes its `ResourceCost` from the
		// player's resources.
		Assert.Equal(resources - firebolt.ResourceCost, (p1.GetPlayerStats() as PlayerStats).resources);
	}

	// Players, nodes and units in one string: what an ability can change.
	static string Snapshot(Game game)
	{
		// Covers each player's stats, hand, graveyard and deck sizes, then every node's owner,
		// card class, ability cost and every `CreatureStats` field read by reflection. Two equal
		// strings mean no observed change.
		StringBuilder s = new StringBuilder();
		foreach (Player p in new[] { game.PlayerWithID(P.P1), game.PlayerWithID(P.P2) })
			s.Append(p.GetPlayerStats()).Append(p.HandSize).Append('/').Append(p.GraveyardSize).Append('/').Append(p.DeckSize).Append(';');
		foreach (Node n in game.Grid.GetAllNodes())
		{
			s.Append(';').Append(Customization.NodeOwner(n));
			if (n.Card != null)
				s.Append(n.Card.CardClass).Append(n.Card.Ability?.TotalResourceCost()).AppendJoin(",", typeof(CreatureStats).GetFields().Select(f => f.GetValue(n.Card.GetActiveStats())));
		}
		return s.ToString();
	}

	// Each card's own ability, used as the UI uses it (a unit from the board where it asks for a sacrifice, a unit or node where
	// it asks for a target), changes the game; the hard-coded abilities' cards do what their descriptions say.
	[Fact]
	public void EveryCardAbilityResolvesAndChangesTheGame()
	{
		List<string> failed = new List<string>();
		// Skips triggered abilities and elite versions. Every card found this way is checked on a
		// new board of its own.
		List<Card> cards = CardManager.GetCardsMatching(c => c.Ability != null && c.Ability.trigger == null && !CardManager.IsElite(c.CardClass));
		Assert.True(cards.Count >= 41);	// heroes, units and spells of the cards file
		foreach (Card reference in cards)
		{
			Game game = StartHotseatGame();
			Player p1 = game.PlayerWithID(P.P1);
			PlayController pc = game.PlayController;
			p1.ApplyPlayerEffect(Customization.CreateResourceChange(20, 0), null, false);
			game.PlayerWithID(P.P2).ApplyPlayerEffect(Customization.CreateResourceChange(3, 0), null, false);	// for Extortion
			Put(game, 10, P.P1, 1, 3).Destroyed();	// a unit in the graveyard (Avatar of Osiris)
			Put(game, 10, P.P1, 1, 2);	// a second friendly unit (Raiding Party)
			Creature enemy = Put(game, 36, P.P2, 2, 1), friend = Put(game, 36, P.P1, 3, 2);	// strength 2, with an ability (Affliction)
			foreach (Creature c in new[] { enemy, friend })
				c.ApplyAbilityEffectAdditive(new CreatureStats { damageTaken = 1, exhausted = true });	// damaged, alive (heals, Execution), exhausted (Baba Yaga)
			if (reference is Hero)
				p1.SetHeroCardWithClass(reference.CardClass);
			// A hero's ability comes from P1's hero card and a unit's from the board at (2,2); any
			// other card goes into the hand.
			Card card = reference is Hero ? p1.HeroCard : reference is Creature ? Put(game, reference.CardClass, P.P1, 2, 2) : GiveCard(game, reference.CardClass, P.P1);	// next to the enemy, on a resource node (Herald)
			string before = Snapshot(game);
			// A player with no resources value counts as 0.
			int Resources(P id) => (game.PlayerWithID(id).GetPlayerStats() as PlayerStats).resources ?? 0;
			int resources1 = Resources(P.P1), resources2 = Resources(P.P2);
			bool done;
			try
			{
				targetingRequested = sacrificeRequested = null;
				// When a sacrifice is asked for, the friendly Berserker is chosen and the ability
				// is activated a second time.
				done = pc.ActivateAbility(P.P1, card);
				if (sacrificeRequested != null)
				{
					card.Ability.chosenSacrifice = friend;	// the unit tapped (MainGameUIController.SelectCard)
					done = pc.ActivateAbility(P.P1, card);
				}
				Ability.TARGET t = card.Ability.targetType;	// MainGameUIController.AbilityTargetingHandler asks for a location or a unit
				if (targetingRequested != null && (card.Ability.RequiresTargeting2() == Ability.TargetingType.Node || t == Ability.TARGET.FRIENDLY_NODE || t == Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE))
					done = game.Grid.GetAllNodes().Exists(n => Customization.IsNodeInGame(n) && pc.ActivateAbilityWithTargetNode(P.P1, card, n));
				else if (targetingRequested != null)
					done = pc.ActivateAbilityWithTargetCreature(P.P1, card, enemy) || pc.ActivateAbilityWithTargetCreature(P.P1, card, friend);
			}
			catch (Exception e)
			{
				// The exception is recorded and the loop moves on, so one failing card doesn't
				// hide the rest.
				failed.Add(reference.CardClass + " " + reference.Name + ": " + e);
				continue;
			}
			if (card.Ability is Ability_ReturnToOwnersHand)
				Assert.Contains(game.PlayerWithID(P.P2).HandCards.cards, c => c.CardID == enemy.CardID);
			Node cardNode = game.Grid.GetNode(2, 2), friendNode = game.Grid.GetNode(3, 2);
			bool enemyToHand = enemy.HostNode == null && game.PlayerWithID(P.P2).HandCards.cards.Exists(c => c.CardID == enemy.CardID);
			// Extra checks for cards whose effect a snapshot can't prove, with every other card
			// passing. For example, Blood Tithe has to destroy the friend and return twice its
			// resource cost to P1.
			bool described = reference.CardClass switch
			{
				139 => friend.IsDestroyed && Resources(P.P1) == resources1 + 2 * friend.ResourceCost,	// Blood Tithe
				140 or 150 => enemy.Ability == null,	// Purge, Silence
				143 => friend.HostNode != null && game.Grid.GetDistanceBetweenNodes(friend.HostNode, friendNode) == 1,	// Baba Yaga
				144 => game.Grid.GetCreaturesForPlayer(P.P1).Exists(u => u.CardClass == 10 && Stats(u).destroyedEndOfTurn > 0),	// Unbury Undead
				145 => Resources(P.P1) == resources1 + 1,	// Quartermaster on a resource 1 location
				153 => enemy.IsDestroyed && Resources(P.P2) == resources2 + 1,	// Weregild
				154 => ((Creature)card).HostNode == null && cardNode.Card?.CardClass == 10 && Stats(cardNode.Card).strength == 3,	// Animated Portal
				155 => ((Creature)card).HostNode != cardNode && Customization.NodeOwner(((Creature)card).HostNode) == Node.NodeOwner.P1,	// Wayfarer
				156 => friend.HostNode != friendNode && game.Grid.GetDistanceBetweenNodes(friend.HostNode, cardNode) == 1,	// Shepherd
				157 => enemyToHand && Resources(P.P1) == resources1 + 3 - card.Ability.TotalResourceCost(),	// Illusionary Dragon
				158 => friend.HostNode == null && friendNode.Card?.CardClass == 10,	// Exhumation
				159 => enemyToHand,	// Master Yu Ming
				_ => true
			};
			// The failure reason is chosen in order: not activated first, then no change if the
			// card's own check passed, otherwise not as described.
			if (!done || Snapshot(game) == before || !described)
				failed.Add(reference.CardClass + " " + reference.Name + (!done ? ": not activated" : described ? ": no change" : ": not as described"));
		}
		Assert.Empty(failed);
	}

	[Fact]
	public void EveryBuiltInDeckCardIsInTheCardsFile()
	{
		int hero;
		foreach (int id in new[] { 1, 2, 3, 4, 99996, 99997, 99998, 99999 })
		{
			// The elite version of every card in each built-in deck has to be a known elite card,
			// and the deck's hero has to be a `Hero`.
			List<Deck.CardInfo> cards = CardManager.GetDeck(id, out hero);
			Assert.IsType<Hero>(CardManager.GetReferenceCard(hero));
			cards.ForEach(ci => Assert.True(CardManager.IsElite(CardManager.EliteVersionOf(ci.CardClass))));
		}
		foreach (int h in new[] { 13, 47, 62, 65, 141, 151 })
			for (int stars = 1; stars <= 5; stars++)
				SinglePlayerDecks.GetSingleplayerAIDeck(h, stars).ForEach(ci => Assert.NotNull(CardManager.GetReferenceCard(ci.CardClass)));
		// Map layout 1 must hold 50 entries.
		Assert.Equal(25 * 2, NodeGrid.GetLayout(1).Length);
	}
}
