/*
 * Moves the creature that owns this ability onto a single chosen friendly node. The node effect
 * marks only empty nodes as choosable. When the owning card is a Spell and there is no trigger,
 * the card is first taken out of its owner's hand.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_MoveUnitToConqueredNode : Ability
	{
		public Ability_MoveUnitToConqueredNode (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
			
			nEffect = new NodeEffect();
			nEffect.onlyEmptyNodes = true;
			
			// The friendly-node target type and the empty-node flag describe which nodes may be
			// chosen; ActivateNodeAbility itself does not check either condition again.
			targetType = Ability.TARGET.FRIENDLY_NODE;
		}
		
		public Ability_MoveUnitToConqueredNode (Ability_MoveUnitToConqueredNode c) : base(c) {		
		}
		
		//**********************************************
		//  This ability moves one of your units to any friendly node.
		//  E.g. "Move unit Deckard Cain to target conquered node".
		//       Chosen node must be empty.
		//**********************************************	
		
		public override bool ActivateNodeAbility(List<Node> targetObjects)
		{
			// Exactly one node is required; a null list or any other count returns false and
			// changes nothing.
			if(targetObjects == null || targetObjects.Count != 1)
			{
				return false;
			}
			Creature targetCreature;
			if(card is Spell){
				if(!trigger.HasValue){
					card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
				}
			}
			
			targetCreature = card as Creature;
			targetCreature.HostNode = targetObjects[0];
			// The Customization hook is told of the move only after HostNode has been assigned, so
			// it receives the node just set.
			Customization.CreatureMovedToNode(card.Game, targetCreature, targetCreature.HostNode);
			AfterAbilityActivation();
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_MoveUnitToConqueredNode(this);
		}
	}
}
