/*
 * Asset holding a list of power-up prefabs, started empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpList : ScriptableObject {
	public List<GameObject> powerUps = new List<GameObject>();
}
