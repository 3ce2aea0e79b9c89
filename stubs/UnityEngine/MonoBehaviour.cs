// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.done = true;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke(string methodName)
		{
			foreach (Engine.Invocation i in Engine.invokes)
				if (ReferenceEquals(i.owner, this) && i.name == methodName) i.cancelled = true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame { }
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps straight from 0 to 1, unlike Unity, which reports intermediate progress while a
		/// load runs.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
	}
}
