/*
 * Maps an identifier to a newly built Ability object for abilities whose behaviour lives in their
 * own classes. GetAbilityWithID is the single entry point, and each call constructs a new
 * instance, so no ability state is shared between calls. Every instance is built around its own
 * new Spell, which each class's constructor passes to the Ability base as the owning card.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public static class HardcodedAbilities 
	{
		
		
		
		/// <summary>
		/// Identifiers for the hand-coded abilities. None is the first member and so the enum's
		/// default value, and GetAbilityWithID turns it into null. Members take implicit values in
		/// declaration order, so inserting a member in the middle renumbers every member after it.
		/// </summary>
		public enum idHardcodedAbility {
				None,
				ResourcesToPower,
				Trephination,
				StealResources,
				RaidingParty,
				SacrificeGainResources,
				ReturnToOwnersHand,
				DestroyForResources,
				RemoveAbilitiesAndEffects,
				Ability_Clone,
				MoveExhausted,
				Mimic,
				DoubleLocationResources,
				DoubleLocationDomination,
				RemoveAbilities,
				ResourceForOwnerOfDestroyed,
				DestroyIfDamaged,
				AnimatedPortal,
				MoveUnitToConqueredNode,
				MoveFriendlyUnitToAdjacentNode,
				IllusionaryDragon,
				DeployToConqueredNode,
				ChangeAbilityResourceCost,
				ReplaceTargetUnitWithDiscardedUnit,
				AvatarOfOsiris,
				Rakshasa,
				MasterYuMing,
		};
		
		/// <summary>
		/// Returns a new ability for the given id, or null for None or any value without a case, so
		/// callers must check the result before using it. A member added to the enum also needs a
		/// case here, or it falls through to the default branch.
		/// </summary>
		public static Ability GetAbilityWithID(idHardcodedAbility id) {
			switch (id){
			case idHardcodedAbility.ResourcesToPower:
				return new Ability_ResourcesToPower(new Spell());
			case idHardcodedAbility.Trephination:
				return new Ability_Trephination(new Spell());
			case idHardcodedAbility.StealResources:
				return new Ability_StealResources(new Spell());
			case idHardcodedAbility.RaidingParty:
				return new Ability_RaidingParty(new Spell());
			case idHardcodedAbility.SacrificeGainResources:
				return new Ability_SacrificeGetResources(new Spell());
			case idHardcodedAbility.ReturnToOwnersHand:
				return new Ability_ReturnToOwnersHand(new Spell());
			case idHardcodedAbility.DestroyForResources:
				return new Ability_DestroyForResources(new Spell());
			case idHardcodedAbility.RemoveAbilitiesAndEffects:
				return new Ability_RemoveAbilitiesAndEffects(new Spell());
			case idHardcodedAbility.Ability_Clone:
				return new Ability_Clone(new Spell());
			case idHardcodedAbility.MoveExhausted:
				return new Ability_MoveExhausted(new Spell());
			case idHardcodedAbility.Mimic:
				return new Ability_Mimic(new Spell());
			case idHardcodedAbility.DoubleLocationResources:
				return new Ability_DoubleLocationResources(new Spell());
			case idHardcodedAbility.DoubleLocationDomination:
				return new Ability_DoubleLocationDomination(new Spell());
			case idHardcodedAbility.RemoveAbilities:
				return new Ability_RemoveAbilities(new Spell());
			case idHardcodedAbility.ResourceForOwnerOfDestroyed:
				return new Ability_ResourceForOwnerOfDestroyed(new Spell());
			case idHardcodedAbility.DestroyIfDamaged:
				return new Ability_DestroyIfDamaged(new Spell());
			case idHardcodedAbility.AnimatedPortal:
				return new Ability_AnimatedPortal(new Spell());
			case idHardcodedAbility.MoveUnitToConqueredNode:
				return new Ability_MoveUnitToConqueredNode(new Spell());
			case idHardcodedAbility.MoveFriendlyUnitToAdjacentNode:
				return new Ability_MoveFriendlyUnitToAdjacentNode(new Spell());
			case idHardcodedAbility.IllusionaryDragon:
				return new Ability_IllusionaryDragon(new Spell());
			case idHardcodedAbility.DeployToConqueredNode:
				return new Ability_DeployToConqueredNode(new Spell());
			case idHardcodedAbility.ChangeAbilityResourceCost:
				return new Ability_ChangeAbilityResourceCost(new Spell());
			case idHardcodedAbility.ReplaceTargetUnitWithDiscardedUnit:
				return new Ability_ReplaceTargetUnitWithDiscardedUnit(new Spell());
			case idHardcodedAbility.AvatarOfOsiris:
				return new Ability_AvatarOfOsiris(new Spell());
			case idHardcodedAbility.Rakshasa:
				return new Ability_Rakshasa(new Spell());
			case idHardcodedAbility.MasterYuMing:
				return new Ability_MasterYuMing(new Spell());
			// Reached for None and for any integer cast to the enum that has no case above.
			default: 
				return null;
			}
		}
		
		
	}
}
