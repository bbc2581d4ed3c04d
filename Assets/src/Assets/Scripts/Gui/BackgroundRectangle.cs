/*
 * Pulses the alpha of this object's PackedSprite while animateFade is set, flipping the sign of
 * fadeSpeed at 0 and 1 so the fade keeps reversing.
 */
using UnityEngine;

public class BackgroundRectangle : MonoBehaviour 
{
	public float rotationSpeed;

	public Vector3 rotationPoint = Vector2.zero;

	public bool animateFade = false;
	public float fadeSpeed = 0.1f;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(animateFade)
		{
			float colorAlpha = transform.GetComponent<PackedSprite>().color.a;
			if(colorAlpha <= 0 && fadeSpeed < 0)
			{
				fadeSpeed *= -1;
			}
			else if(colorAlpha >= 1 && fadeSpeed > 0)
			{
				fadeSpeed *= -1;
			}
			transform.GetComponent<PackedSprite>().color.a += fadeSpeed * Time.deltaTime;
		}
	}
}
