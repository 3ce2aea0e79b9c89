/*
 * Asset pairing a type name with an array of prefab objects.
 */
using UnityEngine;


[System.Serializable]
public class ObjList : ScriptableObject {
	public string typeName;
	public GameObject[] objList;
}
