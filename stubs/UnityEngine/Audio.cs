// Stand-in for the Unity engine (UnityEngine): audio data holders (AudioClip, and AudioSource that knows whether it plays).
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
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => Now < oneShotEnd
			|| (startedAt >= 0f && pausedAt < 0f && clip != null && (loop || Now < startedAt + Length(clip)));
		public void Play()
		{
			startedAt = Now;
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
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + Length(clip));
		}
	}
}
