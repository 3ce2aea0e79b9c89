/// <summary>
/// Four screens, MainControls to EditBindings, numbered 0 to 3 in declaration order.
/// </summary>
public enum OptionScreens {MainControls, AudioVisual, Other, EditBindings}
