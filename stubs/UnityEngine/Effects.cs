// Stand-in for the Unity engine (UnityEngine): particle systems, animators, line and text renderers, immediate-mode GUI (data holders only).
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local, World }

	// Runs on scaled time: emits for `duration` (or forever when looping); particles live `startLifetime` after the last emission.
	public class ParticleSystem : Component
	{
		float startedAt = -1f, stoppedAt = -1f;
		bool paused;
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public float gravityModifier { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		internal Mesh shapeMesh;
		public ShapeModule shape => new ShapeModule(this);

		float EmitEnd => stoppedAt >= 0f ? stoppedAt : loop ? float.PositiveInfinity : startedAt + duration;
		bool SelfAlive => startedAt >= 0f && (paused || Time.time < EmitEnd + startLifetime);
		public bool isPlaying => startedAt >= 0f && !paused && stoppedAt < 0f && Time.time < EmitEnd;
		// This system and the ones under it.
		ParticleSystem[] Tree => GetComponentsInChildren<ParticleSystem>(true);
		public bool IsAlive() => Array.Exists(Tree, p => p.SelfAlive);
		public void Play()
		{
			foreach (ParticleSystem p in Tree)
			{
				if (!p.paused || p.startedAt < 0f) p.startedAt = Time.time;
				p.paused = false;
				p.stoppedAt = -1f;
			}
		}
		public void Pause()
		{
			foreach (ParticleSystem p in Tree) p.paused = true;
		}
		public void Stop()
		{
			foreach (ParticleSystem p in Tree)
				if (p.startedAt >= 0f && p.stoppedAt < 0f) p.stoppedAt = Mathf.Min(Time.time, p.EmitEnd);
		}
		/// <summary>
		/// In this stub it always gives 0 and fills nothing, unlike Unity, which copies the live
		/// particles into the array and returns their count.
		/// </summary>
		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		public struct Particle
		{
			public Color color { get; set; }
		}
		public struct ShapeModule
		{
			readonly ParticleSystem system;
			internal ShapeModule(ParticleSystem system) { this.system = system; }
			public Mesh mesh { get => system.shapeMesh; set => system.shapeMesh = value; }
		}
	}

	public class RuntimeAnimatorController : Object { }
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>
		/// Empty body: no state is played, unlike Unity, which switches the animator to the named
		/// state.
		/// </summary>
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing in this stub, unlike Unity.
		/// </summary>
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
	}
}
