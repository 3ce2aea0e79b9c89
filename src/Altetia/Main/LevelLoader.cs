/*
 * Unloads unused assets and loads a scene asynchronously. Start and CollectGarbage launch the same
 * two coroutines, and each coroutine yields once per frame until its operation is done.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class LevelLoader : MonoBehaviour
{
	public virtual void Start () 
	{
		// Both coroutines run side by side, and the scene load does not wait for the unload.
		StartCoroutine_Auto(UnloadAssets()); 
		StartCoroutine_Auto(LoadSceneAsync()); 
	}
	
	public virtual void CollectGarbage () 
	{
		StartCoroutine_Auto(UnloadAssets()); 
		StartCoroutine_Auto(LoadSceneAsync()); 
	}
	
	public virtual IEnumerator LoadSceneAsync () 
	{
		// An empty sceneToLoad falls back to the "ProceduralGeneration" scene.
		var sceneName = (LevelManager.sceneToLoad != string.Empty) ? LevelManager.sceneToLoad : "ProceduralGeneration";
		var async = Application.LoadLevelAsync(sceneName);
		while (!async.isDone)
		{
			yield return null;
			// The progress line is written after each frame's yield, so the last log before
			// completion can show less than 1.
			Debug.Log("LOAD PROGRESS: " + async.progress);
		}
		Debug.Log("LOADING DONE");
	}
		
	public virtual IEnumerator UnloadAssets () 
	{
		var async = Resources.UnloadUnusedAssets();
		while (!async.isDone)
			yield return null;
	}
}
