// Replacement for the InControl plug-in: bindings of an action to a key, a mouse control or a controller control.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace InControl
{
	public abstract class BindingSource
	{
		internal float last;
		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		public abstract BindingSourceType BindingSourceType { get; }
		// "Kind:Member", the form a binding is saved in; two bindings are equal when it is.
		internal abstract string Code { get; }
		internal abstract float GetValue();

		internal static BindingSource Parse(string code)
		{
			string[] p = code.Split(':');
			switch (p[0])
			{
				case "Key": return new KeyBindingSource(Enum.Parse<Key>(p[1]));
				case "Mouse": return new MouseBindingSource(Enum.Parse<Mouse>(p[1]));
				default: return new DeviceBindingSource(Enum.Parse<InputControlType>(p[1]));
			}
		}

		internal static string Spaced(string s) => Regex.Replace(s, "(?<=[a-z])(?=[A-Z])", " ");
		public override bool Equals(object other) => other is BindingSource b && b.Code == Code;
		public override int GetHashCode() => Code.GetHashCode();
		public static bool operator ==(BindingSource a, BindingSource b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);
	}

	public class KeyBindingSource : BindingSource
	{
		readonly Key key;
		readonly KeyCode code;

		/// <summary>
		/// Binds one key only, where InControl's KeyBindingSource takes a combination of keys with
		/// modifiers.
		/// </summary>
		public KeyBindingSource(Key key)
		{
			this.key = key;
			code = CodeOf(key);
		}

		internal static KeyCode CodeOf(Key key) => Enum.Parse<KeyCode>(key.ToString());
		public override string Name => key.ToString().StartsWith("Alpha") ? key.ToString().Substring(5) : Spaced(key.ToString());
		public override string DeviceName => "Keyboard";
		public override BindingSourceType BindingSourceType => BindingSourceType.KeyBindingSource;
		internal override string Code => "Key:" + key;
		internal override float GetValue() => Input.GetKey(code) ? 1 : 0;
	}

	public class MouseBindingSource : BindingSource
	{
		readonly Mouse control;

		public MouseBindingSource(Mouse control)
		{
			this.control = control;
		}

		public override string Name => control switch
		{
			Mouse.LeftButton => "Left Mouse Button", Mouse.RightButton => "Right Mouse Button", Mouse.MiddleButton => "Middle Mouse Button",
			Mouse.NegativeX => "Mouse Move Left", Mouse.PositiveX => "Mouse Move Right", Mouse.NegativeY => "Mouse Move Down", _ => "Mouse Move Up"
		};
		public override string DeviceName => "Mouse";
		public override BindingSourceType BindingSourceType => BindingSourceType.MouseBindingSource;
		internal override string Code => "Mouse:" + control;

		internal override float GetValue() => control switch
		{
			<= Mouse.MiddleButton => Input.GetMouseButton((int)control) ? 1 : 0,
			Mouse.NegativeX => Math.Max(-Input.GetAxis("Mouse X"), 0), Mouse.PositiveX => Math.Max(Input.GetAxis("Mouse X"), 0),
			Mouse.NegativeY => Math.Max(-Input.GetAxis("Mouse Y"), 0), _ => Math.Max(Input.GetAxis("Mouse Y"), 0)
		};
	}

	public class DeviceBindingSource : BindingSource
	{
		readonly InputControlType control;

		public DeviceBindingSource(InputControlType control)
		{
			this.control = control;
		}

		// Face buttons are named as on the controller whose sprites the game falls back to.
		public override string Name => control switch
		{
			InputControlType.Action1 => "A", InputControlType.Action2 => "B", InputControlType.Action3 => "X", InputControlType.Action4 => "Y",
			InputControlType.Select => "Back", _ => Spaced(control.ToString())
		};
		/// <summary>
		/// Always "Controller" in this stub, unlike InControl, which gives the name of the device
		/// the action is bound to.
		/// </summary>
		public override string DeviceName => InputDevice.Name;
		public override BindingSourceType BindingSourceType => BindingSourceType.DeviceBindingSource;
		internal override string Code => "Device:" + control;
		/// <summary>
		/// Reads only InputManager.ActiveDevice, where InControl's GetValue reads the device it is
		/// passed.
		/// </summary>
		internal override float GetValue() => InputManager.ActiveDevice.Controls[control].cur;
	}
}
