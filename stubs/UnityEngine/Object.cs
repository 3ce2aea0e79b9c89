// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (name, id, Unity's null rules, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = --lastId;
		string objName = "";
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			if (a is null) return b is null || b.destroyed;
			if (b is null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		public static void Destroy(Object obj)
		{
			if (obj) Engine.pendingDestroys.Add(obj);
		}
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go) go.transform.root.gameObject.ddol = true;
		}

		// The active scene objects' components of a type (or the active objects themselves), in creation order.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
				if (go && go.activeInHierarchy)
				{
					if (type == typeof(GameObject)) found.Add(go);
					else found.AddRange(go.GetComponents(type));
				}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) => Clone.Copy(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone.Copy(original, position, rotation);
	}
}
