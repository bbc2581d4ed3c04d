/*
 * Shows or hides the game object it sits on and, when shown with a target, points the UIButton
 * cached in Awake at a script and a method name to invoke.
 */
using UnityEngine;



public class BgButton : MonoBehaviour
{
	private UIButton button = null;

	private void Awake()
	{
		button = gameObject.GetComponent<UIButton>();
	}
	
	public void Enable()
	{
		gameObject.active = true;
	}
	
	public void Enable(MonoBehaviour targetScript, string targetMethod)
	{
		Enable();
		SetDelegate(targetScript, targetMethod);
	}

	public void Disable()
	{
		gameObject.active = false;
	}
	
	private void SetDelegate(MonoBehaviour targetScript, string targetMethod)
	{
		button.scriptWithMethodToInvoke = targetScript;
		button.methodToInvoke = targetMethod;
	}

}
