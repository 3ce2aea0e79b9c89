using UnityEngine;
using System;
using System.Collections.Generic;

// Lists the upgrades that can be equipped in the upgrade station
[System.Serializable]
public class UpgradeList : ScriptableObject
{
	public List<GameObject> commonUpgrades;		// Common-level upgrades
	public List<GameObject> rareUpgrades;		// Rare-level upgrades

	public UpgradeList()
	{
		// The lists start empty, so a new instance never holds null lists.
		commonUpgrades = new List<GameObject>();
		rareUpgrades = new List<GameObject>();
	}
}
