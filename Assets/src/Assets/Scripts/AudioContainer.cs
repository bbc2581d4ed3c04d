/*
 * Inspector data holder for audio clips, per-clip volumes and an override flag.
 */
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
    public AudioClip[] audioPool;
    public float[] volume;
    public bool overrideVolume;

    void Start()
    {

    }
}
