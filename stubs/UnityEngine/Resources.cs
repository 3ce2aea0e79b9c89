// Stand-in for the Unity engine (UnityEngine): Resources (assets shipped in the Resources folder) and TextAsset.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string Root => AppContext.BaseDirectory + "Resources/";
		public static Object Load(string path) => AssetLoader.Load(path);
		// The lines of a text file under Resources; none when it is missing.
		internal static string[] Lines(string path) => Load(path) is TextAsset t ? t.text.Split('\n') : new string[0];
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
