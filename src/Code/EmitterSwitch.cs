using UnityEngine;
using System;

// Play an emitting particle system and looping audio clip
[System.Serializable]
public class EmitterSwitch : MonoBehaviour 
{
	public ParticleSystem emitter;				// Particle system that emits particles
	public AudioClip soundEffect;				// Audio clip to play
	
	AudioSource audioSource;					// The source that plays the audio clip
	
	bool switched;								// Is the emitter switched on?
	
	public virtual void Awake()
	{ 
		switched = false;
		// Paused at wake so the emitter stays off until a Paw switches it on.
		emitter.Pause();
	}
	
	// Re-request audio object if it's done playing (not while the game is paused)
	public virtual void Update()
	{
		// While switched on, a new looping source is requested whenever the last one has stopped.
		// This is skipped while time scale is 0.
		if(switched && Time.timeScale != 0)
			if(audioSource == null || !audioSource.isPlaying)
			{
				// Request audio source
				audioSource = LevelManager.roomManager.RequestAudioObject(this.transform.position, soundEffect);
				audioSource.loop = true; // Loop audio 
			}
		
		if(Time.timeScale == 0 && audioSource != null)
			audioSource.Pause();
	}
	
	// What happens when a Paw triggers this
	public virtual void OnTriggerEnter(Collider col)
	{
		// Is the trigger a Paw?
		if(col.gameObject.CompareTag("Paw"))
		{
			// Toggle the emitter and its sound
			if(switched)
			{
				emitter.Stop();
				// switched only becomes true after a source was requested, so audioSource is set
				// here.
				audioSource.Stop();
				switched = false;
			}
			else
			{
				// Request an audio source
				emitter.Play();
				audioSource = LevelManager.roomManager.RequestAudioObject(this.transform.position, soundEffect);
				audioSource.loop = true; // Loop audio
				switched = true;
			}
		}
	}
}
