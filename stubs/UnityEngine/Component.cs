// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and the attributes scripts carry.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public bool CompareTag(string t) => gameObject.CompareTag(t);

		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component[] GetComponentsInChildren(Type t) => gameObject.GetComponentsInChildren(t, false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type t) => gameObject.GetComponentInChildren(t);
		// This object or the nearest active ancestor with one.
		public T GetComponentInParent<T>()
		{
			for (Transform p = transform; p != null; p = p.parent)
				if (p.gameObject.activeInHierarchy && p.gameObject.GetComponent(typeof(T)) is T c) return c;
			return default;
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (gameObject.live && gameObject.activeInHierarchy)
				{
					if (value) Engine.Activate(this);
					else Engine.Deactivate(this);
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped here, unlike Unity, whose attribute keeps it in a header
		/// field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// Min and max are dropped here, unlike Unity, whose attribute keeps them in min and max
		/// fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
