// GameMode.mode numbers
public static class GameModes
{
	public const int YarnHoarder = 3; // money mode
}
