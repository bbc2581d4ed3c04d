/*
 * Spins the object about its forward axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public float speed;
	void Update ()  {
		transform.Rotate(Vector3.forward, speed*Time.deltaTime);
	}
}
