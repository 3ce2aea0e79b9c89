// Stand-in for the Unity engine (UnityEngine): the copy behind Instantiate (Unity's serialisation rule, references inside the copy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Clone
	{
		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A null original reaches this line and GetType throws a NullReferenceException,
				// unlike Unity's Instantiate, which throws an ArgumentException for a null
				// original.
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = o;
				CopyFields(original, o, map);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component c && c is not Transform)
				{
					CopyFields(c, p.Value, map);
					if (c is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
				}
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			copy.Register();
			if (copy.activeInHierarchy) Engine.ActiveChanged(copy, true);
			return map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
				if (c is not Transform) map[c] = go.AddQuiet(c.GetType());
			foreach (Transform ch in src.transform.children)
				CopyTree(ch.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// Serialised fields: public and not [NonSerialized], or [SerializeField]; of built-in types, all their own fields but [NonSerialized] ones.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
			var list = new List<FieldInfo>();
			bool builtIn = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (builtIn ? !f.IsNotSerialized : (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialised(f.FieldType)))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}
		internal static bool Serialised(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serialised(t.GetElementType());
			if (IsList(t)) return !IsCollection(t.GetGenericArguments()[0]) && Serialised(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.Assembly == typeof(Object).Assembly ? t.IsValueType : IsPlain(t));
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsCollection(Type t) => t.IsArray || IsList(t);
		// A [Serializable] class or struct of the game's own.
		internal static bool IsPlain(Type t) => !t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && t.IsDefined(typeof(SerializableAttribute), false)
			&& !(t.Namespace ?? "").StartsWith("System") && t.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t);

		// Unity makes a serialised object without a parameterless constructor without running any constructor.
		internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		// After loading, serialised strings, arrays, lists and plain objects are never null, as after Unity's deserialisation.
		internal static void Normalize(object o) => CopyFields(o, o, new Dictionary<Object, Object>());
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(dst.GetType())) f.SetValue(dst, Value(f.GetValue(src), f.FieldType, map, depth));
		}
		// Unity's serialiser never keeps null strings, arrays, lists or plain classes (down to its depth limit, 7): they come back empty.
		static object Value(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (t.IsArray)
			{
				var src = (Array)v;
				Array a = Array.CreateInstance(t.GetElementType(), src?.Length ?? 0);
				for (int i = 0; i < a.Length; i++) a.SetValue(Value(src.GetValue(i), t.GetElementType(), map, depth), i);
				return a;
			}
			if (IsList(t))
			{
				var l = (IList)Activator.CreateInstance(t);
				if (v != null) foreach (object e in (IList)v) l.Add(Value(e, t.GetGenericArguments()[0], map, depth));
				return l;
			}
			if (t == typeof(string)) return v ?? "";
			if (IsPlain(t))
			{
				if (depth >= 7) return null;
				object n = New(t);
				CopyFields(v ?? n, n, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
