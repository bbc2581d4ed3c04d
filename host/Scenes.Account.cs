// The account prefabs as their Inspector linked them: the Facebook popup's buttons (AccountMenu sets itself as their script) and the Gamesload code dialog's.
using UnityEngine;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// Called at the start: the loaded prefabs are kept, so their links last.
		static void LinkAccountPrefabs()
		{
			GameObject popup = Prefab("Support/OptionsFacebookPopup");
			Wire(popup.transform.FindChild("LoginButton").GetComponent<UIButton>(), null, "FacebookLoginPressed");
			Wire(popup.transform.FindChild("DismissButton").GetComponent<UIButton>(), null, "DismissFacebookPopup");
			GamesloadCodeDialog dialog = Prefab("Support/GamesloadCodeDialog").GetComponent<GamesloadCodeDialog>();
			Wire(dialog.okButton, dialog, "OkPressed");
			dialog.okButton.spriteText = dialog.okButton.GetComponentInChildren<SpriteText>();
			Wire(dialog.transform.FindChild("StopAskingButton").GetComponent<UIButton>(), dialog, "StopAsking");
		}
	}
}
