// The experience and level-up prefabs as their Inspector linked them: the XP manager's level-up view, and that view's buttons.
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
		}
	}
}
