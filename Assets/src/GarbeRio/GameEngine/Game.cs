/*
 * Holds the state of one two-player match on a 5x5 node grid: both players, whose turn it is, the
 * turn counter, the game-over flag, a seeded random generator and the events the rest of the
 * program listens to. The live game is kept in a static field. The constructor refuses a second
 * game unless it is a SERVER game, and Release clears the field. Setup runs as: construct,
 * InitGrid with a board string, then InitGame, which hands P1 the first turn through ChangeTurn.
 * ChangeTurn relays start-of-turn triggers to every card, and EvaluationFunction scores a position
 * for the AI as P2's rating minus P1's.
 */
using System;

namespace GarbeRio.GameEngine {

	public class Game {
	
		/// <summary>
		/// SumRatingForPlayer returns this as soon as any creature of the rated player stands on
		/// the opposing stronghold, replacing every other term of the rating.
		/// </summary>
		public const int AI_SCORE_FOR_WINNING_MOVE = 100000;
		/// <summary>
		/// Each creature adds 6 minus its distance to the opposing stronghold. A creature 2 nodes
		/// away adds 4, and one 8 nodes away subtracts 2.
		/// </summary>
		public const int AI_DISTANCE_FROM_STRONGHOLD_COEFFICIENT = 6;
		public const int AI_PLAYERSTATS_RESOURCE_MULTIPLIER = 4;
		public const int AI_PLAYERSTATS_DOMINATION_MULTIPLIER = 1;
		public const int AI_HANDCARD_COUNT_MULTIPLIER = 2;
		public const int AI_HERO_ABILITY_NOT_USED_SCORE = 2;

		/// <summary>
		/// VictoryType
		/// </summary>
		public enum VictoryType
		{
			Domination,
			Conquer,
			Forfeit,
			Time_Out,
			Lost_Connection
		}

		/// <summary>
		/// GameType
		/// 
		/// </summary>
		public enum GameType
		{
			LOCAL_HOTSEAT,
			LOCAL_AI,
			REMOTE,
			SERVER,
            FRIEND_MATCH,
            TUTORIAL,
			/// <summary>
			/// Because these aliases share their values, getGameTypeDescription reports them under
			/// the primary names, for example "Local Hotseat" for ONLY_HOTSEAT and LOCAL.
			/// </summary>
			ONLY_HOTSEAT = LOCAL_HOTSEAT,	// the UI's names for the same games
			LOCAL = LOCAL_HOTSEAT,
			LOCAL_VS_AI = LOCAL_AI,
			REMOTE_FRIEND = FRIEND_MATCH
		}

		// The old name of the game types (an AI tutorial is a tutorial game)
		public static class GAME_TYPE
		{
			public const GameType AI_TUTORIAL = GameType.TUTORIAL;
		}

		protected NodeGrid grid; // e.g. the grid on which the match is played
		protected Player [] players=new Player[2]; // The players of the match

		protected Player.PLAYER_ID playerWithTurn;
		protected int turnNumber; // The current turn number
		protected bool gameOver; // Indicates that the game has ended
		/// <summary>
		/// In LOCAL_HOTSEAT games ChangeTurn sets this to the player whose turn it is, so
		/// LocalPlayer and OpposingPlayer follow the turn.
		/// </summary>
		protected Player.PLAYER_ID localPlayerID; // ID of the current player
		protected string boardLayout;
		protected System.Random randomizer;
		/// <summary>
		/// Reassigning RandomSeed rebuilds randomizer from the new seed, so its sequence restarts
		/// from that seed.
		/// </summary>
		protected int randomSeed;
		protected GameType type;

		protected PlayController playController;

		protected Creature previousUnitDeployed = null;

		public bool AI_COPY = false;

		/// <summary>
		/// Each event starts with an empty handler so it can be raised without a null check while
		/// the game is live. ReleaseAndClearEvents sets all three to null.
		/// </summary>
		public event System.Action<Player.PLAYER_ID> TurnChangedEvent = delegate {};
		public event System.Action<Player.PLAYER_ID, VictoryType> GameOverEvent = delegate{};
		public event System.Action GameStarting = delegate{};


		/// <summary>
		/// Set by the public constructor and cleared by Release. The protected parameterless
		/// constructor leaves it untouched.
		/// </summary>
		static private Game _instance;


		protected Game() {}

		public Game(Player p1, Player p2, GameType gameType)
		{
			// A second non-SERVER game can only be built after Release. A SERVER game is always
			// accepted and replaces Instance.
			if (_instance!=null && gameType!=GameType.SERVER) throw new InvalidOperationException("A game has already been created");
			grid=new NodeGrid(5,5);
			players[0]=p1;
			players[1]=p2;
			type=gameType;

			// The seed is kept so RandomSeed can report it. Non-SERVER games can overwrite it
			// later through the setter.
			randomSeed = Environment.TickCount;
			randomizer = new System.Random(randomSeed);

			_instance=this;
		}

		static public Game Instance
		{
			get { return _instance; }
		}

		public string getGameTypeDescription()
		{
			string description = string.Empty;
			switch (type)
			{
			case GameType.FRIEND_MATCH:
                description = "Friend Match";
                break;
			case GameType.LOCAL_AI:
                description = "Local AI";
                break;
			case GameType.LOCAL_HOTSEAT:
                description = "Local Hotseat";
                break;
			case GameType.REMOTE:
                description = "Net Match";
                break;
			case GameType.SERVER:
                description = "Server Match";
                break;
			case GameType.TUTORIAL:
                description = "Tutorial";
                break;
			default:
                description = "unknown type";
                break;

            }

            return description;
		}

		public void InitGrid(string boardDefinition)
		{
			boardLayout=boardDefinition;
			// Fills the grid created in the constructor in place, so InitGrid must run before
			// anything that reads nodes, such as Player.Stronghold.
			NodeGridInitializer.InitFromString(grid,boardDefinition);
		}

		public void InitGame() // execute after players and grid are initialised
		{
			// GameStarting is raised before any turn exists, so listeners still see turn number 0.
			if (AIExtensions.OkToFireEvents()) GameStarting();
			// Starting from P2 lets ChangeTurn flip to P1 and raise turnNumber from 0 to 1, so the
			// match opens with P1 on turn 1.
			playerWithTurn = Player.PLAYER_ID.P2;
			ChangeTurn();
		}

        public PlayController PlayController
        {
            get
            {
                return playController;
            }
            set
            {
                playController = value;
            }
        }

		public System.Random Randomizer
		{
			get 
			{
				return randomizer;
			}
		}

		public string BoardLayout
		{
			get
			{
				return boardLayout;
			}
		}

		public int RandomSeed
		{
			get 
			{
				return randomSeed;
			}
			set
			{
				// SERVER games ignore new seeds and keep the tick-count seed chosen in the
				// constructor.
				if (type!=GameType.SERVER)
				{
					randomSeed=value;
					randomizer= new System.Random(randomSeed);
				} 
			}
		}

		public GameType Type
		{
			get 
			{
				return type;
			}
		}

		public Creature PreviousUnitDeployed
		{
			get
			{
				return previousUnitDeployed;
			}
			set
			{
				previousUnitDeployed = value;
			}
		}
			
		static public void Release()
		{
			if (_instance!=null) _instance.ReleaseAndClearEvents();
		}

		private void ReleaseAndClearEvents()
		{
			// Clearing _instance first lets the next constructor succeed, even if a listener still
			// holds this object.
			_instance=null;
			GameStarting=null;
			GameOverEvent=null;
			TurnChangedEvent=null;
		}

		public void GameOver(Player.PLAYER_ID winner, VictoryType vt)
		{
			// Only the first call counts. A later call with another winner or victory type is
			// dropped without raising GameOverEvent again.
			if (gameOver) return;
			gameOver=true;
			if (AIExtensions.OkToFireEvents()) GameOverEvent(winner,vt);
		}

		public bool IsGameOver()
		{
			return gameOver;
		}

		// the off-turn lasts until the opponent has ended her turn
		public void ChangeTurn()
		{
			// Once the game is over, the turn number freezes and no start-of-turn triggers run.
			if (gameOver)
				return;
			
			turnNumber++;
			playerWithTurn = Game.OpponentOfPlayerID(playerWithTurn);
			if (type == GameType.LOCAL_HOTSEAT)
				LocalPlayerID = playerWithTurn;

			// The start and end of a turn determine many important events, such as resetting cards
			// we relay this through through all cards on the grid and activate 
			// any card abilities that reacts to a start and end of turn 

	        Customization.NewTurn(this, turnNumber);
	        // Defaults to the P2 triggers and is replaced with the P1 pair when P1 takes the turn.
	        var earlyTrigger = GameConstants.Trigger.START_OF_TURN_P2_EARLY;
	        var lateTrigger = GameConstants.Trigger.START_OF_TURN_P2_LATE;

	        if (playerWithTurn == Player.PLAYER_ID.P1)
	        {
		        earlyTrigger = GameConstants.Trigger.START_OF_TURN_P1_EARLY;
		        lateTrigger = GameConstants.Trigger.START_OF_TURN_P1_LATE;
	        }

	        // Every grid card receives the early trigger before any card receives the late one.
	        // The heroes are triggered after the grid: first the player with the turn, then the
	        // opponent.
	        grid.RelayTriggerToAllCards(earlyTrigger);
	        grid.RelayTriggerToAllCards(lateTrigger);

	        PlayerWithID(playerWithTurn).HeroCard.Trigger(earlyTrigger);
	        PlayerWithID(playerWithTurn).HeroCard.Trigger(lateTrigger);
	        PlayerWithID(OpponentOfPlayerID(playerWithTurn)).HeroCard.Trigger(earlyTrigger);
	        PlayerWithID(OpponentOfPlayerID(playerWithTurn)).HeroCard.Trigger(lateTrigger);
	
	        // TurnChangedEvent is raised last, after all triggers have been applied.
	        if (AIExtensions.OkToFireEvents())
                this.TurnChangedEvent(playerWithTurn);
		}

		public NodeGrid Grid
		{
			set
			{
				grid=value;
			}
			get
			{
				return grid;
			}
		}

		public void SetPlayerForID(Player player, Player.PLAYER_ID pID)
		{
			// Any ID other than P1 or P2 is ignored.
			if (pID==Player.PLAYER_ID.P1)
				players[0]=player;
			else if (pID==Player.PLAYER_ID.P2)
				players[1]=player;
		}

		public Player[] Players
		{
			get
			{
				return players; 
			}
		}

		public Player.PLAYER_ID PlayerIDWithTurn
		{
			get 
			{
				return playerWithTurn;
			}
		}

		public Player.PLAYER_ID PlayerIDNotWithTurn
		{
			get
			{
				return OpponentOfPlayerID(PlayerIDWithTurn);
			}
		}

		public Player PlayerWithTurn()
		{
			// Looks up by array slot, unlike PlayerWithID, which matches each player's own
			// PlayerID. Any value other than P1 is read as slot 1.
			if (playerWithTurn==Player.PLAYER_ID.P1)
				return players[0];
			else
				return players[1];
		}

		public Player.PLAYER_ID LocalPlayerID
		{
			get
			{
				return localPlayerID;
			}
			set
			{
				localPlayerID=value;
			}
		}

		public Player LocalPlayer
		{
			get 
			{
				return PlayerWithID(localPlayerID);
			}
		}

		public Player OpposingPlayer
		{
			get
			{
				return PlayerWithID(OpponentOfPlayerID(localPlayerID));
			}
		}

		public Player PlayerWithID(Player.PLAYER_ID id)
		{
			// Returns the first player whose PlayerID matches, or null when neither does.
			foreach (Player p in players) 
				if (p.PlayerID==id) return p;
			return null;
		}

		public static Player.PLAYER_ID OpponentOfPlayerID(Player.PLAYER_ID pID)
		{
			// Any value other than P1, including an undefined one, maps to P1.
			if (pID==Player.PLAYER_ID.P1)
				return Player.PLAYER_ID.P2;
			else
				return Player.PLAYER_ID.P1;
		}

		public int TurnNumber 
		{
			get 
			{
				return turnNumber;
			} 
		}

		public int EvaluationFunction()
		{
			var player1Rating = SumRatingForPlayer(Player.PLAYER_ID.P1);
			var player2Rating = SumRatingForPlayer(Player.PLAYER_ID.P2);

			// A positive value favours P2 and a negative one P1. For example, ratings of 30 for P2
			// and 12 for P1 give 18.
			var returnVal = player2Rating - player1Rating;

			return returnVal;
		}

		public int SumRatingForPlayer (Player.PLAYER_ID playerID)
		{
			var sum = 0;
			var creatureScoreSum = 0;
			var creaturesForPlayer = this.Grid.GetCreaturesForPlayer(playerID);
			var player = this.PlayerWithID(playerID);

			var playerStronghold = player.Stronghold;
			var opponentPlayer = this.PlayerWithID(Game.OpponentOfPlayerID(playerID));
			var opponentStronghold = opponentPlayer.Stronghold;

			// The rated player gets +3 when its own stronghold node holds no card.
			if (playerStronghold.Card == null)
			{
				sum += 3;
			}

			// With no creatures, the creature term is a flat -10 and no distance bonus is added.
			if (creaturesForPlayer.Count == 0)
			{
				creatureScoreSum = -10;
			}
			else
			{
				foreach (var creature in creaturesForPlayer)
				{
					creatureScoreSum += creature.GetCurrentScore(); 
					var distanceFromOpponentStronghold = this.Grid.GetDistanceBetweenNodes(creature.HostNode, opponentStronghold);

					if (distanceFromOpponentStronghold == 0)
					{
						// This early return skips the hand, resource, grid and hero terms.
						return AI_SCORE_FOR_WINNING_MOVE;
					}
					sum += (AI_DISTANCE_FROM_STRONGHOLD_COEFFICIENT - distanceFromOpponentStronghold) * 1;
				}
			}

            sum += creatureScoreSum;

            var nodeGridScore = this.Grid.GetNodeGridScoreForPlayer(player);
            sum += nodeGridScore;

			// GetPlayerStats is declared as PlayerVariables, so the cast is needed to read
			// resources and domination.
			var resourceCount = ((PlayerStats)player.GetPlayerStats()).resources.Value;
			sum += (resourceCount * AI_PLAYERSTATS_RESOURCE_MULTIPLIER);
			var dominationCount = ((PlayerStats)player.GetPlayerStats()).domination.Value;
			sum += (dominationCount * AI_PLAYERSTATS_DOMINATION_MULTIPLIER);

			// For example, 3 resources, 5 domination and 4 hand cards add 12 + 5 + 8 = 25.
			sum += player.HandSize * AI_HANDCARD_COUNT_MULTIPLIER;

			// Adds 2 when the hero's ability can still be activated.
			if (Customization.HeroCanActivateAbility(player.HeroCard))
			{
				sum += AI_HERO_ABILITY_NOT_USED_SCORE;
			}

			return sum;
		}
	};

}
