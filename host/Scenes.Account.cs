// The account prefabs as their Inspector linked them: the Facebook popup's buttons (AccountMenu sets itself as their script).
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
		}
	}
}
