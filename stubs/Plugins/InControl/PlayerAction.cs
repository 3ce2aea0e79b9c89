// Replacement for the InControl plug-in: actions, two-way axes built from two actions, and listening options.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	// A value sampled once a frame; pressed while it is not zero, edges last one frame.
	public class OneAxisInputControl
	{
		internal float cur, prev;
		public float Value { get { InputManager.Tick(); return cur; } }
		public bool IsPressed => Value != 0;
		public bool WasPressed => Value != 0 && prev == 0;
		public bool WasReleased => Value == 0 && prev != 0;

		internal void Set(float value)
		{
			prev = cur;
			cur = value;
		}
	}

	/// <summary>
	/// Only these five settings exist here, while InControl's listen options also cover the mouse
	/// scroll wheel and duplicate bindings.
	/// </summary>
	public class BindingListenOptions
	{
		public bool IncludeControllers = true, IncludeKeys = true, IncludeMouseButtons = true;
		public uint MaxAllowedBindings;
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
	}

	public class PlayerAction : OneAxisInputControl
	{
		readonly PlayerActionSet owner;
		internal readonly List<BindingSource> bindings = new List<BindingSource>();
		int listenFrame;
		public string Name { get; }
		public ReadOnlyCollection<BindingSource> Bindings => bindings.AsReadOnly();
		public bool IsListeningForBinding => owner.listening == this;

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			this.owner = owner;
		}

		public void AddDefaultBinding(Key key) => AddBinding(new KeyBindingSource(key));
		public void AddDefaultBinding(Mouse control) => AddBinding(new MouseBindingSource(control));
		public void AddDefaultBinding(InputControlType control) => AddBinding(new DeviceBindingSource(control));

		public bool AddBinding(BindingSource binding)
		{
			if (binding == null || bindings.Contains(binding)) return false;
			bindings.Add(binding);
			return true;
		}

		public void ClearBindings() => bindings.Clear();

		public void ListenForBinding()
		{
			owner.listening = this;
			listenFrame = Time.frameCount;
		}

		public void StopListeningForBinding()
		{
			if (IsListeningForBinding) owner.listening = null;
		}

		// Takes the first key, mouse button or controller control that went down in a frame after listening began.
		internal void Listen()
		{
			if (Time.frameCount == listenFrame) return;
			BindingListenOptions o = owner.ListenOptions;
			BindingSource found = null;
			if (o.IncludeKeys)
				foreach (Key k in Enum.GetValues<Key>())
					if (Input.GetKeyDown(KeyBindingSource.CodeOf(k)))
					{
						found = new KeyBindingSource(k);
						break;
					}
			for (int i = 0; o.IncludeMouseButtons && found == null && i <= (int)Mouse.MiddleButton; i++)
				if (Input.GetMouseButtonDown(i)) found = new MouseBindingSource((Mouse)i);
			if (o.IncludeControllers && found == null)
				foreach (KeyValuePair<InputControlType, InputControl> c in InputManager.ActiveDevice.Controls)
					if (c.Key != InputControlType.RightStickY && c.Value.WasPressed)
					{
						found = new DeviceBindingSource(c.Key);
						break;
					}
			if (found == null || (o.OnBindingFound != null && !o.OnBindingFound(this, found))) return;
			while (o.MaxAllowedBindings > 0 && bindings.Count >= o.MaxAllowedBindings) bindings.RemoveAt(0);
			bindings.Add(found);
			owner.listening = null;
			o.OnBindingAdded?.Invoke(this, found);
		}
	}

	public class PlayerOneAxisAction : OneAxisInputControl
	{
		internal readonly PlayerAction negative, positive;

		internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
		{
			this.negative = negative;
			this.positive = positive;
		}
	}
}
