/// <summary>
/// Six player actions, NONE first, numbered 0 to 5 in this order.
/// </summary>
public enum Actions {NONE, MEOW, PICKUP, DROP, BITE, SPECIAL}
