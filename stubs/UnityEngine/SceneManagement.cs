// Stand-in for the Unity engine (UnityEngine.SceneManagement): the namespace a script imports; nothing in it is called.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
