// Stand-in for the Unity engine (UnityEngine): Application (data folders, scene loading, quit), Time, Debug, Screen, Cursor, QualitySettings.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

	public static class Application
	{
		// GAME_DATA_DIR, else GameData under the current folder.
		static string Folder(string sub)
		{
			string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			string dir = Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(root) ? "GameData" : root), sub);
			Directory.CreateDirectory(dir);
			return dir;
		}
		/// <summary>
		/// Unity takes these from the player's install and user folders; here both sit under one
		/// root and are created on each read.
		/// </summary>
		public static string dataPath => Folder("Data");
		public static string persistentDataPath => Folder("Persistent");
		/// <summary>
		/// Fixed at LinuxPlayer whatever system runs it, where Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() => Engine.QuitRequested = true;
		public static void OpenURL(string url) => Console.Error.WriteLine("OpenURL: " + url);	// no browser: the address, as in the engine's log

		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName => loadedLevel < Engine.scenes.Count ? Engine.scenes[loadedLevel].name : "";
		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < Engine.scenes.Count) Engine.pendingScene = index;
		}
		public static void LoadLevel(string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
		public static AsyncOperation LoadLevelAsync(int index)
		{
			LoadLevel(index);
			return Engine.pendingLoad = new AsyncOperation();
		}
		public static AsyncOperation LoadLevelAsync(string name) => LoadLevelAsync(Engine.scenes.FindIndex(s => s.name == name));
	}

	public static class Time
	{
		internal static bool inFixed;
		static float frameDelta;
		static double clock;
		public static float time => (float)clock;
		public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
		public static float unscaledDeltaTime => Engine.FrameTime;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Frames counted times the fixed frame length rather than wall-clock time as in Unity, so
		/// a slow or fast frame moves it no differently.
		/// </summary>
		public static float realtimeSinceStartup => frameCount * Engine.FrameTime;
		public static int frameCount { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			frameDelta = Engine.FrameTime * timeScale;
			clock += frameDelta;
		}
	}

	// Log lines go to standard output only when GAME_DEBUG_LOG is set.
	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message)
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DEBUG_LOG"))) Console.WriteLine(message);
		}
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 }
		};
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public enum CursorLockMode { None, Locked }
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		static string[] levels;
		// One name a line in ProjectSettings/QualityLevels.txt under Resources.
		public static string[] names => levels ??= Array.FindAll(Resources.Lines("ProjectSettings/QualityLevels"), l => l.Trim() != "");
		// Nothing is rendered, so no setting depends on the level.
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}
}
