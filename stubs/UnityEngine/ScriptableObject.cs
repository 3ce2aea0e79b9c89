// Stand-in for the Unity engine (UnityEngine): ScriptableObject (data assets, also made by class name).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className) => (ScriptableObject)Activator.CreateInstance(AssetLoader.FindType(className), true);
	}
}
