using UnityEngine;

// The keyboard (and Android back key) input: Escape triggers Back unless input is locked.
public class KeyboardInput : MonoBehaviour
{
	public static bool allowInput = true;

	void Update()
	{
		// GetKeyUp fires once per release, so one press of Escape triggers Back only once.
		if (allowInput && Input.GetKeyUp(KeyCode.Escape))
		{
			StateMachine.Trigger(SM_EVENTS.Back);
		}
	}
}
