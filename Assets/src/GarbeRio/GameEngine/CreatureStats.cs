using UnityEngine;

using GarbeRio.GameEngine.Messages;

namespace GarbeRio.GameEngine {
/// <summary>
/// Class containing instances of variables with statistical values. For use in
/// determining the values of movement points, base power, toughness, etc of 
/// Creatures.
/// </summary>
public class CreatureStats : CreatureVariables {

	/// <summary>
	/// A null field means "not set". Both Apply methods skip it, so an effect changes only what it
	/// sets. Arithmetic on a null field stays null.
	/// </summary>
	public int? movementPoints, movementPointsUsed, strength, damageTaken,
		stamina, toughness, attackBonus, defenseBonus, cannotDealDamageForTurns,
		destroyedEndOfTurn;
	public bool? removeWhenDestroyed, exhausted, canConquer, canAttack,
		canUseAbility, alwaysDestroys,
		actsFirstWhenAttacking, actsLastWhenAttacking,
		actsFirstWhenDefending, actsLastWhenDefending,
		canMoveWhileDamaged, canBeTargeted, canReceiveEffects;
	
	public int? drawCardsWhenDestroyed;	// need to use separate statistic because effects expire!

	#region constructors
	public CreatureStats() : base(null) { }
	public CreatureStats(Creature owner) : base(owner) { }

	#endregion constructors

	public override void SwapOwner() {
	}

	/// <summary>
	/// Creates a copy of this CreatureStats. Creature field is set to same
	/// as current copy.
	/// </summary>
	/// <returns></returns>
	public override CreatureVariables MakeCopy() {
		// Replaced with realEffect false, so copying fires no events. Fields that are null here
		// stay null in the copy.
		CreatureStats newCs = new CreatureStats();
		newCs.SetCreature(creature);	// make it point at the same Creature

		// apply all statistics to the new copy
		newCs.ApplyReplacing(this, false);

		// return the copy
		return newCs;
	}

	/// <summary>
	/// How much damage a creature will do when attacking. This can be 0 if it's
	/// weakened.
	/// </summary>
	/// <returns></returns>
	public int StrikePower() {
		int result;

		// Example: strength 2 and attackBonus 1 give 3. The result is 0 while
		// cannotDealDamageForTurns is above zero.
		if (cannotDealDamageForTurns != null
			 && cannotDealDamageForTurns > 0) {
			return 0;
		}

		result = strength ?? 0;
		result += attackBonus ?? 0;

		return result;
	}

	/// <summary>
	/// Sets statistics to default values. The default values used are for an
	/// unbuffed creature.
	/// </summary>
	public override void ClearSpecialAbilities() {
		// Strength, damage, used movement, exhausted, destroyedEndOfTurn and removeWhenDestroyed
		// are left as they are.
		movementPoints = 1;
		stamina = 0;
		toughness = 0;
		attackBonus = 0;
		defenseBonus = 0;
		drawCardsWhenDestroyed = 0;
		cannotDealDamageForTurns = 0;

		canConquer = true;
		canAttack = true;
		canUseAbility = true;
		alwaysDestroys = false;
		actsFirstWhenAttacking = false;
		actsLastWhenAttacking = false;
		actsFirstWhenDefending = false;
		actsLastWhenDefending = false;
		canMoveWhileDamaged = true;
		canBeTargeted = true;
		canReceiveEffects = true;
	}

	/// <summary>
	/// Replaces all non-null statistics in the current with those in the
	/// newData.
	/// </summary>
	/// <remarks>For use with Effects that have temporary status. i.e. ones that
	/// replace while a condition is true.</remarks>
	/// <param name="newData"></param>
	/// <param name="realEffect"></param>
	public override void ApplyReplacing(CreatureVariables newData, bool realEffect) {
		// Both must be exactly the same type; an instance of a subclass is refused too.
		if (this.GetType() != newData.GetType())
			throw new System.InvalidOperationException("Wrong type of" +
				" EffectVariables applied to Creature.");

		CreatureStats nd = newData as CreatureStats;

		int diff, prevDT, dTaken;
		
		if(nd.movementPoints != null)
			movementPoints = nd.movementPoints;

		if(nd.movementPointsUsed != null)
			movementPointsUsed = nd.movementPointsUsed;

		if(nd.strength != null) {
			prevDT = strength ?? 0;
			strength = nd.strength;
			diff = (strength??0) - prevDT;
			// Unlike ApplyAdditive, a drop in strength is reported too, as a negative amount.
			if(diff != 0 && creature != null && realEffect) {
				creature.GotStrength(diff);
			}
		}

		// Replacing damage is not reduced by toughness. A rise reports TookDamage and a fall
		// reports WasHealed.
		if(nd.damageTaken != null) {
			prevDT = damageTaken ?? 0;
			damageTaken = nd.damageTaken;
			dTaken = (damageTaken ?? 0) - prevDT;
			if(creature != null && realEffect) {
				if(dTaken > 0) {
					creature.TookDamage(dTaken);
				}
				if(dTaken < 0) {
					creature.WasHealed(-dTaken);
				}
			}
		}

		if(nd.removeWhenDestroyed != null)
			removeWhenDestroyed = nd.removeWhenDestroyed;

		if(nd.destroyedEndOfTurn != null)
			destroyedEndOfTurn = nd.destroyedEndOfTurn;

		if(nd.stamina != null) 
			stamina = nd.stamina;

		if(nd.toughness != null) 
			toughness = nd.toughness;

		if(nd.attackBonus != null) 
			attackBonus = nd.attackBonus;

		if(nd.defenseBonus != null) 
			defenseBonus = nd.defenseBonus;

		if(nd.exhausted != null)
			exhausted = nd.exhausted;

		if(nd.canConquer != null)
			canConquer = nd.canConquer;

		if(nd.canAttack != null)
			canAttack = nd.canAttack;

		if(nd.canUseAbility != null)
			canUseAbility = nd.canUseAbility;

		if(nd.alwaysDestroys != null)
			alwaysDestroys = nd.alwaysDestroys;

		if(nd.actsFirstWhenAttacking != null) 
			actsFirstWhenAttacking = nd.actsFirstWhenAttacking ;

		if(nd.actsLastWhenAttacking != null) 
			actsLastWhenAttacking = nd.actsLastWhenAttacking ;
		
		if(nd.actsFirstWhenDefending != null) 
			actsFirstWhenDefending = nd.actsFirstWhenDefending ;

		if(nd.actsLastWhenDefending != null) 
			actsLastWhenDefending = nd.actsLastWhenDefending ;

		if(nd.canMoveWhileDamaged != null) 
			canMoveWhileDamaged = nd.canMoveWhileDamaged ;

		if(nd.canBeTargeted != null) 
			canBeTargeted = nd.canBeTargeted ;

		if(nd.canReceiveEffects != null) 
			canReceiveEffects = nd.canReceiveEffects ;

		if(nd.cannotDealDamageForTurns != null)
			cannotDealDamageForTurns = nd.cannotDealDamageForTurns ;

		if(nd.drawCardsWhenDestroyed != null) 
			drawCardsWhenDestroyed = nd.drawCardsWhenDestroyed;
	}

	/// <summary>
	/// Adds non-null statistics of the newData to those of the current.
	/// </summary>
	/// <remarks>For use with Effects with persistent effects. i.e. ones that
	/// add variables, but do not replace them while a condition is true.</remarks>
	/// <param name="newData"></param>
	/// <param name="realEffect"></param>
	public override void ApplyAdditive(CreatureVariables newData, bool realEffect) {
		if (this.GetType() != newData.GetType())
			throw new System.InvalidOperationException();

		CreatureStats nd = newData as CreatureStats;

		if(nd.movementPointsUsed != null)
			movementPointsUsed = movementPointsUsed + nd.movementPointsUsed;

		if(nd.movementPoints != null)
			movementPoints = movementPoints + nd.movementPoints;

		if (nd.strength != null) {
			// should not add Strength if creature has maximum Strength already
			if (damageTaken != null 
				&& (nd.damageTaken??0) + damageTaken < (stamina??0) + strength + (toughness??0)) {
				int prevDT = strength ?? 0;
				strength = strength + nd.strength;
				int diff = (strength??0) - prevDT;
				if (diff > 0 && creature != null && realEffect) {
					creature.GotStrength(diff);
				}
			}
		}

		if (nd.damageTaken != null) {
			int damageTaken = nd.damageTaken ?? 0;
			if (damageTaken > 0) {
				// Each positive hit is cut by toughness, e.g. 3 against toughness 1 gives 2. A
				// negative amount heals in full, fires no event, and is clamped at zero below.
				damageTaken -= toughness ?? 0;
				if (damageTaken < 0)
					damageTaken = 0;
			}
			this.damageTaken = this.damageTaken + damageTaken;
			if (creature != null && realEffect && damageTaken > 0) {
				// determine if there are effects that absorb the damage
				int absorb = 0;
				
				// display the damage
				creature.HaveEffectsAbsorbDamage(damageTaken, out absorb);
				// Absorption can never exceed the damage dealt.
				absorb = Mathf.Clamp(absorb, 0, damageTaken);
				this.damageTaken = this.damageTaken - absorb;
				damageTaken -= absorb;
				if (damageTaken > 0)
					creature.TookDamage(damageTaken);
			}
		}

		if(nd.stamina != null) {
			int prevStam = stamina ?? 0;
			stamina = stamina + nd.stamina;
			int diff = (stamina ?? 0) - prevStam;
			// A stamina gain is reported as healing.
			if (diff > 0 && creature != null && realEffect) {
				creature.WasHealed(diff);
			}
		}

		if(nd.destroyedEndOfTurn != null)
		{
			if(destroyedEndOfTurn == null)
			{
				destroyedEndOfTurn = 0;
			}
			// The count is replaced, not added.
			destroyedEndOfTurn = nd.destroyedEndOfTurn;
		}

		if(nd.removeWhenDestroyed != null)
			removeWhenDestroyed = nd.removeWhenDestroyed;

		if(nd.toughness != null) 
			toughness = toughness + nd.toughness;

		// The bonuses and cannotDealDamageForTurns are replaced even here; only
		// drawCardsWhenDestroyed adds up.
		if(nd.attackBonus != null) 
			attackBonus = nd.attackBonus;

		if(nd.defenseBonus != null) 
			defenseBonus = nd.defenseBonus;

		if(nd.exhausted != null)
			exhausted = nd.exhausted;

		if(nd.canConquer != null)
			canConquer = nd.canConquer;

		if(nd.canAttack != null)
			canAttack = nd.canAttack;

		if(nd.canUseAbility != null)
			canUseAbility = nd.canUseAbility;

		if(nd.alwaysDestroys != null)
			alwaysDestroys = nd.alwaysDestroys;

		if(nd.actsFirstWhenAttacking != null)
			actsFirstWhenAttacking = nd.actsFirstWhenAttacking;

		if(nd.actsLastWhenAttacking != null) 
			actsLastWhenAttacking = nd.actsLastWhenAttacking;
		
		if(nd.actsFirstWhenDefending != null) 
			actsFirstWhenDefending = nd.actsFirstWhenDefending ;

		if(nd.actsLastWhenDefending != null) 
		    actsLastWhenDefending = nd.actsLastWhenDefending ;

		if(nd.canMoveWhileDamaged != null) 
			canMoveWhileDamaged = nd.canMoveWhileDamaged;

		if(nd.canBeTargeted != null) 
			canBeTargeted = nd.canBeTargeted;

		if(nd.canReceiveEffects != null) 
			canReceiveEffects = nd.canReceiveEffects;

		if(nd.cannotDealDamageForTurns != null)
			cannotDealDamageForTurns = nd.cannotDealDamageForTurns ;

		if(nd.drawCardsWhenDestroyed != null) 
			drawCardsWhenDestroyed = (drawCardsWhenDestroyed??0) +
				nd.drawCardsWhenDestroyed;

		// Limits are kept only after additive changes; ApplyReplacing leaves values as given.
		MaintainLimits();
	}


	/// <summary>
	/// Ensures the value of certain statistics are between valid minimum and
	/// maximum values.
	/// </summary>
	private void MaintainLimits() {
		if (damageTaken != null && damageTaken < 0) {
			damageTaken = 0;
		}

		if (movementPoints != null && movementPoints < 0) {
			movementPoints = 0;
		}

		if (movementPointsUsed != null && movementPointsUsed < 0) {
			movementPointsUsed = 0;
		}

		if (strength != null && strength < 0) {
			strength = 0;
		}

		if (stamina != null && stamina < 0) {
			stamina = 0;
		}

		if (toughness != null && toughness < 0) {
			toughness = 0;
		}

		// Toughness is kept within 0 to 1.
		if (toughness != null && toughness > 1) {
			toughness = 1;
		}

		if (damageTaken != null && damageTaken < 0) {
			damageTaken = 0;
		}
	}

	/// <summary>
	/// Sets stats to use their default values, with respect to an unbuffed card.
	/// </summary>
	public void Defaults() {
		// Unlike ClearSpecialAbilities, this also sets strength, damage, used movement and
		// exhausted. cannotDealDamageForTurns, destroyedEndOfTurn and removeWhenDestroyed stay as
		// they are.
		movementPoints = 1;
		movementPointsUsed = 0;

		strength = 1;
		damageTaken = 0;

		stamina = 0 ;
		toughness = 0;

		attackBonus = 0 ;
		defenseBonus = 0 ;

		drawCardsWhenDestroyed = 0;

		exhausted = false;
		canConquer = true;
		canAttack = true;
		canUseAbility = true;
		alwaysDestroys = false;
		actsFirstWhenAttacking = false;
		actsLastWhenAttacking = false;
		actsFirstWhenDefending = false;
		actsLastWhenDefending = false;
		canMoveWhileDamaged = true;
		canBeTargeted = true;
		canReceiveEffects = true;
	}

	public override string ToString () {
		string stats = "";

		return stats;
	}
}


}	 // namespace GarbeRio.GameEngine
