/*
 * Holds three audio clips together in one serializable group.
 */
using UnityEngine;

[System.Serializable]
public class soundClips
{
    public AudioClip swatAudio1;
    public AudioClip swatAudio2;
    public AudioClip swatAudio3;
}
