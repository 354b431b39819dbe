// Stand-in for SteamEvents, the game's bridge to Steam's achievement service (not available here): it only logs.
public static class SteamEvents {
	public static void Reset() { System.Console.WriteLine("Steam: achievements reset"); }
	public static void UnlockAchive(string achievementName) { System.Console.WriteLine("Steam: achievement " + achievementName + " unlocked"); }
}
