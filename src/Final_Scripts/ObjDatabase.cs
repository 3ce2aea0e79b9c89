/*
 * Asset grouping ObjList entries, each naming a type and its prefabs.
 */
using UnityEngine;

[System.Serializable]
public class ObjDatabase : ScriptableObject {
	public ObjList[] typeList;
}
