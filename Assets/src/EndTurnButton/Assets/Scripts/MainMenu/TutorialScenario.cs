/// <summary>
/// Tutorial scenario.
/// </summary>

using System;
using GarbeRio.GameEngine;

/// <summary>
/// Pairs a chosen scenario type with the Hero to use for it; the layout itself comes from the
/// static GetLayout by type.
/// </summary>
public class TutorialScenario
{
	//countains the type of scenario
	public enum TutorialScenarioType
	{
		/// <summary>
		/// RULES_1 is 0 and is therefore the default value of scenarioType.
		/// </summary>
		RULES_1,
		RULES_2,
		RULES_3,
		AI_STARTER,
		AI_CUSTOM
	}
		
	public TutorialScenario.TutorialScenarioType scenarioType;
	public Hero hero;
		
	public TutorialScenario(TutorialScenario.TutorialScenarioType scenarioType, Hero hero)
	{
		this.scenarioType = scenarioType;
		this.hero = hero;
	}
		
	// Gets the layout for the specific scenario
	public static string GetLayout(TutorialScenario.TutorialScenarioType scenario)
	{
		// Each named type maps to a fixed layout string. Any other value, such as an integer cast
		// to the enum, reaches the default branch and throws instead of returning null.
		switch (scenario)
		{
		case TutorialScenario.TutorialScenarioType.RULES_1:
			return "E0E0E0E0E0E0E0S2E0E0E0E0N0E0E0E0E0S1E0E0E0E0E0E0E0";
		case TutorialScenario.TutorialScenarioType.RULES_2:
			return "E0E0S2E0E0E0E0N0E0E0E0D0N0E0E0E0R1N0E0E0E0E0S1E0E0";
		case TutorialScenario.TutorialScenarioType.RULES_3:
			return "E0E0S2E0E0E0E0N0E0E0E0E0N0E0E0E0E0N0E0E0E0E0S1E0E0";
		case TutorialScenario.TutorialScenarioType.AI_STARTER:
			return "E0N0S2N0E0E0N0N0N0E0E0N0N0N0E0E0D0N0N0E0E0R1S1R2E0";
		case TutorialScenario.TutorialScenarioType.AI_CUSTOM:
			return "E0N0S2N0E0N0R1N0R1N0D0N0N0N0D0N0R1N0R1N0E0N0S1N0E0";
		default:
			throw new Exception("Invalid level layout requested!");
		}
	}
}
