/// <summary>
/// Damage kinds; None, worth zero, is the only value declared here.
/// </summary>
public enum DamageType {None}
