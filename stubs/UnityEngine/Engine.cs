// Stand-in for the Unity engine (UnityEngine): Engine, the host's entry (scenes, frames), and the message, coroutine, Invoke and Destroy machinery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<GameObject> objects = new List<GameObject>();	// scene objects, in creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static int pendingScene = -1;
		internal static AsyncOperation pendingLoad;
		static List<MonoBehaviour> held;	// set while a scene builder runs: Awake/OnEnable wait for its end
		static bool endOfFrame;
		static float fixedClock;

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float due, rate;
			public bool cancelled;
		}

		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

		public static void Step()
		{
			if (pendingScene >= 0) LoadScene();	// asked for between frames (by the host): loaded before the next frame
			Time.Advance();
			Input.Advance();
			RunStarts();
			for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
			{
				Time.inFixed = true;
				Each("FixedUpdate");
				Time.inFixed = false;
			}
			RunStarts();
			Each("Update");
			RunCoroutines();
			RunInvokes();
			Each("LateUpdate");
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			while (pendingDestroys.Count > 0)
			{
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingScene >= 0) LoadScene();
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Lists may grow while they are walked (new objects go to the end); removal waits for the frame's end.
		static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started || !b.onEnabled || b.destroyed) continue;
				b.started = true;
				Call(b, "Start");
			}
		}
		static void Each(string message)
		{
			for (int i = 0, n = behaviours.Count; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started && b.onEnabled && !b.destroyed) Call(b, message);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> msgs = new Dictionary<(Type, string), MethodInfo>();
		// A message is a method of that name (public or not, base classes included) with at most one parameter.
		static MethodInfo Find(Type type, string name)
		{
			if (msgs.TryGetValue((type, name), out MethodInfo msg)) return msg;
			for (Type t = type; msg == null && t != typeof(MonoBehaviour); t = t.BaseType)
				msg = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name && m.GetParameters().Length <= 1);
			return msgs[(type, name)] = msg;
		}
		// Sends a message to a script, if it has that method.
		internal static void Call(MonoBehaviour b, string message, object arg = null)
		{
			MethodInfo msg = Find(b.GetType(), message);
			if (msg == null) return;
			try
			{
				object r = msg.Invoke(b, BindingFlags.DoNotWrapExceptions, null, msg.GetParameters().Length == 0 ? null : new[] { arg }, null);
				if (r is IEnumerator e) b.StartCoroutine(e);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);	// Unity logs a script's exception and goes on
			}
		}

		internal static void Activate(Component c)
		{
			if (c is AudioSource a && a.playOnAwake && a.enabled && a.clip != null) a.Play();
			if (c is ParticleSystem p && p.playOnAwake) p.Play();
			if (c is not MonoBehaviour b || b.destroyed) return;
			if (held != null)
			{
				held.Add(b);
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				Call(b, "OnEnable");
			}
		}
		internal static void Deactivate(Component c)
		{
			if (c is AudioSource a) a.Stop();
			if (c is not MonoBehaviour b || !b.onEnabled) return;
			b.onEnabled = false;
			Call(b, "OnDisable");
		}
		internal static void ActiveChanged(GameObject go, bool on)
		{
			foreach (Component c in go.comps.ToArray())
			{
				if (go.activeInHierarchy != on) return;
				if (on) Activate(c);
				else
				{
					Deactivate(c);
					if (c is MonoBehaviour b) b.StopAllCoroutines();
				}
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf) ActiveChanged(ch.gameObject, on);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				Transform p = go.transform.parent;
				DestroyTree(go);
				p?.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				// A Transform is left alone silently here, whereas Unity refuses to destroy it and
				// logs an error.
				if (c is Transform) return;
				DestroyComponent(c);
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.comps.ToArray()) DestroyComponent(c);
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			go.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				Deactivate(b);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		static void LoadScene()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.ddol) DestroyNow(go);
			Application.loadedLevel = index;
			held = new List<MonoBehaviour>();
			try
			{
				scenes[index].build();
			}
			finally
			{
				List<MonoBehaviour> list = held;
				held = null;
				foreach (MonoBehaviour b in list)
					if (b.gameObject.activeInHierarchy) Activate(b);
			}
			if (pendingLoad != null) pendingLoad.isDone = true;
			pendingLoad = null;
		}

		// Coroutines: the first step runs at once, later steps in the frame's coroutine pass.
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (!b.gameObject.live || !b.gameObject.activeInHierarchy) return null;	// Unity refuses on an inactive object
			var co = new Coroutine { owner = b, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) co.done = true;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				co.done = true;
			}
			if (co.done)
			{
				foreach (Coroutine w in coroutines.ToArray())
					if (w.wait == co && !w.done && w.owner) Advance(w);	// a waiting parent goes on at once
				return;
			}
			object wait = co.routine.Current;
			if (wait is IEnumerator nested) wait = co.owner.StartCoroutine(nested);
			co.wait = wait;
			co.frame = Time.frameCount + (wait is WaitForEndOfFrame && !endOfFrame ? 0 : 1);
			co.until = wait is WaitForSeconds s ? Time.time + s.seconds : 0f;
		}
		static void RunCoroutines()
		{
			for (int i = 0; i < coroutines.Count; i++)
			{
				Coroutine co = coroutines[i];
				if (co.done || !co.owner || Time.frameCount < co.frame || co.wait is WaitForEndOfFrame != endOfFrame) continue;
				bool ready = co.wait switch
				{
					WaitForSeconds => Time.time >= co.until,
					Coroutine n => n.done,
					AsyncOperation a => a.isDone,
					_ => true
				};
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done || !c.owner);
		}

		static void RunInvokes()
		{
			for (int i = 0; i < invokes.Count; i++)
			{
				Invocation inv = invokes[i];
				if (inv.cancelled || !inv.owner || Time.time < inv.due) continue;
				inv.due += inv.rate;
				Call(inv.owner, inv.name);
			}
			invokes.RemoveAll(i => i.cancelled || !i.owner);
		}
	}
}
