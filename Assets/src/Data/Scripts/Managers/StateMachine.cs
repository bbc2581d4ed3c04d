/*
 * Runs the game's states as a static machine in which each STATES value maps to a scene by build
 * index and name, and a State object per scene receives events. ChangeState records history, swaps
 * in a cached or new State, switches music and loads the scene, or the loading screen when that
 * State asks for async loading. The scene hooks sceneLoaded and sceneUnloaded then fire OnEnter on
 * the new State and OnExit on the old one. While a change is pending, further changes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//
// The State Machine
//
public class StateMachine
{
    static StateMachine _instance;

    private static StaticInitializer _initializer = new StaticInitializer(); //to make sure the card are there
	
	/// <summary>
	/// Set by ChangeState and cleared by sceneLoaded or a failed load; while set, ChangeState
	/// returns at once and InitStateMachine creates no State.
	/// </summary>
	private static bool changingState = false;
    public static STATES currentState = STATES.Null;
	/// <summary>
	/// History of states left behind, oldest first; returning to one of them cuts the list from
	/// that entry onward.
	/// </summary>
	private static List<KeyValuePair<STATES, State>> previousStates = new List<KeyValuePair<STATES, State>>(3);
	
    public static State currentStateObject;
	/// <summary>
	/// The State being left, held until sceneUnloaded sends it OnExit.
	/// </summary>
	public static State stateForOnExit;
	
	public static STATES levelToLoadAsynchronously = STATES.Null;

    public static StateMachine Instance
    {
        get
        {
            if (_instance == null)
            {
                InitStateMachine();
            }
            return _instance;
        }
    }

    static void InitStateMachine()
    {
        _instance = new StateMachine();
		
        // The scene's build index is cast to the enum, so enum order must match the scene order.
        STATES state = (STATES)Application.loadedLevel;
        if ( Debug.isDebugBuild )
            if( Application.loadedLevelName != state.ToString() )
                Debug.LogError("invalid state: Scenes are in wrong order or enum names don't match: " + Application.loadedLevelName + " doesnt match " + state.ToString());
		
		AudioManager._PlayMusicForState ( state );
		
        //start at first state
		currentState = state;
		Debug.Log("Setting current state: " + currentState);
		
		if(!changingState)
        	currentStateObject = States.CreateState( currentState );
		
		Input.multiTouchEnabled=false;
    }

    public static void ChangeState( STATES nextState )
    {
        if(changingState) return;
		
		changingState = true;
		SetHistory(nextState);
		
        try
		{
			AudioManager._ChangeMusicForState(nextState);
			
			// SetHistory has already replaced currentStateObject, so this is the incoming State's
			// flag; levelToLoadAsynchronously tells the loading screen which state to go on to.
			if(currentStateObject.asyncLoadingRequired)
			{
				levelToLoadAsynchronously = nextState;
			    Application.LoadLevel(STATES.LoadingScreen.ToString());
			}
			else
			{
		    	// SetHistory already set currentState to nextState.
		    	Application.LoadLevel(currentState.ToString());
			}
		}
		catch
		{ 
			Debug.Log("error: no such scene: " + nextState.ToString()); 
			changingState = false;
		}
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
    }
	
	public static void ChangeToPreviousState()
	{
		ChangeState(PreviousState);
	}
	
	// callbacks from unityHook when a level is loaded
	public static void sceneLoaded()
	{
		if(_instance == null)
		{
			InitStateMachine();
		}
		else
		{
        	changingState = false;
        	currentStateObject.Trigger( SM_EVENTS.OnEnter );
		}
	}
	
	// The new level has been loaded and this level has been destroyed,
	// ie there should be no references to the level within this state or its children, or past-children.
	public static void sceneUnloaded()
	{
		if(stateForOnExit != null)
			stateForOnExit.Trigger( SM_EVENTS.OnExit );
		stateForOnExit = null;
	}

    public static void Trigger( SM_EVENTS eventType )
    {
		Debug.Log("Trigger: " + eventType);
        currentStateObject.Trigger(eventType);
    }
	
	private static void SetHistory(STATES nextState)
	{	
		Debug.Log("Changing to state: " + nextState.ToString());
		
		//store history
		stateForOnExit = currentStateObject;
		
		KeyValuePair<STATES, State> statePair = new KeyValuePair<STATES, State>(currentState, currentStateObject);
		
		currentState = nextState;
		
		// Example: history [Menu, Map], current Shop, ChangeState(Menu) finds index 0, reuses the
		// stored Menu object and empties the history; Shop is not pushed and only gets OnExit.
		int nextStateHasBeenCreated = previousStates.FindIndex( X => X.Key == nextState);
		
		if( nextStateHasBeenCreated >= 0 )
		{
			Debug.Log("Current state exists in history, changing to " + previousStates[nextStateHasBeenCreated].Value);
			currentStateObject = previousStates[nextStateHasBeenCreated].Value;
			
			if( nextStateHasBeenCreated < previousStates.Count)
			{
				previousStates.RemoveRange(nextStateHasBeenCreated, previousStates.Count - nextStateHasBeenCreated);
			}
		}
		else
		{
			previousStates.Add(statePair);
			currentStateObject = States.CreateState( currentState );
		}
	}
	
	/// <summary>
	/// Top of the history, or STATES.Null when it is empty; going back to it removes that entry
	/// through SetHistory.
	/// </summary>
	public static STATES PreviousState
	{
		get
		{
			if(previousStates.Count > 0)
				return previousStates[previousStates.Count - 1].Key;
			
			return STATES.Null;
		}
	}
	
	public static State PreviousStateObject()
	{
		return PreviousStateObject<State>();
	}
	
	public static T PreviousStateObject<T>() where T : State
	{
		State prev = null;
		
		if(previousStates.Count > 0)
			prev = previousStates[previousStates.Count - 1].Value;
		
		// Null when the history is empty or the stored State is not a T.
		return prev as T;
	}
	
	public static T CurrentStateObject<T>() where T : State
	{
		return currentStateObject as T;
	}
}
