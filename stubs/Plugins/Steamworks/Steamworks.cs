// Stand-in for the Steamworks.NET plug-in and the Steam client service: the calls the game makes, answered from
// achievements, stats and leaderboard scores held in memory; answers wait for SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1 }

	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(uint appId) { m_GameID = appId; }
	}

	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
	public struct SteamAPICall_t { public ulong m_SteamAPICall; }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserStatsStored_t { }
	public struct UserAchievementStored_t { }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct GameOverlayActivated_t { public byte m_bActive; }

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			SteamAPI.callbacks.Add(func);
			return new Callback<T>();
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { func = func };
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				this.func = func;
			SteamAPI.awaiting[hAPICall.m_SteamAPICall] = result => this.func((T)result, false);
		}
	}

	public static class SteamAPI
	{
		internal const uint AppId = 480;
		internal static readonly List<Delegate> callbacks = new List<Delegate>();
		internal static readonly Dictionary<ulong, Action<object>> awaiting = new Dictionary<ulong, Action<object>>();
		static readonly List<Action> queue = new List<Action>();
		internal static ulong lastCall;
		internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		internal static readonly List<string> boards = new List<string>();
		internal static readonly Dictionary<ulong, int> scores = new Dictionary<ulong, int>();

		// Stand-in only (the game never calls it): delivers what the client has answered since the last call.
		public static void RunCallbacks()
		{
			Action[] answers = queue.ToArray();
			queue.Clear();
			foreach (Action answer in answers)
				answer();
		}

		// Stand-in only: the score the named leaderboard holds for the player.
		public static bool GetUploadedScoreForTest(string leaderboard, out int score)
		{
			return scores.TryGetValue((ulong)(boards.IndexOf(leaderboard) + 1), out score);
		}

		internal static void Reset()
		{
			callbacks.Clear();
			awaiting.Clear();
			queue.Clear();
			achievements.Clear();
			stats.Clear();
			boards.Clear();
			scores.Clear();
		}

		internal static void Post<T>(T param)
		{
			queue.Add(() =>
			{
				foreach (Delegate d in callbacks.ToArray())
					// A handler of a destroyed object went with it.
					if (d is Callback<T>.DispatchDelegate func && !(func.Target is UnityEngine.Object o && !o))
						func(param);
			});
		}

		internal static SteamAPICall_t Answer(object result)
		{
			ulong call = ++lastCall;
			queue.Add(() =>
			{
				if (awaiting.Remove(call, out Action<object> func))
					func(result);
			});
			return new SteamAPICall_t { m_SteamAPICall = call };
		}
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			if (!SteamManager.Initialized)
				return false;
			SteamAPI.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.AppId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		// Stats are held in memory as they are set; the game handles no answer to this.
		public static bool StoreStats()
		{
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			SteamAPI.stats.Clear();
			if (bAchievementsToo)
				SteamAPI.achievements.Clear();
			return true;
		}

		// Every name is an achievement or stat of the game here; what was never set reads false or 0.
		public static bool SetAchievement(string pchName)
		{
			SteamAPI.achievements[pchName] = true;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			SteamAPI.achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		// The client holds no display texts: an achievement's API name stands for its name.
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return pchKey == "name" ? pchName : string.Empty;
		}

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			SteamAPI.stats[pchName] = nData;
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			SteamAPI.stats.TryGetValue(pchName, out pData);
			return true;
		}

		// Every leaderboard name is found; a board is made on its first look-up.
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamAPI.boards.Contains(pchLeaderboardName))
				SteamAPI.boards.Add(pchLeaderboardName);
			ulong board = (ulong)SteamAPI.boards.IndexOf(pchLeaderboardName) + 1;
			return SteamAPI.Answer(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = board }, m_bLeaderboardFound = 1 });
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			ulong board = hSteamLeaderboard.m_SteamLeaderboard;
			if (board == 0 || board > (ulong)SteamAPI.boards.Count)
				return default;
			if (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || !SteamAPI.scores.TryGetValue(board, out int best) || nScore > best)
				SteamAPI.scores[board] = nScore;
			return new SteamAPICall_t { m_SteamAPICall = ++SteamAPI.lastCall };
		}
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			return "";
		}
	}

	public static class SteamUtils
	{
		public static uint GetAppID()
		{
			return SteamAPI.AppId;
		}
	}

	public static class SteamFriends
	{
		// The overlay opens over the game, which Steam reports to the game.
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			SteamAPI.Post(new GameOverlayActivated_t { m_bActive = 1 });
		}
	}
}
