/*
 * Bridges Unity scene callbacks to StateMachine: Awake reports a newly loaded scene and OnDestroy
 * reports that it is unloading.
 */
using UnityEngine;

// Dummy class to hook to the unity loaded/unloaded callbacks
public class StateMachineUnityHook : MonoBehaviour {
	
	void OnLevelWasLoaded( int level )
	{
	}
	
	void Awake()
	{
        // On the loading screen this starts the queued scene asynchronously and returns, so
        // OnEnter waits for that scene's own hook.
        if (Application.loadedLevelName == STATES.LoadingScreen.ToString())
        {
            Application.LoadLevelAsync(StateMachine.levelToLoadAsynchronously.ToString());
			StateMachine.levelToLoadAsynchronously = STATES.Null;
			return;
        }
			
		StateMachine.sceneLoaded();
	}
	
	void OnDestroy()
	{
		StateMachine.sceneUnloaded();
	}
}
