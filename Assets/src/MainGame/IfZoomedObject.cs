/*
 * IfZoomedObject
 * 
 * Object class that is zoomable, e.g. the gameboard and
 * all objects that exist there. Supports a fade in and
 * a fade out method.
 */
using UnityEngine;

/// <summary>
/// Makes all that extends it have a fade in and a fade out method. If
/// the regular extender doesn't suffice, override the fade methods.
/// </summary>
public class IfZoomedObject : MonoBehaviour {

    public MonoBehaviour fadeOutCompleteHandlerScript;
    public string fadeOutCompleteMethodName;
    public Transform fadeParent;                // whose kids to fade too

    /// <summary>
    /// Called when the script first runs.
    /// </summary>
    void Awake() { }

    /// <summary>
    /// Called before the first Update and when the object becomes visible .
    /// </summary>
    protected virtual void Start() { }

    /// <summary>
    /// Fades an object in. Calls a SetColor that should be defined somewhere in the hierarchy.
    /// Uses BroadcastMessage.
    /// </summary>
    /// <param name="time"></param>
    public virtual void FadeIn(float time) {
        // All receivers go to transparent first, so the fade starts from clear rather than from
        // their current colour.
        BroadcastMessage("SetColor", Color.clear, SendMessageOptions.DontRequireReceiver);
        iTweenHelper.FadeInGameObject(gameObject, time, 0, 1, false);
        // fadeParent must be assigned; its hierarchy fades in alongside this object.
        iTweenHelper.FadeInGameObject(fadeParent.gameObject, time, 0, 1, true);
    }

    /// <summary>
    /// Fades an object out and invokes the fade out complete handler, if one is set,
    /// after the fade time.
    /// </summary>
    /// <param name="time"></param>
    public virtual void FadeOut(float time) {
        iTweenHelper.FadeOutGameObject(gameObject, time, 0, 0, false, false);
        iTweenHelper.FadeOutGameObject(fadeParent.gameObject, time, 0);
        if (fadeOutCompleteHandlerScript != null) {
            // Invoke calls the handler by name after the fade time, without waiting on the tween
            // itself. The name must match a parameterless method on that script.
            fadeOutCompleteHandlerScript.Invoke(fadeOutCompleteMethodName, time);
        }
    }

}
