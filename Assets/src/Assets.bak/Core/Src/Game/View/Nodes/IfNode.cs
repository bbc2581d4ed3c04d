/*
 * Shows one board node and reacts to the player. SetNode finds the child sprites and highlight
 * components, and it must run before Start, because Start makes the base image transparent. Start
 * subscribes to UI mode, match intro and tutorial particle events, and OnDisable unsubscribes from
 * them. Every FixedUpdate sets the base and resource-number animation frames from the node's type
 * and controller. HandleUIModeChanged lights up the node when it is a valid target in the new
 * mode. Drops and clicks on the node go to the play and UI controllers.
 */
using System;
using UnityEngine;
using GarbeRio.GameEngine;

public class IfNode: MonoBehaviour
{
	/// <summary>
	/// Game-logic node this view shows; SetNode assigns it, and every other method reads it.
	/// </summary>
	public Node node;
	public GameObject testEffect;
	/// <summary>
	/// Offset the intro animation first subtracts and then tweens back, so the node ends where it
	/// started.
	/// </summary>
	public Vector3 startMotionDistance;
	public float startMotionTime;
	public float startFadeInTime;
	
	private PackedSprite baseImage;
	private IfTargeting movementTargeting;
	private PackedSprite resourceNumber;
	private PackedSprite shadow;
	private IfTargeting spellTargeting;
	private IfUnitChosen unitChosen;

	/// <summary>
	/// Set only when Start subscribed to the tutorial events, so OnDisable removes exactly the
	/// handlers it added.
	/// </summary>
	private bool isTutorial = false;

	void Start()
	{
		if (TutorialManager.GameStarted)
		{
			TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;

			isTutorial = true;
		}

		MainGameUIController.UIModeChanged += HandleUIModeChanged;
		MatchIntroView.matchIntroViewShown += GameStartAnimation;

		// The node stays invisible until GameStartAnimation fades it in after the match intro.
		baseImage.SetColor(Color.clear);
	}
	
	void OnDisable()
	{
		if (isTutorial)
		{
			TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;

			isTutorial = false;
		}

		MainGameUIController.UIModeChanged -= HandleUIModeChanged;
		MatchIntroView.matchIntroViewShown -= GameStartAnimation;
	}
	
	/// <summary>
	/// Handles only the post-drop event for dragged cards. Success means the drag object is marked
	/// handled and every selection is cleared. A failed play or a card of another type leaves the
	/// drop unhandled.
	/// </summary>
	public void OnEZDragDrop(EZDragDropParams parms)
	{
		if(parms.evt == EZDragDropEvent.POST_DROP)
		{
			IfCard card = parms.dragObj.gameObject.GetComponent<IfCard>();
			if(card != null)
			{
				Boolean result = false;
				Card logicCard = card.Card;
				if(logicCard is Creature)
				{
					// A creature that is the selected card's chosen sacrifice completes that
					// card's ability with this node as its target. Any other creature is deployed
					// here.
					if(MainGameUIController.Instance.SelectedCard() != null && MainGameUIController.Instance.SelectedCard().Ability != null && MainGameUIController.Instance.SelectedCard().Ability.chosenSacrifice != null && logicCard == MainGameUIController.Instance.SelectedCard().Ability.chosenSacrifice)
					{
						result = PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, MainGameUIController.Instance.SelectedCard(), node);
					}
					else
					{
						result = MainGameUIController.Instance.PlayCreatureTo(node);
					}
				}
				else if(logicCard is Spell)
				{
					result = PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, logicCard, node);
				}
				if(result){
					(parms.dragObj as IEZDragDrop).DropHandled = true;
					MainGameUIController.Instance.DeselectAll();
				}
			}
		}
	}
	
	/// <summary>
	/// Jumps the node back by startMotionDistance, then fades it in and tweens it forward again.
	/// The delay grows with the node's distance to the nearer stronghold. For example, a node 3
	/// steps from player 0's stronghold and 1 step from player 1's gets distance 1, so a 0.2 s
	/// delay, and the board seems to spread out from the strongholds.
	/// </summary>
	private void GameStartAnimation()
	{
		Vector3 moveVector = startMotionDistance;
		// Negating the offset puts the node at start minus offset, so the MoveBy below brings it
		// back to its placed position.
		moveVector.Scale(new Vector3(-1f, -1f, -1f));
		this.gameObject.transform.Translate(moveVector);
		int myDistance = node.Grid.GetDistanceBetweenNodes(node, Game.Instance.Players[0].Stronghold);
		int opponentDistance = node.Grid.GetDistanceBetweenNodes(node, Game.Instance.Players[1].Stronghold);
		int distance = myDistance;
		if (opponentDistance < myDistance)
		{
			distance = opponentDistance;
		}
		iTweenHelper.FadeInGameObject(baseImage.gameObject, startFadeInTime, distance*0.2f);
		iTweenHelper.FadeInGameObject(shadow.gameObject, startFadeInTime, distance*0.2f);
		iTweenHelper.FadeInGameObject(resourceNumber.gameObject, startFadeInTime, distance*0.2f);
		iTween.MoveBy(this.gameObject, iTween.Hash("amount", startMotionDistance, "time", startMotionTime, "delay", distance*0.2f, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Finds the children by exact name; a missing or renamed child throws here.
	/// </summary>
	public void SetNode(Node n)
	{
		baseImage = this.gameObject.transform.FindChild("Base image").gameObject.GetComponent<PackedSprite>();
		movementTargeting = this.gameObject.transform.FindChild ("Movement targeting").gameObject.GetComponent<IfTargeting>();
		spellTargeting = this.gameObject.transform.FindChild ("Spell targeting").gameObject.GetComponent<IfTargeting>();
		resourceNumber = this.gameObject.transform.FindChild ("Resource number").gameObject.GetComponent<PackedSprite>();
		shadow = this.gameObject.transform.FindChild("Shadow").gameObject.GetComponent<PackedSprite>();
		unitChosen = this.gameObject.transform.FindChild("Unit chosen").gameObject.GetComponent<IfUnitChosen>();
		node = n;

		if (CHEATS.DisableNodeGridShadows)
		{
			// Destroys only the PackedSprite component, not the Shadow object.
			Destroy(shadow);
		}
	}
	
	private void HandleUIModeChanged (MainGameUIController.UI_MODE newMode,MainGameUIController.UI_MODE oldMode)
	{
		// Clears every highlight first, so only the new mode's highlights remain.
		this.turnOffEffects();
		Creature card;
		// While a tutorial runs, CARD_INSPECT and UNIT_DEPLOY use the tutorial controller's target
		// rules and return. Other modes fall through to the normal rules below.
		if (TutorialManager.GameStarted)
		{
			switch(newMode)
			{
			case MainGameUIController.UI_MODE.CARD_INSPECT:
				card = MainGameUIController.Instance.SelectedCard() as Creature;
				if (TutorialUIController.Instance.IsValidMovementTargetForCreature(node))
				{
					movementTargeting.StartAnimation();
				}
				else if (node.Card != null)
				{
					if (card == node.Card)
					{
						unitChosen.StartAnimation();
					}
				}
				return;
			case MainGameUIController.UI_MODE.UNIT_DEPLOY:
				card = MainGameUIController.Instance.SelectedCard() as Creature;
				if (node.Card == null && Customization.CanHandCardBePlayed(Game.Instance, card, Game.Instance.PlayerIDWithTurn) && TutorialUIController.Instance.CanDeployToNode(Game.Instance.PlayerIDWithTurn, card, node))
				{
					movementTargeting.StartAnimation();
				}
				return;
			}
		}
		// Node-selection modes highlight the node only when the current ability card may target it
		// on behalf of the card's owner.
		switch(newMode)
		{
		case MainGameUIController.UI_MODE.NEUTRAL_NODE_SELECTION:
		case MainGameUIController.UI_MODE.FRIENDLY_NODE_SELECTION:
		case MainGameUIController.UI_MODE.ALL_FRIENDLY_NODES_SELECTION:
		case MainGameUIController.UI_MODE.ANY_NODE_SELECTION:
			Card abilityCard = MainGameUIController.Instance.AbilityCard;
			if(!Customization.ValidateAbilityTarget(Game.Instance, abilityCard.Owner, abilityCard, node))
			{
				break;
			}
			movementTargeting.StartAnimation();
			break;
		case MainGameUIController.UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION:
		case MainGameUIController.UI_MODE.ADJACENT_EMPTY_NODE:
			Card abilityCard1 = MainGameUIController.Instance.AbilityCard;
			if (!Customization.ValidateAbilityTarget(Game.Instance, abilityCard1.Owner, abilityCard1, node))
			{
				break;
			}
			movementTargeting.StartAnimation();
			break;
		// Inspecting the local player's creature highlights the nodes it can enter. The node
		// holding that creature gets the unit-chosen effect. Opponent creatures and non-creatures
		// highlight nothing.
		case MainGameUIController.UI_MODE.CARD_INSPECT:
			Card card1 = MainGameUIController.Instance.SelectedCard();
			Creature creature = card1 as Creature;
			if (creature == null)
			{
				break;
			}
			if (creature.Owner != Game.Instance.LocalPlayerID)
			{
				break;
			}
			if(Customization.CanEnterNode(creature, node))
			{
				movementTargeting.StartAnimation();
			}
			else if (card1 == node.Card)
			{
				unitChosen.StartAnimation();
			}
			break;
		// Deploy mode highlights only empty nodes, and only if the selected creature is playable
		// and deployable here for the player whose turn it is.
		case MainGameUIController.UI_MODE.UNIT_DEPLOY:
			Creature creature1 = MainGameUIController.Instance.SelectedCard() as Creature;
			if (node.Card == null && Customization.CanHandCardBePlayed(Game.Instance, creature1, Game.Instance.PlayerIDWithTurn) && Customization.CanDeployToNode(Game.Instance.PlayerIDWithTurn, creature1, node))
			{
				movementTargeting.StartAnimation();
			}
			break;
		}
	}
	
	/// <summary>
	/// Refreshes the node's look every physics step from its active stats, except during a fight or
	/// while AIExtensions blocks events.
	/// </summary>
	void FixedUpdate()
	{
		if (MainGameUIController.Instance.OngoingFight)
		{
			return;
		}
		if(!AIExtensions.OkToFireEvents())
		{
			return;
		}
		Player.PLAYER_ID humanPlayer = Game.Instance.LocalPlayerID;;
		if(Game.Instance.Type == Game.GAME_TYPE.AI_TUTORIAL)
		{
			// In the AI tutorial, P1 is always treated as the human side for the colouring below.
			humanPlayer = Player.PLAYER_ID.P1;
		}
		NodeStats nodeStats = node.GetActiveStats() as NodeStats;
		string animPrefix = string.Empty;
		string nodeAnimation = "Normal";
		// Stays null when the node type matches no case, and then the resource number is left
		// untouched.
		int? resourceAnim = null;
		if(nodeStats.type != null)
		{
			switch(nodeStats.type)
			{
			case NodeStats.NODE_TYPE.CARDS_1:
				nodeAnimation = "Card";
				animPrefix = "Card";
				resourceAnim = 0;
				break;
			case NodeStats.NODE_TYPE.CARDS_2:
				nodeAnimation = "Card";
				animPrefix = "Card";
				resourceAnim = 1;
				break;
			case NodeStats.NODE_TYPE.DEPLOY:
				nodeAnimation = "Deployment";
				animPrefix = "Deployment";
				resourceAnim = 0;
				break;
			case NodeStats.NODE_TYPE.RESOURCE_1:
				nodeAnimation = "Resource";
				animPrefix = "Resource";
				resourceAnim = 0;
				break;
			case NodeStats.NODE_TYPE.RESOURCE_2:
				nodeAnimation = "Resource";
				animPrefix = "Resource";
				resourceAnim = 1;
				break;
			// Strongholds use their own base animation but share the resource-number animations.
			// For example, a stronghold held by the opponent plays "Stronghold" frame 1 and
			// "Resource_conquered" frame 1.
			case NodeStats.NODE_TYPE.STRONGHOLD:
				nodeAnimation = "Stronghold";
				animPrefix = "Resource";
				resourceAnim = 1;
				break;
			}
		}
		if(nodeStats.controlledBy == Node.NodeOwner.NEUTRAL)
		{
			animPrefix += "_" + "neutral";
			baseImage.PlayAnim(nodeAnimation, 2);
		}
		else if(nodeStats.controlledBy == (Node.NodeOwner)humanPlayer)
		{
			animPrefix += "_" + "conquered";
			baseImage.PlayAnim(nodeAnimation, 0);
		}
		else
		{
			animPrefix +=  "_" + "conquered";
			baseImage.PlayAnim(nodeAnimation, 1);
		}
		// Each animation is paused at once, so it only shows a chosen still frame: 2 for neutral,
		// 0 for the human's nodes and 1 for the opponent's.
		baseImage.PauseAnim();
		// Shows the resource number outside tutorials, or in any tutorial step other than RULES_1.
		if((!TutorialManager.GameStarted && resourceAnim.HasValue) || (resourceAnim.HasValue && TutorialManager.Instance.CurrentTutorial != TutorialManager.TutorialProgress.RULES_1))
		{
			resourceNumber.PlayAnim(animPrefix, resourceAnim.Value);
			resourceNumber.PauseAnim();
			resourceNumber.Hide(false);
		}
	}
	
	/// <summary>
	/// Stops all three highlight components, including spellTargeting, whether or not each one is
	/// running.
	/// </summary>
	private void turnOffEffects()
	{
		spellTargeting.StopAnimation();
		movementTargeting.StopAnimation();
		unitChosen.StopAnimation();
	}
	
	/// <summary>
	/// When the UI controller does not accept the node selection, the click shows a tip about the
	/// node's type instead, if tips are enabled. Card nodes show no tip.
	/// </summary>
	public void Click()
	{
		Boolean worked = MainGameUIController.Instance.SelectNode(node);
		if (!worked)
		{
			NodeStats activeStat = node.GetActiveStats() as NodeStats;
			
			if (activeStat.type != null)
			{
				switch(activeStat.type)
				{
				case NodeStats.NODE_TYPE.CARDS_1:
				case NodeStats.NODE_TYPE.CARDS_2:
					break;
				case NodeStats.NODE_TYPE.DEPLOY:
					if (SaveManager.GetShowTips())
					{
						Tip._CreateTip (Tip.TIP_ID.DEPLOYMENT_LOCATION, transform.position);
					}
					break;
				case NodeStats.NODE_TYPE.RESOURCE_1:
				case NodeStats.NODE_TYPE.RESOURCE_2:
					if (SaveManager.GetShowTips())
					{
						Tip._CreateTip (Tip.TIP_ID.RESOURCE_LOCATION, transform.position);
					}
					break;
				case NodeStats.NODE_TYPE.STRONGHOLD:
					if (SaveManager.GetShowTips())
					{
						// Picks the stronghold tip by comparing the node's owner, cast to a player
						// ID, with the local player.
						if((Player.PLAYER_ID)Customization.NodeOwner(node) == Game.Instance.LocalPlayerID)
						{
							Tip._CreateTip (Tip.TIP_ID.STRONGHOLD_PLAYER, transform.position);
						}
						else
						{
							Tip._CreateTip (Tip.TIP_ID.STRONGHOLD_OPPONENT, transform.position);
						}
					}
					break;
				}
			}
		}
		
	}

	/// <summary>
	/// These handlers hang on static events, so Unity's overloaded null test catches calls that
	/// come after this component is destroyed.
	/// </summary>
	private void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		if (this == null)
			return;

		if (particle == TutorialParticles.PARTICLE.NODE_RESOURCE)
		{
			if (transform == null || gameObject == null)
				return;

			NodeStats nodeStats = node.GetActiveStats() as NodeStats;

			if (nodeStats.type != NodeStats.NODE_TYPE.RESOURCE_1 && nodeStats.type != NodeStats.NODE_TYPE.RESOURCE_2)
				return;

			// Instantiate names the copy with a "(Clone)" suffix, so this lookup finds particles
			// that are already attached and prevents a duplicate.
			if (transform.FindChild("TutorialParticles(Clone)") != null)
				return;

			// The particles are placed at the resource number's local position as this node's
			// child, so they move with the node.
			GameObject targeting = transform.FindChild("Resource number").gameObject; 
			GameObject particles = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
		    
			TutorialParticles.SetupParticles(particles.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.NODE_RESOURCE);
			
			particles.transform.parent = this.transform;
			Vector3 localP = targeting.transform.localPosition;
			localP.z += 0.1f; //To be in front of the node, both for tutorial and ingame
			particles.transform.localPosition = localP;
		}

		// Runs only for stronghold nodes; otherwise it follows the same steps as the resource
		// branch above.
		if (particle == TutorialParticles.PARTICLE.NODE_STRONGHOLD)
		{
			if (transform == null || gameObject == null)
				return;

			NodeStats nodeStats = node.GetActiveStats() as NodeStats;

			if (nodeStats.type != NodeStats.NODE_TYPE.STRONGHOLD)
				return;

			if (transform.FindChild("TutorialParticles(Clone)") != null)
				return;

			GameObject targeting = transform.FindChild("Resource number").gameObject; 
			GameObject particles = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
		    
			TutorialParticles.SetupParticles(particles.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.NODE_RESOURCE);
			
			particles.transform.parent = this.transform;
			Vector3 localP = targeting.transform.localPosition;
			localP.z += 0.1f; //To be in front of the node, both for tutorial and ingame
			particles.transform.localPosition = localP;
		}
	}

	/// <summary>
	/// Stops and destroys the particle clone, but only on nodes whose type matches the requested
	/// particle kind.
	/// </summary>
	private void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		if (this == null)
			return;

		if (particle == TutorialParticles.PARTICLE.NODE_RESOURCE)
		{
			NodeStats nodeStats = node.GetActiveStats() as NodeStats;
			
			if (nodeStats.type != NodeStats.NODE_TYPE.RESOURCE_1 && nodeStats.type != NodeStats.NODE_TYPE.RESOURCE_2)
				return;

			Transform particleTransform = null;
			if (transform != null)
				particleTransform = transform.FindChild("TutorialParticles(Clone)");
			if (particleTransform != null && particleTransform.gameObject != null)
			{
				// The particle system is stopped before the object is destroyed.
				particleTransform.GetComponentInChildren<ParticleSystem>().Stop();
				GameObject.Destroy(particleTransform.gameObject);
			}
		}
		if (particle == TutorialParticles.PARTICLE.NODE_STRONGHOLD)
		{
			NodeStats nodeStats = node.GetActiveStats() as NodeStats;
			
			if (nodeStats.type != NodeStats.NODE_TYPE.STRONGHOLD)
				return;

			Transform particleTransform = null;
			if (transform != null)
				particleTransform = transform.FindChild("TutorialParticles(Clone)");
			if (particleTransform != null && particleTransform.gameObject != null)
			{
				particleTransform.GetComponentInChildren<ParticleSystem>().Stop();
				GameObject.Destroy(particleTransform.gameObject);
			}
		}
	}
}	
