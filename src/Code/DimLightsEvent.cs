using UnityEngine;
using System;

// Dims the room lights and mutes the music
[System.Serializable]
public class DimLightsEvent : EventObject
{
	public float lightInt;							// New light intensity
	float startLightInt;							// The old light intensity
	
	public DimLightsEvent()
	{
		lightInt = 0.1f;
	}
	
	// Make room lights darker
	public override void StartEvent()
	{
		// This is saved so StopEvent can restore it. StopEvent without a prior StartEvent would
		// set intensity to 0.
		startLightInt = LevelManager.roomManager.roomLight.intensity;
		LevelManager.roomManager.roomLight.intensity = lightInt;
		
		LevelManager.roomManager.audioSourceMusic.volume = 0;
	}
	
	// Return lights and audio to normal
	public override void StopEvent()
	{
		LevelManager.roomManager.roomLight.intensity = startLightInt;
		
		// The MusicVolume pref is on a 0 to 10 scale (default 10) and maps to 0 to 1. The 1f keeps
		// this from being integer division.
		LevelManager.roomManager.audioSourceMusic.volume = PlayerPrefs.GetInt("MusicVolume", 10) * 1f / 10;
		LevelManager.roomManager.audioSourceMusic.Play();
		
		base.StopEvent();
	}
}
