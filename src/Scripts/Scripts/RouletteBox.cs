/*
 * A box that draws up to numUpgrades upgrades from LevelManager's rare and common pools. It shows
 * them one at a time on a placeholder collectible, switching every timeInterval seconds. When a
 * Paw touches it, it spawns whichever upgrade is showing and returns the rest to the pools they
 * came from. If nothing could be drawn, the box destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RouletteBox : MonoBehaviour
{
	public float timeInterval = 2f;

	public int numUpgrades = 3;

	public GameObject emptyCollectible;

	private List<GameObject> collChoices = new List<GameObject>();

	private GameObject currCollectible;

	private GameObject tempCollectible;

	private Collectible tempScript;

	private int currIndex;

	private float switchTimer;

	private List<Vector2> collAtlasPos = new List<Vector2>();

	/// <summary>
	/// Parallel to collChoices: x is 0 for the rare pool and 1 for the common pool, and y is the
	/// draw slot.
	/// </summary>
	private List<Vector2> collRefs = new List<Vector2>();

	public virtual void Awake()
	{
		for (int i = 0; i < numUpgrades; i++)
		{
			// Each slot goes rare on a 10% roll, or when the common pool is empty, as long as the
			// rare pool has items. A slot with both pools empty is skipped, so fewer than
			// numUpgrades may be drawn. Items are taken from the front of a pool and removed from
			// it.
			if ((UnityEngine.Random.value < 0.1f || LevelManager.upgradePoolCommon.Count == 0) && LevelManager.upgradePoolRare.Count > 0)
			{
				collChoices.Add(LevelManager.upgradePoolRare[0]);
				collAtlasPos.Add(((Collectible)LevelManager.upgradePoolRare[0].GetComponent(typeof(Collectible))).atlasPos);
				collRefs.Add(new Vector2(0f, i));
				LevelManager.upgradePoolRare.RemoveAt(0);
			}
			else if (LevelManager.upgradePoolCommon.Count > 0)
			{
				collChoices.Add(LevelManager.upgradePoolCommon[0]);
				collAtlasPos.Add(((Collectible)LevelManager.upgradePoolCommon[0].GetComponent(typeof(Collectible))).atlasPos);
				collRefs.Add(new Vector2(1f, i));
				LevelManager.upgradePoolCommon.RemoveAt(0);
			}
		}
		if (collChoices.Count != 0)
		{
			// The placeholder is parented to the box and starts out showing the first choice's
			// atlas position.
			tempCollectible = (GameObject)UnityEngine.Object.Instantiate(emptyCollectible, this.transform.position, Quaternion.identity);
			tempCollectible.transform.parent = this.transform;
			tempScript = (Collectible)tempCollectible.GetComponent(typeof(Collectible));
			tempScript.atlasPos = collAtlasPos[currIndex];
		}
		else
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	public virtual void Update()
	{
		// The frame that reaches the interval only adds time; the switch happens on the next
		// frame, so each step is a little longer than timeInterval.
		if (switchTimer >= timeInterval)
		{
			// Steps through the choices and wraps; with three, the order is 0, 1, 2, 0.
			currIndex = ((currIndex != collChoices.Count - 1) ? (currIndex + 1) : 0);
			tempScript.atlasPos = collAtlasPos[currIndex];
			tempScript.UpdateUVs();
			switchTimer = 0f;
		}
		else
		{
			switchTimer += Time.deltaTime;
		}
	}

	public virtual void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Paw"))
		{
			UnityEngine.Object.Destroy(tempCollectible);
			UnityEngine.Object.Instantiate(collChoices[currIndex], this.transform.position, Quaternion.identity);
			// Both parallel lists drop the same entry so their indexes stay aligned. The leftover
			// choices are then added to the end of the pool each came from.
			collChoices.RemoveAt(currIndex);
			collRefs.RemoveAt(currIndex);
			for (int i = 0; i < collChoices.Count; i++)
			{
				if (collRefs[i].x == 0f)
				{
					LevelManager.upgradePoolRare.Add(collChoices[i]);
				}
				else if (collRefs[i].x == 1f)
				{
					LevelManager.upgradePoolCommon.Add(collChoices[i]);
				}
			}
			// Only one pick is possible; the box is destroyed after it.
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
