using System;
using System.Collections.Generic;

/// <summary>
/// A template ability that accepts every activation and requires exactly one target for either kind
/// of activation.
/// </summary>
public class AbilitySpecial : GarbeRio.GameEngine.Ability
{
	protected List<object> chosenTargets;			// store these until targeting has been revealed.

	public AbilitySpecial(GarbeRio.GameEngine.Ability.TARGET [] targets, GarbeRio.GameEngine.Card owner) : base(owner)
	{
		
	}


	// the card running the ability is the Owner
	// the Game provides useful access to other info
	// chosenTarget and chosenSacrifice when valid, will be non-null

	public override bool Activate()
	{
		return (true);	// if returns false, will cancel the ability
	}

	public override bool ActivateCreatureAbility(List<GarbeRio.GameEngine.Creature> targetObjects) // basic card effect activation, within Card Playspace widget
	{
		// we expect exactly one target
		if (targetObjects.Count != 1)
		{
			// A wrong count throws rather than returning false, and a null list throws on Count.
			throw new System.Exception("Should have exactly one target");
		}
		return (true);
	}

	public override bool ActivateNodeAbility(List<GarbeRio.GameEngine.Node> targetObjects)  // card effect activated by clicking a node (frog portal style)
	{
		// we expect exactly one target
		if (targetObjects.Count != 1)
		{
			throw new System.Exception("Should have exactly one target");
		}
		return (true);
	}
}
