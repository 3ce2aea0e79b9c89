/*
 * Rolls once at Start and, if the roll is below chance, spawns a bonus collectible of the set type
 * at this position. Spawning waits until the room manager is initialized and happens at most once.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnBonusUpgrade : MonoBehaviour
{
	public BonusCollType collectibleType;

	[Range(0f, 1f)]
	public float chance;

	private bool spawned;

	private float rndVal;

	public virtual void Start()
	{
		rndVal = UnityEngine.Random.value;
	}

	public virtual void Update()
	{
		// Checked every frame because the room manager may not be ready at Start; the last
		// condition means rndVal < chance.
		if (!spawned && LevelManager.roomManager.initialized && !(rndVal >= chance))
		{
			LevelManager.roomManager.SpawnCollectible(this.transform.position, null, (int)collectibleType, false);
			spawned = true;
		}
	}
}
