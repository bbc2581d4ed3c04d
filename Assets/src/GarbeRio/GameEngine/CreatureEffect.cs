/*
 * Describes one effect on creatures: the stats it adds or replaces, the conditions a target must
 * meet, and how long it lasts. The copy constructor gets the stats through MakeCopy instead of
 * sharing the reference, and a null stats value stays null.
 */
namespace GarbeRio.GameEngine
{
	/// <summary>
	/// An effect on creatures: the stats it adds or replaces, and the conditions on its target.
	/// </summary>
	public class CreatureEffect
	{
		public enum TYPE { ADDITIVE = 1, REPLACE = 2 }

		public TYPE type = TYPE.ADDITIVE;
		public CreatureVariables effect;
		public bool damageTakenIfNotDestroyed, destroysTarget, removesTarget, okIfInStronghold;
		public int minimumStrength, maximumStrength, lengthInTurns, maximumBaseCost, minimumDamageTaken;

		public CreatureEffect() { }

		public CreatureEffect(CreatureEffect copy)
		{
			type = copy.type;
			effect = copy.effect == null ? null : copy.effect.MakeCopy();
			damageTakenIfNotDestroyed = copy.damageTakenIfNotDestroyed;
			destroysTarget = copy.destroysTarget;
			removesTarget = copy.removesTarget;
			okIfInStronghold = copy.okIfInStronghold;
			minimumStrength = copy.minimumStrength;
			maximumStrength = copy.maximumStrength;
			// Creature counts this down at the end of its owner's turn and drops the effect once
			// it reaches zero or less.
			lengthInTurns = copy.lengthInTurns;
			maximumBaseCost = copy.maximumBaseCost;
			minimumDamageTaken = copy.minimumDamageTaken;
		}
	}
}
