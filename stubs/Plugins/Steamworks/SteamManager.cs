// Stand-in for the Steam client's start-up (SteamManager): no Steam client runs here, so the game takes its local path.
public static class SteamManager
{
	public static bool Initialized { get; private set; }

	// Stand-in only: a test turns on a fresh client with nothing stored (or turns it off).
	public static void InitializeForTest(bool on = true)
	{
		Initialized = on;
		Steamworks.SteamAPI.Reset();
	}
}
