using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_ResourceForOwnerOfDestroyed : Ability
	{
		public Ability_ResourceForOwnerOfDestroyed (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			// These base-effect settings make the base activation perform the destroy itself.
			cEffect.destroysTarget = true;
			cEffect.okIfInStronghold = true;
			cEffect.type = CreatureEffect.TYPE.REPLACE;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_ResourceForOwnerOfDestroyed (Ability_ResourceForOwnerOfDestroyed c) : base(c) {		
		}
		
		//**********************************************
		//  This ability gives one resource to the enemy when target unit is destroyed.
		//  E.g., "Destroy target unit in X; give 1 resource to the owner of that unit".
		//**********************************************	
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			// Any target count other than one returns false; a null list is not checked.
			if(targetObjects.Count != 1)
			{
				return false;
			}
			// The target is saved first so that its owner can still be read after the base
			// activation.
			Creature targetCreature = targetObjects[0];
			bool r = base.ActivateCreatureAbility(targetObjects);
			if(r){
				// One resource goes to the destroyed unit's owner, and only when the base
				// activation succeeded.
				pEffect = Customization.CreateResourceChange(1, 0);
				card.Game.PlayerWithID(targetCreature.Owner).ApplyPlayerEffect(pEffect, card, false);
			}
			return r;
		}
		
		public override System.Object Clone() {
			return new Ability_ResourceForOwnerOfDestroyed(this);
		}
	}
}
