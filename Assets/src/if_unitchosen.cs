/*
 * Spins a marker about its Z axis, in the negative direction, while the animation runs.
 * StartAnimation shows it and starts a per-frame rotation coroutine, and StopAnimation stops that
 * coroutine and hides the marker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IfUnitChosen : MonoBehaviour{
    PackedSprite image;
    public float timeToRotateFullCircle = 1.0f;
    float degreesPerSecond;

    public void Start(){
        image = gameObject.GetComponent<PackedSprite>();
        image.SetColor(Color.clear);
        // With the default 1 second this is 360 degrees per second; a 2 second turn gives 180.
        degreesPerSecond = 360.0f / timeToRotateFullCircle;
    }
    
    public void StartAnimation(){
        gameObject.renderer.enabled = true;
        StopAllCoroutines();
        image.SetColor(Color.white);
        StartCoroutine(AnimUpdate());
    }

    IEnumerator AnimUpdate(){
        while (true){
            // The step is scaled by frame time, so the turn rate does not depend on frame rate.
            float rotationAmount = degreesPerSecond * Time.deltaTime;
            gameObject.transform.Rotate(0.0f, 0.0f, -rotationAmount);
            yield return new WaitForEndOfFrame();
        }
    }

    public void StopAnimation(){
        StopAllCoroutines();
        image.SetColor(Color.clear);
        gameObject.renderer.enabled = false;
    }
}
