/*
 * Uses the shared card stat indicator behavior without changes.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class CardStatIndicatorHand : CardStatIndicatorCommon
{
}
