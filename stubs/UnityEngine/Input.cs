// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse buttons and axes, set by the host each frame) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> host = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// Host side: the state holds until set again; edges show for exactly one frame.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) host.Add(key);
			else host.Remove(key);
		}
		public static void SetAxis(string name, float value) => axes[name] = value;
		internal static void Advance()
		{
			before = now;
			now = new HashSet<KeyCode>(host);
		}

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		// Unity's default "Horizontal" and "Vertical" axes follow the arrow and WASD keys (unsmoothed here); other axes are the host's.
		public static float GetAxis(string axisName) => axisName switch
		{
			"Horizontal" => Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow),
			"Vertical" => Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow),
			_ => axes.TryGetValue(axisName, out float v) ? v : 0f
		};
		static float Held(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
	}

	public enum KeyCode
	{
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, F11 = 292,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323	// the other buttons follow it
	}
}
