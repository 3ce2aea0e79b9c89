using UnityEngine;
using System.Collections.Generic;

// Applies the music and effects volumes to the audio sources of its object
[System.Serializable]
public class AudioSourceControl : MonoBehaviour
{
	public AudioSource musicPlayer; // Music source (none for effects-only objects)
	public List<AudioSource> sfxPlayers = new List<AudioSource>(); // Effects sources
	
	public virtual void UpdateVolumes(float music, float effects)
	{
		UpdateMusicVolume(music);
		UpdateEffectsVolume(effects);
	}
	
	public virtual void UpdateMusicVolume(float vol)
	{
		if(musicPlayer != null)
			musicPlayer.volume = vol;
	}
	
	public virtual void UpdateEffectsVolume(float vol)
	{
		foreach(AudioSource src in sfxPlayers)
			src.volume = vol;
	}
}
