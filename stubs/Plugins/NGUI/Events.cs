// Replacement for the NGUI plug-in: events (EventDelegate, UIEventListener, UIEventTrigger) and UICamera's selection, hover and clicks.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object value;
	}

	public delegate void Callback();
	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	[NonSerialized] MethodInfo method;

	public EventDelegate(Callback call) : this(call.Target as MonoBehaviour, call.Method.Name)
	{
	}

	// The parameters are made from the method's signature, to be filled in before it runs.
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		Method();
	}

	MethodInfo Method()
	{
		if (method != null || !target) return method;
		method = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == methodName);
		int n = method.GetParameters().Length;
		if (parameters == null || parameters.Length != n)
		{
			parameters = new Parameter[n];
			for (int i = 0; i < n; i++) parameters[i] = new Parameter();
		}
		return method;
	}

	public void Execute()
	{
		if (Method() != null && target) method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, Array.ConvertAll(parameters, p => (object)p.value), null);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback call)
	{
		EventDelegate d = new EventDelegate(call);
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l ? l : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();

	void OnHover(bool over)
	{
		if (over) EventDelegate.Execute(onHoverOver);
	}

	void OnSelect(bool selected)
	{
		if (selected) EventDelegate.Execute(onSelect);
	}
}

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Controller }
	public static ControlScheme currentScheme;
	static GameObject selected, hovered;

	// Host: setting it is the controller selecting an object (OnSelect(false) to the old one, OnSelect(true) to the new).
	public static GameObject selectedObject
	{
		get { return selected; }
		set { Change(ref selected, value, "OnSelect"); }
	}

	// Host: setting it is the pointer moving onto an object (OnHover(false) to the old one, OnHover(true) to the new).
	public static GameObject hoveredObject
	{
		get { return hovered; }
		set { Change(ref hovered, value, "OnHover"); }
	}

	static void Change(ref GameObject current, GameObject go, string message)
	{
		if (current == go) return;
		GameObject old = current;
		current = go;
		if (old) old.SendMessage(message, false, SendMessageOptions.DontRequireReceiver);
		if (go) go.SendMessage(message, true, SendMessageOptions.DontRequireReceiver);
	}

	// Host: a mouse click on go: hovers and selects it, then sends it OnClick; nothing if it is inactive or its collider is off.
	public static void Click(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || c && !c.enabled) return;
		currentScheme = ControlScheme.Mouse;
		hoveredObject = go;
		selectedObject = go;
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}
}
