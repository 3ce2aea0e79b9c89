using UnityEngine;

// This class defines the wall prefabs used for the level
[System.Serializable]
public class Walls : ScriptableObject 
{
	public int wallY;

	// Regular wall, corner (left corner), t-corner, x-corner, door frame, door, and window
	public GameObject wall1, corner1, cornerT1, cornerX1, doorFrame, door, window;
}
