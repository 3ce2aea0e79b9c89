// Replacement for the NGUI plug-in: NGUITools (AddChild, Destroy, GetActive).
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab (engine Instantiate) under parent, keeping its local position, rotation and scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// The object leaves its parent at once (so a loop over the parent's children ends) and is destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}
}
