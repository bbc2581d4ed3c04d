/*
 * Gives the owner resources worth twice the resource cost of the chosen sacrifice, by setting
 * pEffect and letting the base player activation apply it.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_SacrificeGetResources : Ability
	{
		public Ability_SacrificeGetResources (Card owner) : base(owner)
		{
		}
		
		public Ability_SacrificeGetResources (Ability_SacrificeGetResources c) : base(c) {		
		}
			
		//**********************************************
		//  This ability grants double the resource cost of 
		//  the sacrificed unit.
		//**********************************************	
		
		public override bool ActivatePlayerAbility()
		{
			
			// chosenSacrifice must be set before activation. Example: a sacrifice costing 3 yields
			// +6 resources.
			PlayerEffect pEffectResource = Customization.CreateResourceChange(chosenSacrifice.ResourceCost * 2, 0);
			pEffect = pEffectResource;
			
			return base.ActivatePlayerAbility();
		}
		
		
		public override System.Object Clone() {
			return new Ability_SacrificeGetResources(this);
		}
	}
}
