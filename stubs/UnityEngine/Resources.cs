// Stand-in for the Unity engine (UnityEngine): Resources (assets shipped in the Resources folder) and TextAsset.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string Root => AppContext.BaseDirectory + "Resources/";
		public static Object Load(string path) => AssetLoader.Load(path);
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
