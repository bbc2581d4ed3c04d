/*
 * Pulses this object's sprite color in an endless loop, from transparent white to targetColor and
 * back. StartAnimation and ReverseAnimation hand control to each other through iTween completion
 * callbacks, and each half takes flashTime / 2. StopAnimation breaks the loop by stopping the
 * tweens, clearing the color and turning the renderer off.
 */
using UnityEngine;

public class IfTargeting : MonoBehaviour{
    AutoSpriteBase image;
    public float flashTime;
    public Color targetColor = Color.white;

    public void Start(){
        image = gameObject.GetComponent<AutoSpriteBase>();
        // The sprite starts fully clear, so nothing shows before the first StartAnimation.
        image.SetColor(Color.clear);
    }


    public void StartAnimation(){

        gameObject.renderer.enabled = true;
        // Stopping first keeps a repeated call from running a second set of tweens on this object.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "onupdate", "SetColor",
            "from", new Color(1.0f, 1.0f, 1.0f, 0.0f),
            "to", targetColor,
            "time", (flashTime * 0.5f),
            "oncompletetarget", gameObject,
            "oncomplete", "ReverseAnimation",
            "easetype", iTween.EaseType.linear)
        );
    }

    void ReverseAnimation(){
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "onupdate", "SetColor",
            "from", targetColor,
            "to", new Color(1.0f, 1.0f, 1.0f, 0.0f),
            "time", (flashTime * 0.5f),
            "oncompletetarget", gameObject,
            "oncomplete", "StartAnimation",
            "easetype", iTween.EaseType.linear)
        );
    }

    public void StopAnimation(){
        iTween.Stop(gameObject);
        image.SetColor(Color.clear);
        gameObject.renderer.enabled = false;
    }
}
