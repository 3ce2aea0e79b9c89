// Stand-in for the Unity engine (UnityEngine): audio data holders (AudioClip, AudioSource that knows whether it plays, AudioListener).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	// Plays on unscaled time: a clip stops once its length (divided by the pitch) has passed, unless it loops.
	public class AudioSource : Behaviour
	{
		float startedAt = -1f, pausedAt = -1f, oneShotEnd;
		static float Now => Time.realtimeSinceStartup;
		float Length(AudioClip c) => c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => Now < oneShotEnd
			|| (startedAt >= 0f && pausedAt < 0f && Now >= startedAt && clip != null && (loop || Now < startedAt + Length(clip)));
		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay)
		{
			startedAt = Now + delay;
			pausedAt = -1f;
		}
		public void Stop()
		{
			startedAt = pausedAt = -1f;
			oneShotEnd = 0f;
		}
		public void Pause()
		{
			if (startedAt >= 0f && pausedAt < 0f) pausedAt = Now;
		}
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + Length(clip));
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
