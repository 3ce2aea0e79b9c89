// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, layers, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool live;	// in the scene (a prefab asset is not)
		internal bool ddol;
		bool selfActive = true;

		/// <summary>
		/// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, whereas Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool live)
		{
			this.name = name;
			this.live = live;
			transform = new Transform();
			Attach(transform);
			if (live) Engine.objects.Add(this);
		}

		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (live && was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}
		/// <summary>
		/// A tag that is not defined just gives false in this stub, unlike Unity, which also
		/// reports that the tag is not defined.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		void Attach(Component c)
		{
			c.gameObject = this;
			comps.Add(c);
			if (live && c is MonoBehaviour b) Engine.behaviours.Add(b);
		}
		// Adds a component without messages or required components (used when building and copying objects).
		internal Component AddQuiet(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			return c;
		}
		internal void AddRequired(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
		}
		// Puts a copy of an asset, with its children, into the scene.
		internal void Register()
		{
			live = true;
			Engine.objects.Add(this);
			foreach (Component c in comps) if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			foreach (Transform ch in transform.children) ch.gameObject.Register();
		}
		public Component AddComponent(Type t)
		{
			AddRequired(t);
			Component c = AddQuiet(t);
			if (live && activeInHierarchy) Engine.Activate(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t)
		{
			foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}
		public T GetComponent<T>() => GetComponent(typeof(T)) is T c ? c : default;
		public Component[] GetComponents(Type t) => comps.FindAll(t.IsInstanceOfType).ToArray();
		public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));

		// Depth-first, this object first; inactive objects only when asked.
		void Collect(Type t, bool inactive, List<Component> list, bool first)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in comps)
				if (t.IsInstanceOfType(c))
				{
					list.Add(c);
					if (first) return;
				}
			foreach (Transform ch in transform.children)
			{
				ch.gameObject.Collect(t, inactive, list, first);
				if (first && list.Count > 0) return;
			}
		}
		public Component[] GetComponentsInChildren(Type t) => GetComponentsInChildren(t, false);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(t, includeInactive, list, false);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		public Component GetComponentInChildren(Type t)
		{
			var list = new List<Component>();
			Collect(t, false, list, true);
			return list.Count > 0 ? list[0] : null;
		}
		static T[] Cast<T>(Component[] a) => Array.ConvertAll(a, c => (T)(object)c);

		// Calls the named method on every script of this object (disabled ones too), as Unity does.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, methodName, value);
		}

		// Active scene objects by name, or by path ("a/b").
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			string head = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || go.name != head) continue;
				Transform t = slash < 0 ? go.transform : go.transform.Find(name.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	/// <summary>
	/// Only DontRequireReceiver exists here, unlike Unity, whose enum also has RequireReceiver.
	/// SendMessage above ignores the options, so a missing receiver is never reported.
	/// </summary>
	public enum SendMessageOptions { DontRequireReceiver = 1 }
}
