/*
 * Defines the state machine's base State and three of its states. Each state holds its STATES id
 * and whether async loading is needed. Trigger maps an incoming SM_EVENTS value to a transition
 * through StateMachine and logs events the state does not handle.
 */
using UnityEngine;

public abstract class State
{
    public STATES state = STATES.Null;
    public bool asyncLoadingRequired = true;
    public abstract void Trigger(SM_EVENTS eventType);
}

public class Splash : State
{
    public Splash()
    {
        state = STATES.Splash;
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Default:
                // A fresh install goes to the tutorial first, otherwise to the login screen.
                StateMachine.ChangeState(SaveManager.IsFreshInstall() ? STATES.Tutorial : STATES.LoginScreen);
                break;
            default:
                Debug.Log("no such action defined");
                break;
        }
    }
}

public class LoadingScreen : State
{
    public LoadingScreen()
    {
        state = STATES.LoadingScreen;
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.OnEnter:
                if (StateMachine.levelToLoadAsynchronously != STATES.Null)
                {
                    Debug.Log("loading " + StateMachine.levelToLoadAsynchronously);
                    // The scene name is the enum value's name, so STATES.MainMenu loads
                    // "MainMenu". The field is cleared afterwards, so a later OnEnter without a
                    // new target reports an error instead of loading again.
                    Application.LoadLevelAsync(StateMachine.levelToLoadAsynchronously.ToString());
                    StateMachine.levelToLoadAsynchronously = STATES.Null;
                }
                else
                {
                    DebugSupport.TNE("Error: Dont know what to load!");
                }
                break;
            default:
                Debug.Log("no such action defined");
                break;
        }
    }
}

public class LoginScreen : State
{
    public LoginScreen()
    {
        state = STATES.LoginScreen;
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
                // Back from login returns to the tutorial on a fresh install and otherwise asks
                // whether to quit.
                if (SaveManager.IsFreshInstall())
                {
                    StateMachine.ChangeState(STATES.Tutorial);
                }
                else
                {
                    GlobalUIController.ShowQuitDialog();
                }
                    
                break;
            case SM_EVENTS.Default:
                StateMachine.ChangeState(STATES.MainMenu);
                break;
            case SM_EVENTS.TutorialScreen:
                StateMachine.ChangeState(STATES.Tutorial);
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }
}
