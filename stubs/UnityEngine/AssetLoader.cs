// Stand-in for the Unity engine (UnityEngine): the loader of the Resources folder (JSON assets: data assets, prefabs, art placeholders; text files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetLoader
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// A simple class name ("Cat", "Outer+Inner") in the game, plug-in or engine assembly.
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			AssemblyLoadContext context = AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly);	// the game's own load context (tests run it in theirs)
			foreach (string asm in new[] { "Assembly-CSharp", "Plugins", "UnityEngine" })
			{
				Assembly a;
				try { a = context.LoadFromAssemblyName(new AssemblyName(asm)); }
				catch (IOException) { continue; }
				t = a.GetTypes().FirstOrDefault(x => (x.Namespace == null ? x.FullName : x.FullName.Substring(x.Namespace.Length + 1)) == name);
				if (t != null) break;
			}
			return types[name] = t ?? throw new TypeLoadException("No type " + name);
		}

		/// <summary>
		/// Reads JSON or text files from disk on the first call for a path, where Unity's
		/// Resources.Load reads assets built into the player; later calls for that path give the
		/// cached object.
		/// </summary>
		internal static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o)) return o;
			string file = Resources.Root + path, name = Path.GetFileName(path);
			if (!File.Exists(file + ".json"))
			{
				string text = new[] { ".txt", ".csv", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
				return text == null ? null : cache[path] = new TextAsset { name = name, text = File.ReadAllText(text) };
			}
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			JsonElement json = doc.RootElement;
			string type = json.GetProperty("$type").GetString();
			if (type == "GameObject")
			{
				var fill = new List<(Component, JsonElement)>();
				GameObject go = Build(json, fill);
				go.name = name;
				cache[path] = go;
				foreach ((Component c, JsonElement e) in fill)
				{
					SetMembers(c, e, go);
					Clone.Normalize(c);
				}
				return go;
			}
			o = (Object)Clone.New(FindType(type));
			o.name = name;
			cache[path] = o;
			SetMembers(o, json, null);
			Clone.Normalize(o);
			return o;
		}

		// A prefab's objects and components first; their members once the whole tree exists (for "$path").
		static GameObject Build(JsonElement json, List<(Component, JsonElement)> fill)
		{
			var go = new GameObject(Get(json, "name")?.GetString() ?? "", false);
			if (Get(json, "tag") is JsonElement tag) go.tag = tag.GetString();
			if (Get(json, "layer") is JsonElement layer) go.layer = layer.GetInt32();
			if (Get(json, "active") is JsonElement act) go.SetActive(act.GetBoolean());
			if (Get(json, "position") is JsonElement p) go.transform.localPosition = (Vector3)Value(p, typeof(Vector3), null);
			if (Get(json, "rotation") is JsonElement r) go.transform.localRotation = (Quaternion)Value(r, typeof(Quaternion), null);
			if (Get(json, "scale") is JsonElement s) go.transform.localScale = (Vector3)Value(s, typeof(Vector3), null);
			if (Get(json, "components") is JsonElement comps)
				foreach (JsonElement c in comps.EnumerateArray())
				{
					Type t = FindType(c.GetProperty("$type").GetString());
					fill.Add((t == typeof(Transform) ? go.transform : go.AddQuiet(t), c));
				}
			foreach (Component c in go.comps.ToArray()) go.AddRequired(c.GetType());
			if (Get(json, "children") is JsonElement children)
				foreach (JsonElement ch in children.EnumerateArray()) Build(ch, fill).transform.SetParent(go.transform, false);
			return go;
		}
		static JsonElement? Get(JsonElement json, string key) => json.TryGetProperty(key, out JsonElement v) ? v : null;

		static void SetMembers(object target, JsonElement json, GameObject root)
		{
			foreach (JsonProperty p in json.EnumerateObject())
			{
				if (p.Name.StartsWith("$")) continue;
				MemberInfo m = null;
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = (MemberInfo)t.GetField(p.Name, All | BindingFlags.DeclaredOnly) ?? t.GetProperty(p.Name, All | BindingFlags.DeclaredOnly);
				if (m is FieldInfo f) f.SetValue(target, Value(p.Value, f.FieldType, root));
				else if (m is PropertyInfo prop) prop.SetValue(target, Value(p.Value, prop.PropertyType, root));
				else throw new MissingMemberException(target.GetType().Name, p.Name);
			}
		}

		static float[] Floats(JsonElement v) => v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
		static object Value(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
			if (t == typeof(Vector2)) { float[] a = Floats(v); return new Vector2(a[0], a[1]); }
			if (t == typeof(Vector3)) { float[] a = Floats(v); return new Vector3(a[0], a[1], a[2]); }
			if (t == typeof(Quaternion)) { float[] a = Floats(v); return Quaternion.Euler(a[0], a[1], a[2]); }
			if (t == typeof(Color)) { float[] a = Floats(v); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
			if (t == typeof(Rect)) { float[] a = Floats(v); return new Rect(a[0], a[1], a[2], a[3]); }
			if (t == typeof(Bounds)) return new Bounds((Vector3)Value(v.GetProperty("center"), typeof(Vector3), root), (Vector3)Value(v.GetProperty("size"), typeof(Vector3), root));
			if (t == typeof(LayerMask))
				return (LayerMask)(v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.GetMask(v.EnumerateArray().Select(e => e.GetString()).ToArray()));
			if (t.IsArray)
			{
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Value(items[i], t.GetElementType(), root), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Value(e, t.GetGenericArguments()[0], root));
				return l;
			}
			if (typeof(Object).IsAssignableFrom(t)) return Reference(v, t, root);
			object plain = Clone.New(t);
			SetMembers(plain, v, root);
			return plain;
		}

		static Object Reference(JsonElement v, Type t, GameObject root)
		{
			bool art = !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
			if (v.ValueKind == JsonValueKind.String) return art ? Art(t, v.GetString(), null) : Reference(Load(v.GetString()), t, null);
			if (Get(v, "$art") is JsonElement a) return Art(t, a.GetString(), v);
			if (Get(v, "$ref") is JsonElement r) return Reference(Load(r.GetString()), t, null);
			if (root == null) throw new InvalidDataException("\"$path\" outside a prefab");
			string path = v.GetProperty("$path").GetString();
			Transform found = path == "" ? root.transform : root.transform.Find(path);
			if (found == null) throw new InvalidDataException("No object " + path + " in " + root.name);
			return Reference(found.gameObject, t, Get(v, "$component")?.GetString());
		}
		// A game object as the member's type: itself, or its component of that type (or of the named type).
		static Object Reference(Object o, Type t, string component)
		{
			if (o is not GameObject go || t.IsInstanceOfType(go) && component == null) return o;
			return component != null ? go.GetComponent(component) : go.GetComponent(t);
		}
		// A blank placeholder of an art type; the extra keys set its members.
		static Object Art(Type t, string name, JsonElement? json)
		{
			if (t == typeof(Texture)) t = typeof(Texture2D);
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			if (json is JsonElement j) SetMembers(o, j, null);
			return o;
		}
	}
}
