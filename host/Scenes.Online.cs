// The prefabs linked at the start as their Inspector linked them: the XP manager's level-up view and that view's buttons,
// the card stat indicators' loyalty symbol, and the audio manager's clips.
using System;
using UnityEngine;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		static readonly string[] levelUpButtons = { "IntroScreen > BackgroundPressed",
			"CardRewardScreen/buttonRedrawCommon > ButtonRedrawCommonCardPressed", "CardRewardScreen/buttonRedrawUncommon > ButtonRedrawUncommonCardPressed",
			"CardRewardScreen/buttonRedrawRare > ButtonRedrawRareCardPressed", "CardRewardScreen/buttonUnlockUncommon > ButtonUnlockUncommonCardPressed",
			"CardRewardScreen/buttonUnlockRare > ButtonUnlockRareCardPressed", "CardRewardScreen/ButtonCheckMark > ButtonCheckMarkPressed",
			"CardRewardScreen/ButtonExit > ButtonExitPressed" };

		// Called at the start: the loaded prefabs are kept, so their links last.
		static void LinkXPManager()
		{
			GameObject view = Prefab("Support/LevelUpView");
			foreach (string line in levelUpButtons)
			{
				string[] parts = line.Split('>');
				Wire(view.transform.FindChild(parts[0].Trim()).GetComponent<UIButton>(), view.GetComponent<LevelUpView>(), parts[1].Trim());
			}
			SetField((GameObject)Resources.Load("Support/_XPManager"), "levelUpViewPrefab", "Support/LevelUpView");	// loaded as XPManager.Instance loads it
			// the card stat indicators' loyalty symbol, which the deck editor's cards show as well as the match's
			foreach (string indicator in new[] { "CardStatIndicatorHand", "CardStatIndicatorTable", "cardStatIndicatorSmallMenu" })
				SetField(Prefab("CardStuff/" + indicator), "loyaltyPrefab", "CardStuff/LoyaltyIndicator");
		}

		// Each Music and SFX value that the game plays, paired with a blank clip named after it (its audio source prefab is the stand-in's blank one).
		static void LinkAudioManager()
		{
			AudioManager audio = ((GameObject)Resources.Load("Support/_AudioManager")).GetComponent<AudioManager>();
			audio.musicKeys = new[] { Music.Theme, Music.DeckEditor, Music.InGame };
			audio.sfxKeys = new[] { SFX.ButtonPressed, SFX.SelectUnit, SFX.DestroyUnit, SFX.MoveUnit, SFX.PlayUnitCard, SFX.SelectCard, SFX.Strike,
				SFX.TurnEnd, SFX.TurnStart, SFX.ConquerLocation, SFX.ConquerEmpty, SFX.DeselectUnit, SFX.GainDominance, SFX.GainResources,
				SFX.PlayActionCard, SFX.UseAbility, SFX.ZoomOnCard, SFX.Timer, SFX.WinningCoda };
			audio.musicClips = Array.ConvertAll(audio.musicKeys, key => Resources.Load<AudioClip>("Audio/" + key));
			audio.sfxClips = Array.ConvertAll(audio.sfxKeys, key => Resources.Load<AudioClip>("Audio/" + key));
		}
	}
}
