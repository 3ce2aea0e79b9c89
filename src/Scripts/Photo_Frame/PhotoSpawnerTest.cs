/*
 * Lays out one frame prefab instance per photo in the current lists, on a grid. It starts once the
 * room manager exists and reports initialized, then spawns one frame every 0.1 seconds until the
 * counted total is reached.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PhotoSpawnerTest : MonoBehaviour
{
	public GameObject framePrefab;

	public int columns = 15;

	public int currPhotos;

	private Vector2 framePos = new Vector2(0f, 0f);

	private int totalPhotos;

	private GameObject photoParent;

	public virtual void Start()
	{
		photoParent = new GameObject("Photo Frames");
		StartCoroutine_Auto(Initialize());
	}

	public virtual IEnumerator Initialize()
	{
		while (LevelManager.roomManager == null)
		{
			yield return null;
		}
		while (!LevelManager.roomManager.initialized)
		{
			yield return null;
		}
		// The total is taken once, before any frame spawns. Each PhotoFrame removes its photo from
		// the lists as it wakes, so counting again later would give a smaller number.
		totalPhotos = LevelManager.currCatPhotos.landscapePhotos.Count + LevelManager.currCatPhotos.portraitPhotos.Count + LevelManager.currCatPhotos.squarePhotos.Count + LevelManager.currDogPhotos.landscapePhotos.Count + LevelManager.currDogPhotos.portraitPhotos.Count + LevelManager.currDogPhotos.squarePhotos.Count;
		InvokeRepeating("SpawnPhoto", 0f, 0.1f);
	}

	public virtual void SpawnPhoto()
	{
		if (currPhotos >= totalPhotos)
		{
			CancelInvoke("SpawnPhoto");
			return;
		}
		// framePos is in this object's local grid units. TransformPoint places it in the world, so
		// the grid follows this object's position, rotation and scale.
		GameObject frame = (GameObject)UnityEngine.Object.Instantiate(framePrefab, transform.TransformPoint(framePos), transform.rotation);
		frame.transform.parent = photoParent.transform;
		currPhotos++;
		// Fills rows left to right, then steps down one unit. With 15 columns, frame 16 goes to
		// column 1 of the second row, at (1, -1).
		framePos = new Vector2(currPhotos % columns, -(currPhotos / columns));
	}
}
