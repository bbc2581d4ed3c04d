/*
 * Drives the board scene of the card game: it builds or reuses the shared Game and PlayController,
 * creates one node GameObject per in-game grid node, and keeps on-board minicards in step with the
 * engine through static event handlers. A board is built by InitLocalGame, InitTutorialGame or the
 * InitRemoteGame network callback, always in the order InitGrid, createGameObjects, SetupNodeGOs,
 * InitGame. While MainGameUIController reports an ongoing fight, deploys, moves and destructions
 * are queued and later replayed by ExecuteDelayed. The static StartOfflineGame and
 * StartTutorialGame methods assemble players and decks before switching to the MainGame state.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;
using System.Collections.Generic;

public class GridTest : MonoBehaviour {
	private PlayController playController;
	
	private Player p1;
	private Player p2;
	
	/// <summary>
	/// Negative gap, so the layout step is button size minus 0.35 and neighbouring node buttons
	/// overlap slightly.
	/// </summary>
	private const float NODE_GAP = -0.35f;
	public MainGameUIController uiController;
	/// <summary>
	/// Local offset a minicard takes inside its node object when it is deployed or after a move
	/// tween.
	/// </summary>
	public Vector3 miniCardLocalPosition;
	public MatchIntroView matchIntroView;
	public IfGameOverScreen gameOverScreen;

	/// <summary>
	/// Minicards whose cards died during a fight; they stay findable by GetMiniCardWithID until
	/// ExecuteDelayed fades them out.
	/// </summary>
	private List<GameObject> toBeDestroyed = new List<GameObject>();
	public Game game;
	
	public GameObject nodePrefab;
	public GameObject nodeParent;
	
	/// <summary>
	/// One IfNode per in-game grid node; out-of-game nodes are removed again in createGameObjects.
	/// </summary>
	private List<IfNode> ifNodes = new List<IfNode>();
	/// <summary>
	/// Minicards currently shown on the board, searched by card ID or card reference in the event
	/// handlers.
	/// </summary>
	private List<GameObject> ifMiniCards = new List<GameObject>();

	public HandTouchManager hand;
  	public float destroyedUnitFadeOutTime = 0.5f;
	/// <summary>
	/// Width of the last node button created, reused by SetupNodeGOs for both horizontal and
	/// vertical steps.
	/// </summary>
	private float buttonWidth;

	/// Gameobjects that need to be moved or deployed after the current animations
	private List<DelayedMove> delayedMoves = new List<DelayedMove>();
	private List<DelayedDeploy> delayedDeploys = new List<DelayedDeploy>();
	public List<IfNode> IfNodes { get { return ifNodes; } }
		
	/// <summary>
	/// Subscribes to the engine's static card and creature events, then either builds a local
	/// hotseat game or attaches to the existing Game and PlayController singletons. Remote and
	/// friend matches ask MessageCreator for player data, and InitRemoteGame builds the board when
	/// that reply comes.
	/// </summary>
	private void Awake()
	{
		Node.CardPlayedOnNodeEvent +=
			new System.Action<Card, Node>(CardPlayedOnNodeHandler);
		Card.CardDestroyedEvent +=
			new System.Action<Card>(CardDestroyedHandler);
		Creature.CreatureChangedClass +=
			new System.Action<Creature>(CardChangedClassHandler);
		Creature.CreatureWasRemovedFromBoard += HandleCreatureWasRemovedFromBoard;
		Creature.CreatureWasHealed +=
			new System.Action<Creature, int>(CreatureWasHealedHandler);
		Creature.CreatureGotStrength +=
			new System.Action<Creature, int>(CreatureGotStrengthHandler);
		if (Game.Instance == null)	{		


			game = new Game(p1, p2, Game.GameType.LOCAL_HOTSEAT);
			
			playController = new PlayController(game);
			
			p2 = new Player(Player.PLAYER_ID.P2, game, playController);
			game.PlayController = playController;
			
			p1 = new Player(Player.PLAYER_ID.P1, game, playController);

			game.SetPlayerForID(p1, Player.PLAYER_ID.P1);
			game.SetPlayerForID(p2, Player.PLAYER_ID.P2);
			game.LocalPlayerID = Player.PLAYER_ID.P1;
				
		}
		else
		{
			playController = PlayController.Instance;
			game = Game.Instance;
			game.PlayController = playController;
			if (Game.Instance.Type == Game.GameType.REMOTE ||
				Game.Instance.Type == Game.GameType.FRIEND_MATCH) {
				MessageCreator._InitPlayer (InitRemoteGame);
				
			}

		}
	}
	
	private void Start()
	{
		// Looks up the game-over screen by object name; it must already exist in the scene,
		// because the init methods write opponent data into it.
		gameOverScreen = GameObject.Find("GameOverScreen").GetComponentInChildren<IfGameOverScreen>();

		GarbeRio.GameEngine.Game.Instance.TurnChangedEvent += HandleTurnChangedEvent;
		// The exact-type test means a PlayController subclass starts neither the tutorial nor the
		// local game here. The one-second Invoke delays board creation until after every Awake and
		// Start has run.
		if ( TutorialManager.GameStarted && playController.GetType() == typeof(PlayController) ) {
			TutorialUIController.ShowResourcesEvent += ShowResources;
			Invoke ("InitTutorialGame", 1.0f);
		}
		else if ( playController.GetType() == typeof(PlayController) ) {
			Invoke ("InitLocalGame", 1.0f);
					
		}
	
	}

	private void OnDestroy()
	{
	}
	
	
	/// <summary>
	/// Only the local player's minicards stay draggable; ownership is compared with LocalPlayerID,
	/// so the player ID passed in is not used.
	/// </summary>
	private void HandleTurnChangedEvent (Player.PLAYER_ID playerID)
	{
		foreach ( GameObject mini in ifMiniCards) {
			if ( mini.GetComponent<IfCard>().Card.Owner == game.LocalPlayerID ) {
				mini.GetComponent<UIButton>().isDraggable = true;
			}
			else {
				mini.GetComponent<UIButton>().isDraggable = false;
			}
		}


	}

	/// <summary>
	/// Builds an offline board from the single-player layout, or from NodeGrid layout 1 when none
	/// is set, then fills the intro view. The grid must exist before createGameObjects reads its
	/// nodes, and node objects must exist before SetupNodeGOs moves them.
	/// </summary>
	void InitLocalGame ()
	{
		string layout = SinglePlayerGame.GetLayout ();
		if ( layout == null) {
			layout = NodeGrid.GetLayout(1);
		}
		game.InitGrid(layout);
		createGameObjects();
		SetupNodeGOs(game.LocalPlayerID);
		game.InitGame ();	

		if (!SinglePlayerGame.gameStarted) {
			// this is a DUMMY rank/rating change data, since we don't call the server for offline games
			System.Random r = new System.Random ();
			// Index into the AI_NAMES enum, 0 to 9.
			int nick = r.Next(0, 10);
			int random = XPManager.Instance.currentLevel;
			int random2 = r.Next (1000, 1300);
			int random3 = r.Next (15, 35);
			int random4 = r.Next (3000, 4000);
			// Upper bound of Next is exclusive, so the multiplier is 2 or 3: for random3 = 20 the
			// rank change is 40 or 60.
			int random5 = random3 * r.Next (2, 4);

			// Picks the closest of five random levels in 1..149 to the player's level, starting
			// from 1000 so a sample usually replaces it. With player level 20 and samples 40, 12,
			// 90, 12 is kept (diff 8); ties keep the earlier sample.
			int level = 1000;
			for (int i=0; i<5; i++) {
				int temp = r.Next (1, 150);
				// if temp is closer to our player level:
				if (Mathf.Abs (temp - random) < Mathf.Abs (level - random)) {
					level = temp;
				}
			}
			
			InitPlayerData data = new InitPlayerData();
			data.rank = random4;
			data.rankChangeIfLost = random5;
			data.rankChangeIfWon = random5;
			data.ratingChangeIfLost = random3;
			data.ratingChangeIfWon = random3;

			gameOverScreen.OpponentData = data;

			MainSupport.opponentLevel = level;
			string name = ((GameConstants.AI_NAMES)nick).ToString();
			matchIntroView.BringIn(
				this.game.LocalPlayer.HeroCard.CardClass,
					MainSupport.playerNick, MainSupport.playerRating,
				this.game.OpposingPlayer.HeroCard.CardClass,
					name, random2, false);
		} else {
			// Campaign matches show the scenario's hero, name and level in place of generated
			// values.
			SinglePlayerGame instance = SinglePlayerGame.Instance;
			XPManager xpInstance = XPManager.Instance;
			EnemyScenario chosenEnemy = instance.chosenEnemy;
			
			matchIntroView.BringIn(
				this.game.LocalPlayer.HeroCard.CardClass, 
					MainSupport.playerNick, xpInstance.currentLevel,
				chosenEnemy.hero.CardClass, 
					chosenEnemy.GetScenarioName(), chosenEnemy.level, true);
		}
		
	}

	/// <summary>
	/// Builds the tutorial board from the scenario's layout; a missing layout is only logged and
	/// still passed to InitGrid.
	/// </summary>
	void InitTutorialGame()
	{
		string layout = TutorialScenario.GetLayout(TutorialManager.Instance.chosenEnemy.scenarioType);
		if ( layout == null) {
			Debug.Log ( "No tutorial layout!" );
		}
		game.InitGrid(layout);
		createGameObjects();
		SetupNodeGOs(game.LocalPlayerID);
		game.InitGame ();
		
		// tutorial games have no rank/rating change
		InitPlayerData data = new InitPlayerData();
		data.rank = 0;
		data.rankChangeIfLost = 0;
		data.rankChangeIfWon = 0;
		data.ratingChangeIfLost = 0;
		data.ratingChangeIfWon = 0;

		gameOverScreen.OpponentData = data;
		MainSupport.opponentLevel = 1;

		matchIntroView.BringIn ( this.game.LocalPlayer.HeroCard.CardClass, MainSupport.playerNick, MainSupport.playerRating, this.game.OpposingPlayer.HeroCard.CardClass, Translations.GetString ( TranslationID.AI_NAME0 ), 0, false);
		// Input stays locked until the tutorial UI, set up 0.8 s later, takes over.
		UIManager.instance.LockInput ();
		Invoke ( "DelayedTutorialUI", 0.8f );
		
	}

	void DelayedTutorialUI ()
	{
		TutorialUIController.Instance.SetTutorialUI();
	}
	
	/// <summary>
	/// Looks first among live minicards, then among those awaiting delayed destruction, so heal or
	/// strength effects can still reach a card that died mid-fight. Returns null when no match is
	/// found or an exception is logged.
	/// </summary>
	public IfMiniCard GetMiniCardWithID(int cardID)
	{
	  try {
        foreach (GameObject go in ifMiniCards) {
			IfMiniCard card = go.GetComponent<IfMiniCard>();
			if ( card != null  && card.Card != null && card.Card.CardID == cardID) {
        	    return card;
			}
		}

        foreach (GameObject go in toBeDestroyed) {
			IfMiniCard card = go.GetComponent<IfMiniCard>();
			if ( card != null  && card.Card != null && card.Card.CardID == cardID) {
        	    return card;
			}            
        }
      } catch (System.Exception ex) {
        Debug.LogError("Minicard not found");
        Debug.LogError(ex.Message + "\n" + ex.StackTrace);
      }
	  	return null;
	}
	
	
	/// <summary>
	/// Network callback: playerData[0] describes the local player and playerData[1] the opponent.
	/// Players and the random seed are set before the grid and InitGame, and polling starts only
	/// after the board exists.
	/// </summary>
	private void InitRemoteGame(string error, 
	                            InitPlayerData[] playerData, 
	                            Player.PLAYER_ID playerID, 
	                            int gridType, 
	                            int randomSeed,
	                            string boardLayout)
	{
		if (error == null ) {
			Debug.Log ( "Received player init message. Starting as player: " +
			           playerID.ToString() );
			
			InitPlayerData localPlayerData = playerData[0];
			RemotePlayer localPlayer = new RemotePlayer ( playerID, game, playController, localPlayerData.deckSize );
			game.SetPlayerForID(localPlayer, playerID);
			game.LocalPlayerID = playerID;
			localPlayer.SetHeroCardWithClass(localPlayerData.heroClass);
			
			InitPlayerData remotePlayerData = playerData[1];
			Player.PLAYER_ID opponentID = Game.OpponentOfPlayerID(playerID);
			RemotePlayer remotePlayer = new RemotePlayer ( opponentID, game, playController, remotePlayerData.deckSize );
			game.SetPlayerForID(remotePlayer, opponentID);
			remotePlayer.SetHeroCardWithClass(remotePlayerData.heroClass);

			game.RandomSeed = randomSeed;
			MainSupport.opponentLevel = remotePlayerData.level;
			gameOverScreen.UpdateDataSources(localPlayerData, remotePlayerData);
			matchIntroView.BringIn(localPlayerData.heroClass, localPlayerData.name, localPlayerData.rating, remotePlayerData.heroClass, remotePlayerData.name, remotePlayerData.rating, false);
			MainSupport.playerRating = localPlayerData.rating;
			game.InitGrid(boardLayout);
			createGameObjects();
			SetupNodeGOs(playerID);
			game.InitGame ();
					MessageCreator._StartPoll();
		}
		else
		{
			Debug.LogError ( error );
		}
	}

    void OnDisable()
    {
		// A fresh delegate over the same target and method compares equal, so these removals undo
		// the Awake subscriptions.
		Node.CardPlayedOnNodeEvent -=
			new System.Action<Card, Node>(CardPlayedOnNodeHandler);
		Creature.CreatureWasRemovedFromBoard -= HandleCreatureWasRemovedFromBoard;
		Card.CardDestroyedEvent -=
			new System.Action<Card>(CardDestroyedHandler);
		Creature.CreatureChangedClass -=
			new System.Action<Creature>(CardChangedClassHandler);
		Creature.CreatureWasHealed -=
			new System.Action<Creature, int>(CreatureWasHealedHandler);
		Creature.CreatureGotStrength -=
			new System.Action<Creature, int>(CreatureGotStrengthHandler);
		if ( Game.Instance != null ) {
			Game.Instance.TurnChangedEvent -= HandleTurnChangedEvent;
		}
		// Same condition as in Start, so ShowResources is removed only where it was added.
		if ( TutorialManager.GameStarted && playController.GetType() == typeof(PlayController) ) {
			TutorialUIController.ShowResourcesEvent -= ShowResources;
		}	
	}
	
	/// <summary>
	/// Builds a fixed 5x5 board in code: strongholds at (2,0) and (2,4), out-of-game corners,
	/// resource-1 tiles at (1,1), (3,1), (1,3) and (3,3), a resource-2 tile at (0,2), a deploy tile
	/// at (4,2) and normal nodes elsewhere.
	/// </summary>
	private void initGrid()
	{
			List<PlayerEffect> resourceTileP1 = new List<PlayerEffect>();
			PlayerEffect player1ResourceTile = new PlayerEffect();
			player1ResourceTile.type = PlayerEffect.TYPE.ADDITIVE;
			player1ResourceTile.pEffect = new PlayerStats(1, 1);
			resourceTileP1.Add(player1ResourceTile);
	
			List<PlayerEffect> resourceTileP2 = new List<PlayerEffect>();
			PlayerEffect player2ResourceTile = new PlayerEffect();
			player2ResourceTile.type = PlayerEffect.TYPE.ADDITIVE;
			player2ResourceTile.pEffect = new PlayerStats(2, 1);
			resourceTileP2.Add(player2ResourceTile);
			
			List<PlayerEffect> noResourceTile = new List<PlayerEffect>();
			PlayerEffect noResource = new PlayerEffect();
			noResource.type = PlayerEffect.TYPE.ADDITIVE;
			noResource.pEffect = new PlayerStats(0, 1);
			noResourceTile.Add(noResource);
	
			NodeStats shStats = new NodeStats();
			shStats.deployableForP1 = true;
			shStats.canTarget = false;
			shStats.controlledBy = Node.NodeOwner.P1;
			shStats.deployableForOwner = true;
	
			List<PlayerEffect> shEffect = new List<PlayerEffect>(resourceTileP2);
			shStats.type = NodeStats.NODE_TYPE.STRONGHOLD;
			Stronghold sh = new Stronghold(shStats, shEffect);
	
			// Flips the stats to the other player before building the second stronghold.
			shStats.SwapOwner();
			Stronghold sh2 = new Stronghold(shStats, shEffect);
	
			NodeStats naStats = new NodeStats();
			naStats.deployableForOwner = true;
			naStats.controlledBy = Node.NodeOwner.NEUTRAL;
			naStats.canTarget = true;
			naStats.type = NodeStats.NODE_TYPE.DEPLOY;
			
			NodeGrid grid = game.Grid;
			
			NodeStats normalStats = new NodeStats();
			normalStats.type = NodeStats.NODE_TYPE.NORMAL;
			normalStats.controlledBy = Node.NodeOwner.NEUTRAL;
			Node normalNode = new Node(normalStats, null);
	
			normalStats.type = NodeStats.NODE_TYPE.RESOURCE_1;
			Node normalNode2 = new Node(normalStats, resourceTileP1);
	
			normalStats.type = NodeStats.NODE_TYPE.RESOURCE_2;
			Node normalNode3 = new Node(normalStats, resourceTileP2);
			
			Node noResourceNode = new Node(naStats, noResourceTile);
			normalStats.outOfGame = true;
			Node nullNode = new Node(normalStats, null);
	
			grid.SetNode(0, 0, new Node(nullNode));
			grid.SetNode(1, 0, new Node(normalNode)); 
			grid.SetNode(2, 0, sh2); 
			grid.SetNode(3, 0, new Node(normalNode)); 
			grid.SetNode(4, 0, new Node(nullNode));
			grid.SetNode(0, 1, new Node(normalNode));
			grid.SetNode(1, 1, new Node(normalNode2));
			grid.SetNode(2, 1, new Node(normalNode)); 
			grid.SetNode(3, 1, new Node(normalNode2));
			grid.SetNode(4, 1, new Node(normalNode));
			grid.SetNode(0, 2, new Node(normalNode3));
			grid.SetNode(1, 2, new Node(normalNode)); 
			grid.SetNode(2, 2, new Node(normalNode)); 
			grid.SetNode(3, 2, new Node(normalNode));
			grid.SetNode(4, 2, new Node(noResourceNode));
			grid.SetNode(0, 3, new Node(normalNode));
			grid.SetNode(1, 3, new Node(normalNode2));
			grid.SetNode(2, 3, new Node(normalNode)); 
			grid.SetNode(3, 3, new Node(normalNode2));
			grid.SetNode(4, 3, new Node(normalNode));
			grid.SetNode(0, 4, new Node(nullNode));
			grid.SetNode(1, 4, new Node(normalNode)); 
			grid.SetNode(2, 4, sh); 
			grid.SetNode(3, 4, new Node(normalNode)); 
			grid.SetNode(4, 4, new Node(nullNode)); 
	}
	
	/// <summary>
	/// Lays node objects out row by row: i is the row and j the column passed to GetNode, x grows
	/// by width plus NODE_GAP and y falls by height plus NODE_GAP. With a width of 2 each column is
	/// 1.65 to the right. Out-of-game nodes are destroyed after the step is taken, so they leave
	/// holes in the layout.
	/// </summary>
	void createGameObjects()
	{
		bool outOfgame = true;
		Vector3 initPos = new Vector3(0, 0, 0);
        GameObject nodeGO;
        UIButton uiButton = null;
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				Node iNode = game.Grid.GetNode(j, i);
                    nodeGO = Instantiate(nodePrefab, initPos,
															 Quaternion.identity)
															 	as GameObject;
					
					nodeGO.transform.parent = nodeParent.transform;
					nodeGO.transform.localPosition = initPos;
					uiButton = nodeGO.GetComponent<UIButton>();
					
					IfNode ifNode = nodeGO.GetComponent<IfNode>();
					
                    NodeStats ns = iNode.GetPersistentStats() as NodeStats;
                        ifNode.SetNode(iNode);
                        ifNodes.Add(ifNode);
				                  
				        initPos.x += uiButton.width + NODE_GAP;
						if (ns.outOfGame == outOfgame){
							Destroy(nodeGO);
							ifNodes.Remove(ifNode);
						}
			}
					initPos.y -= uiButton.height + NODE_GAP;
			initPos.x = 0;
			buttonWidth = uiButton.width;
		}
	}
	
	/// <summary>
	/// For player 2 the same nodes are placed in reverse order, turning the board 180 degrees: node
	/// (4,4) goes to (0,0) and node (3,4) one step right of it. Player 1 keeps the
	/// createGameObjects layout.
	/// </summary>
	void SetupNodeGOs(Player.PLAYER_ID localPlayer)
	{

		if (localPlayer == Player.PLAYER_ID.P1)
			return;
		Vector3 pos = new Vector3(0, 0, 0);
		
		for (int i = 4; i >= 0; i--)
		{
			for (int j = 4; j >= 0; j--)
			{
				Node node = game.Grid.GetNode(j, i);
				// Holes have no IfNode, so their positions are skipped while the step still
				// advances.
				foreach (IfNode n in ifNodes)
					{
						if (n.node == node)
						{
							n.gameObject.transform.localPosition = pos;
						}
					}
				pos.x += buttonWidth + NODE_GAP;
			}
			pos.y -= buttonWidth + NODE_GAP;
			pos.x = 0;
		}
	}
	
	/// <summary>
	/// Finds the card's minicard by ID; if there is none, one is instantiated and the event counts
	/// as a deploy, otherwise as a move. During a fight, the card's move is queued and a newly
	/// deployed card is parked hidden in its node until ExecuteDelayed.
	/// </summary>
	private void CardPlayedOnNodeHandler(Card card, Node node)
	{
		bool createdCard = false;

        GameObject go = null;
		foreach (GameObject obj in ifMiniCards)
		{
			if (obj.GetComponent<IfCard>().Card.CardID == card.CardID)
			{
				go = obj;
			}
		}
		if (!go)
		{
			go = CardToPrefab.GetMiniCardInstance(card, true, true, true, false);
			ifMiniCards.Add(go);
			createdCard = true;
		}
		
		GameObject field = null;
		foreach (IfNode n in this.ifNodes)
		{
			if (n.node == node)
			{
				field = n.gameObject;
			}
		}
		if ( MainGameUIController.Instance.OngoingFight ) {
			DelayedMove dm;
			dm = new DelayedMove();
			dm.go = go;
			dm.parent = field;
			delayedMoves.Add(dm);
			if ( createdCard ) { // Card was deployed
				// Parented now but hidden, so ExecuteDelayed only has to reactivate it; its queued
				// move then tweens to the same slot.
				go.transform.parent = field.transform;
				go.transform.localPosition = miniCardLocalPosition;
				go.SetActiveRecursively(false);
				DelayedDeploy dd = new DelayedDeploy();
				dd.go = go;
				delayedDeploys.Add(dd);
			}
		}
		else  {
			if ( createdCard ) { // Card was deployed
				go.transform.parent = field.transform;
				go.transform.localPosition = miniCardLocalPosition;
				AudioManager.Instance.PlaySfx(SFX.PlayUnitCard);
			}
			else { // Card was moved
				StartCoroutine(MoveCreatureToNode(go, field));
			}	
		}		
	}
	
	/// <summary>
	/// Matches the card by reference. During a fight the object is only queued and made
	/// undraggable; otherwise it fades and is destroyed once the fade ends.
	/// </summary>
	private void CardDestroyedHandler(Card card)
	{
		foreach (GameObject go in ifMiniCards) {
			IfCard ifCard = go.GetComponent<IfCard>();
			if (ifCard.Card == card) {
				if ( MainGameUIController.Instance.OngoingFight ) {
					toBeDestroyed.Add(go);
					AutoSpriteControlBase sprite = go.GetComponent<AutoSpriteControlBase>();
					if (sprite != null) {
						sprite.CancelDrag();
						sprite.IsDraggable = false;
					}
				}
				else {
					iTweenHelper.FadeOutGameObject( go, destroyedUnitFadeOutTime, 0 );
					Destroy (go, destroyedUnitFadeOutTime);
					AudioManager.Instance.PlaySfx(SFX.DestroyUnit);
					AutoSpriteControlBase sprite = go.GetComponent<AutoSpriteControlBase>();
					if (sprite != null) {
						sprite.CancelDrag();
						sprite.IsDraggable = false;
					}
				}
				ifMiniCards.Remove(go);
				// Leaving the loop right after Remove is needed, because continuing to enumerate a
				// modified List throws.
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows the damage number on the creature's minicard, found by card ID.
	/// </summary>
	private void CreatureTookDamageHandler(Creature critter, int points)
	{
		IfMiniCard card = GetMiniCardWithID(critter.CardID);
		card.DisplayDamage(points);
	}


	
	private void CreatureWasHealedHandler(Creature critter, int points)
	{
		IfMiniCard card = GetMiniCardWithID(critter.CardID);
		if (card != null)
		{
			card.DisplayHeal(points);
		}
	}
	
	private void CreatureGotStrengthHandler(Creature critter, int points)
	{
		IfMiniCard card = GetMiniCardWithID(critter.CardID);
		if (card != null)
		{
			card.DisplayStrength(points);
		}
	}
	
	/// <summary>
	/// Rebuilds the minicard for the new class: removing the old one from ifMiniCards first makes
	/// the play handler miss the lookup and instantiate a fresh minicard on the same host node.
	/// </summary>
	private void CardChangedClassHandler(Creature critter)
	{
		this.HandleCreatureWasRemovedFromBoard (critter);
		this.CardPlayedOnNodeHandler ( critter, critter.HostNode);
	}
	
	/// <summary>
	/// Removed from the list before the fade, so later lookups by card ID do not return the fading
	/// object. Unlike destruction, this is never deferred for a fight.
	/// </summary>
	private void HandleCreatureWasRemovedFromBoard(Creature critter)
	{
		IfMiniCard card = GetMiniCardWithID(critter.CardID);
		ifMiniCards.Remove(card.gameObject);
		iTweenHelper.FadeOutGameObject( card.gameObject, destroyedUnitFadeOutTime, 0 );
		Destroy (card.gameObject, destroyedUnitFadeOutTime);
			AutoSpriteControlBase sprite = card.GetComponent<AutoSpriteControlBase>();
			if (sprite != null) {
				sprite.CancelDrag();
				sprite.IsDraggable = false;
			}
		Debug.Log ( "Card removed from board (not destroyed)." ); 
	}

	/// <summary>
	/// Replays what was queued during a fight, in order: destruction of dead cards, move tweens,
	/// then reactivation of deployed cards. All three queues are empty afterwards.
	/// </summary>
	public void ExecuteDelayed ()
	{
		foreach ( GameObject go in toBeDestroyed ) {
			AudioManager.Instance.PlaySfx(SFX.DestroyUnit);
			iTweenHelper.FadeOutGameObject( go, destroyedUnitFadeOutTime, 0 );
			Destroy (go, destroyedUnitFadeOutTime);
			AutoSpriteControlBase sprite = go.GetComponent<AutoSpriteControlBase>();
			if (sprite != null) {
				sprite.CancelDrag();
				sprite.IsDraggable = false;
			}
		}
		toBeDestroyed.Clear ();
		foreach ( DelayedMove dm in delayedMoves ) {
			StartCoroutine(MoveCreatureToNode(dm.go, dm.parent));
		}
		foreach ( DelayedDeploy dd in delayedDeploys ) {
			dd.go.SetActiveRecursively(true);
		}
		delayedMoves.Clear();
		delayedDeploys.Clear();
	}

	/// <summary>
	/// Setting the parent keeps the world position, so the local tween to miniCardLocalPosition
	/// slides the card from where it was into the node's slot. The flag and dragging are restored
	/// after 0.6 s, 0.1 s after the 0.5 s tween ends.
	/// </summary>
	IEnumerator MoveCreatureToNode(GameObject critter, GameObject node)
	{
		MainGameUIController.Instance.OngoingAnimation = true;
		AudioManager.Instance.PlaySfx(SFX.MoveUnit);
		critter.transform.parent = node.transform;
		AutoSpriteControlBase spriteBase = critter.GetComponent<AutoSpriteControlBase>();
		spriteBase.IsDraggable = false;
		iTween.MoveTo (critter, iTween.Hash ( 
				"position", miniCardLocalPosition, 
				"islocal", true, 
				"time", 0.5f, 
				"easetype", iTween.EaseType.easeOutSine ));
		yield return new WaitForSeconds(0.6f);
		spriteBase.IsDraggable = true;
		MainGameUIController.Instance.OngoingAnimation = false;
	}

	/// <summary>
	/// Slot -1 means no deck, which is only valid when onlineAI reads the last chosen deck.
	/// </summary>
	public static void StartOfflineGame ( bool onlineAI )
	{
			StartOfflineGame( onlineAI, -1);
	}
	
	/// <summary>
	/// Builds a LOCAL_AI game with a human P1 and an AIOpponent at level 15, then switches to the
	/// main game state. Online AI uses the last saved deck and gets no opponent hero or deck here;
	/// campaign play takes hero, level and deck from the chosen scenario.
	/// </summary>
	public static void StartOfflineGame(bool onlineAI, int deckSlot)
	{
		Game game = new Game(null, null, Game.GameType.LOCAL_AI);
		PlayController playController = new PlayController(game);

		Player.PLAYER_ID humanPlayer = Player.PLAYER_ID.P1;
		Player.PLAYER_ID humanPlayerOpponent = Game.OpponentOfPlayerID(humanPlayer);
		
		Player player = new Player(humanPlayer, game, playController);
		AIOpponent opponent = new AIOpponent( humanPlayerOpponent, game, playController );
		opponent.SetLevel(15);
		
		if ( onlineAI ) {
			deckSlot = SaveManager.GetLastChosenDeck();
		}
		if ( deckSlot < 0 ) {
			throw new System.Exception ( "No deck chosen" );
		}
		
		DeckData deck = CardStorage.Instance.GetDeck ( deckSlot );
		player.SetHeroCardWithClass ( (int)deck.heroId );
		
		List<Deck.CardInfo> cardList = new List<Deck.CardInfo>();
		// Each deck entry expands into count copies: class 7 with count 2 adds two CardInfo
		// entries.
		foreach (CardCountData cardCD in deck.cards) {
			for (int i = 0;i < cardCD.count;i++) {
				Deck.CardInfo cardInfo = new Deck.CardInfo(cardCD.cardClass);
				cardList.Add(cardInfo);
			}
		}
		
		player.InitDeck ( cardList );
		
		if ( !onlineAI ) {
			EnemyScenario chosenEnemy = SinglePlayerGame.Instance.chosenEnemy;
			int heroClass = chosenEnemy.hero.CardClass;
			int starRating = chosenEnemy.starRating;
			
			List<Deck.CardInfo> enemyCardList = CardManager.GetSingleplayerAIDeck( heroClass, starRating );

			opponent.SetLevel(chosenEnemy.level);
			MainSupport.opponentLevel = chosenEnemy.level;
			opponent.SetHeroCardWithClass(heroClass);
			opponent.InitDeck(enemyCardList);
		}
			
		game.SetPlayerForID(player, humanPlayer);
		game.SetPlayerForID(opponent, humanPlayerOpponent);
		game.LocalPlayerID = humanPlayer;
		
		StateMachine.ChangeState(STATES.MainGame);
	}

	/// <summary>
	/// The first three tutorials use a TutorialOpponent and later ones an AIOpponent at level 15,
	/// so exactly one of opponent and opponent2 is set. Slots up to 3 use the tutorial player deck,
	/// and slots 1 to 3 also set a fixed hero class; higher slots use the first stored deck.
	/// </summary>
	public static void StartTutorialGame( int deckSlot, int aiDeckSlot )
	{
		Game game = new Game(null, null, Game.GameType.TUTORIAL );
		PlayController playController = new PlayController(game);
		Player.PLAYER_ID humanPlayer = Player.PLAYER_ID.P1;
		Player.PLAYER_ID computerPlayer = Game.OpponentOfPlayerID(humanPlayer);
		
		Player player = new Player(humanPlayer, game, playController);
		TutorialOpponent opponent = null;
		AIOpponent opponent2 = null;

		if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
		{
			opponent = new TutorialOpponent( computerPlayer, game, playController );
		}
		else
		{
			opponent2 = new AIOpponent( computerPlayer, game, playController );
			opponent2.SetLevel(15);
		}
		
		if ( deckSlot < 0 ) {
			throw new System.Exception ( "No deck chosen" );
		}

		List<Deck.CardInfo> cardList = new List<Deck.CardInfo>();
		DeckData deck = null;

		if ( deckSlot <= 3 )
		{
			cardList = SinglePlayerDecks.GetTutorialPlayerDeck( (int) TutorialManager.Instance.CurrentTutorial );

			if ( deckSlot == 1 )
			{
				player.SetHeroCardWithClass(62);
			}
			else if ( deckSlot == 2 )
			{
				player.SetHeroCardWithClass(13 );
			}
			else if ( deckSlot == 3 )
			{
				player.SetHeroCardWithClass(50);
			}
		}
		else
		{
			List<DeckData> decks = CardStorage.Instance.GetDeckList ();
			deck = decks[0];
			player.SetHeroCardWithClass ( (int)deck.heroId );
		
			foreach (CardCountData cardCD in deck.cards) 
			{
				for (int i = 0;i < cardCD.count;i++) {
					Deck.CardInfo cardInfo = new Deck.CardInfo(cardCD.cardClass);
					cardList.Add(cardInfo);
				}
			}
		}

		// DontShuffle keeps the deck order, so the tutorial's scripted draws happen as planned.
		if ( TutorialHandler.Instance.DontShuffle ) {
				player.InitDeckWithoutShuffle ( cardList );
		} else {
				player.InitDeck ( cardList );
		}
		
		List<Deck.CardInfo> enemyCardList = null;
		switch ( TutorialManager.Instance.chosenEnemy.scenarioType )
		{
			case TutorialScenario.TutorialScenarioType.RULES_1:
				enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 1 );
				break;
			
			case TutorialScenario.TutorialScenarioType.RULES_2:
				enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 2 );
				break;

			case TutorialScenario.TutorialScenarioType.RULES_3:
				enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 3 );
				break;
			
			case TutorialScenario.TutorialScenarioType.AI_STARTER:
				// The player's hero id chooses the AI deck and swaps the scenario's opponent hero.
				// A hero id in neither list leaves enemyCardList null.
				if ( deck.heroId == 65 || deck.heroId == 47 || deck.heroId == 50 || deck.heroId == 79 || deck.heroId == 102 || deck.heroId == 141 || deck.heroId == 142 || deck.heroId == 151 || deck.heroId == 152 )  {
						enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 5 );
						TutorialManager.Instance.chosenEnemy.hero = (CardManager.GetCopyOfCard(13)) as Hero;
				}
					
				if ( deck.heroId == 13
					|| deck.heroId == 62
					|| deck.heroId == 2
					|| deck.heroId == 92
					|| deck.heroId == 101 ) {
					enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 4 );
					TutorialManager.Instance.chosenEnemy.hero = (CardManager.GetCopyOfCard(79)) as Hero;
				}
				break;
				
			case TutorialScenario.TutorialScenarioType.AI_CUSTOM:
				if ( deck.heroId == 65 || deck.heroId == 47 || deck.heroId == 50 || deck.heroId == 79 || deck.heroId == 102 || deck.heroId == 141 || deck.heroId == 142 || deck.heroId == 151 || deck.heroId == 152 ) 
				{
					enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 7 );
					TutorialManager.Instance.chosenEnemy.hero = (CardManager.GetCopyOfCard(13)) as Hero;
				}
						
				if ( deck.heroId == 13 || deck.heroId == 62 || deck.heroId == 2 || deck.heroId == 92 || deck.heroId == 101 )
				{
					enemyCardList = SinglePlayerDecks.GetTutorialAIDeck ( 6 );
					TutorialManager.Instance.chosenEnemy.hero = (CardManager.GetCopyOfCard(79)) as Hero;
				}
				break;

			default: throw new System.Exception ( "Invalid tutorial scenario type for cards" );
		}

		// Read after the switch so the swapped hero is used.
		TutorialScenario chosenEnemy = TutorialManager.Instance.chosenEnemy;
		int heroClass = chosenEnemy.hero.CardClass;

		MainSupport.opponentLevel = 1;
		
		if ( opponent2 != null ) {
				opponent2.SetHeroCardWithClass(heroClass);
				if ( TutorialHandler.Instance.DontShuffle ) {
						opponent2.InitDeckWithoutShuffle ( enemyCardList );
				} else {
						opponent2.InitDeck ( enemyCardList );
				}
				game.SetPlayerForID(opponent2, computerPlayer);
		}
		if ( opponent != null ) {
						opponent.SetHeroCardWithClass(heroClass);
						if ( TutorialHandler.Instance.DontShuffle ) {
							opponent.InitDeckWithoutShuffle ( enemyCardList );
						} else {
							opponent.InitDeck ( enemyCardList );
						}
						game.SetPlayerForID(opponent, computerPlayer);
		}
		game.SetPlayerForID(player, humanPlayer);
		game.LocalPlayerID = humanPlayer;
		
		StateMachine.ChangeState(STATES.MainGame);
	}
	
	/// <summary>
	/// Unhides the resource indicator on each minicard's stat table. The null test skips minicards
	/// Unity has already destroyed.
	/// </summary>
	private void ShowResources() 
	{
		foreach (GameObject go in ifMiniCards) 
		{
			if ( go != null ) {
				go.transform.FindChild ("CardStatIndicatorTable(Clone)").FindChild("Resource").GetComponentInChildren<PackedSprite>().Hide(false);

			}
		}
	}

	/// <summary>
	/// A minicard and the node object it must tween into once the fight ends.
	/// </summary>
	private struct DelayedMove
	{
		public GameObject go;
		public GameObject parent;
	}
	/// <summary>
	/// A minicard parked hidden in its node until ExecuteDelayed reactivates it.
	/// </summary>
	private struct DelayedDeploy
	{
		public GameObject go;
		public GameObject parent;
	}
}
