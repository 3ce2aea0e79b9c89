// Replacement for the InControl plug-in: the controller, its controls, and the once-a-frame update of all action sets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public class InputControl : OneAxisInputControl
	{
		internal float raw;
	}

	public class InputDevice
	{
		/// <summary>
		/// Fixed here; in InControl each device has its own Name.
		/// </summary>
		internal const string Name = "Controller";
		internal readonly Dictionary<InputControlType, InputControl> Controls = Enum.GetValues<InputControlType>().ToDictionary(t => t, t => new InputControl());
		public InputControl LeftBumper => Controls[InputControlType.LeftBumper];
		public InputControl RightBumper => Controls[InputControlType.RightBumper];
		public InputControl LeftTrigger => Controls[InputControlType.LeftTrigger];
		public InputControl RightTrigger => Controls[InputControlType.RightTrigger];
		public InputControl RightStickY => Controls[InputControlType.RightStickY];
		public bool MenuWasPressed => Controls[InputControlType.Start].WasPressed;

		// Stand-in only: the host sets a control (0..1; RightStickY -1..1, kept in step with RightStickUp/Down).
		public void SetControl(InputControlType control, float value)
		{
			Controls[control].raw = value;
			InputControl up = Controls[InputControlType.RightStickUp], down = Controls[InputControlType.RightStickDown];
			if (control == InputControlType.RightStickY)
			{
				up.raw = Math.Max(value, 0);
				down.raw = Math.Max(-value, 0);
			}
			else RightStickY.raw = up.raw - down.raw;
		}
	}

	public static class InputManager
	{
		internal static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();
		static int frame = -1;
		/// <summary>
		/// Never replaced here; InControl switches to the device last used.
		/// </summary>
		public static InputDevice ActiveDevice { get; } = new InputDevice();

		// Samples the controller and every action set at the first read of a frame.
		internal static void Tick()
		{
			if (Time.frameCount == frame) return;
			frame = Time.frameCount;
			foreach (InputControl c in ActiveDevice.Controls.Values) c.Set(c.raw);
			for (int i = 0; i < sets.Count; i++) sets[i].Update();
		}
	}

	// Carried by the "InControl" object: samples input every frame even when no script reads it.
	public class InControlManager : MonoBehaviour
	{
		void Awake() => DontDestroyOnLoad(gameObject);
		void Update() => InputManager.Tick();
	}
}
