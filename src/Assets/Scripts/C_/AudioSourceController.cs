/*
 * Deactivates its own game object once the audio source stops playing, also clearing the source's
 * loop flag.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioSourceController : MonoBehaviour
{
    public AudioSource audioSource;

    public void Update()
    {
        // disable gameobj when done
        if (gameObject.activeSelf && !audioSource.isPlaying)
        {
            gameObject.SetActive(false);
            audioSource.loop = false;
        }
    }

}
