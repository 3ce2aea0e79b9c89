// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.coroutines) if (co.routine == routine) co.done = true;
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = -1f });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => CancelInvoke(null);
		public void CancelInvoke(string methodName)
		{
			foreach (Engine.Invocation i in Engine.invokes)
				if (ReferenceEquals(i.owner, this) && (methodName == null || i.name == methodName)) i.cancelled = true;
		}
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && !i.cancelled && i.name == methodName);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0f;
	}
}
