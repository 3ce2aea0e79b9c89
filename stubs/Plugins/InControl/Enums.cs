// Replacement for the InControl plug-in: keys, mouse controls, controller controls and binding kinds.
namespace InControl
{
	// Members are named as the engine's KeyCode members they read.
	public enum Key
	{
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Space, Return, Escape, Tab, Backspace, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		UpArrow, DownArrow, LeftArrow, RightArrow
	}

	// The three buttons come first, in the engine's mouse button order.
	public enum Mouse
	{
		LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY
	}

	public enum InputControlType
	{
		Action1, Action2, Action3, Action4, Start, Select, LeftBumper, RightBumper, LeftTrigger, RightTrigger,
		DPadUp, DPadDown, DPadLeft, DPadRight, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickY
	}

	public enum BindingSourceType
	{
		None, DeviceBindingSource, KeyBindingSource, MouseBindingSource
	}
}
