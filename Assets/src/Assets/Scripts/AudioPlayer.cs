/*
 * Component holding an AudioSource and an indestructible flag; its start, sound and collision
 * handlers are all empty.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	private AudioSource audioSource;
	public bool isIndestructible = false;

	void Start()
	{

	}

	// Sound generation functions
	public void playRandomHitSound()
	{
	}
	public void playRandomBrokenSound()
	{
	}

	// Audio functions
	void OnCollisionEnter(Collision collision)
	{
	}

	private void PlayRandomSound(AudioClip[] audioPool)
	{
	}
}
