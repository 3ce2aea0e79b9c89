/*
 * Stores inspector-set hanging objects, a hook rigidbody and a break force that defaults to 600.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class HangingPhysObjs : MonoBehaviour
{
	public List<GameObject> hangObjs = new List<GameObject>();
	public Rigidbody hookRB;
	public float breakForce = 600;
}
