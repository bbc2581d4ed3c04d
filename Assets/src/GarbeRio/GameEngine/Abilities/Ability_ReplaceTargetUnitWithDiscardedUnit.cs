/*
 * Replaces one target creature with the top creature from its owner's graveyard, deployed on the
 * same node for that owner. If no such creature exists, the ability does nothing and the card is
 * not spent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_ReplaceTargetUnitWithDiscardedUnit : Ability
	{
		public Ability_ReplaceTargetUnitWithDiscardedUnit (Card owner) : base(owner)
		{
		}
		
		public Ability_ReplaceTargetUnitWithDiscardedUnit (Ability_ReplaceTargetUnitWithDiscardedUnit c) : base(c) {		
		}
		
		
		//**********************************************
		//  This ability replaces a target unit with the top card of its owner's discard pile.
		//  E.g., "Replace unit in X with a unit from your discard pile".
		//**********************************************	
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			if(targetObjects == null || targetObjects.Count != 1)
			{
				return false;
			}
			Creature targetCreature = targetObjects[0];
			Player.PLAYER_ID cid = targetCreature.Owner;
			Player owner = card.Game.PlayerWithID(cid);
			// With no creature in the graveyard this returns true before anything else, so a Spell
			// stays in hand.
			if(owner.GetTopCreatureFromGraveyard() == null)
			{
				// There are no units to replace with, so nothing happens.
				return true;
			}
			if(card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			
			// The node is read before the target is removed so that the replacement can be
			// deployed there.
			Node targetNode = targetCreature.HostNode;
			// The replacement leaves the graveyard before the target is added to it, so the target
			// can never be picked as its own replacement.
			Creature creatureFromGraveyard = owner.GetTopCreatureFromGraveyard();
			owner.RemoveCardFromGraveyard(creatureFromGraveyard);
			// The replacement is reset to its original state. If the cast yields null, nothing is
			// deployed, but the target is still removed.
			creatureFromGraveyard = creatureFromGraveyard.ResetCardToOriginalState() as Creature;
			// The target is removed, its stats are reset, and it goes to its own owner's
			// graveyard.
			targetCreature.Removed();
			targetCreature.ResetStats();
			owner.AddCardToGraveyard(targetCreature);
			if(creatureFromGraveyard != null)
			{
				creatureFromGraveyard.Revived();
				// This ability's creature effect is applied to the replacement before deployment,
				// either added or replacing depending on its type.
				if(cEffect.type == CreatureEffect.TYPE.ADDITIVE){
					creatureFromGraveyard.ApplyAbilityEffectAdditive(cEffect.effect);
				} else if(cEffect.type == CreatureEffect.TYPE.REPLACE){
					creatureFromGraveyard.ApplyAbilityEffectReplacing(cEffect.effect);
				}
				// The replacement is deployed for the target's owner, not for the caster.
				creatureFromGraveyard.Game.PlayController.DeployCreature(creatureFromGraveyard, targetNode, cid, Customization.DEPLOYABLE_REASON.NONE);
			}
			AfterAbilityActivation();
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_ReplaceTargetUnitWithDiscardedUnit(this);
		}
	}
}
