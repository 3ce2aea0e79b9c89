using UnityEngine;
using System;
using Random = UnityEngine.Random;

// Instantiates event objects for different events when the event is activated
[System.Serializable]
public class SpecialEvent : ScriptableObject
{
	public string eventName, eventText;
	public float eventDur;
	[HideInInspector]
	public float startTime;					// Used for timing events
	public GameObject spawnObj;				// Event script instantiated by this event

	public bool spawnInRoom;				// Spawn an event object if true, or instantiate

	// Spawn position coordinates could be: "random", "center", "min", "max", or a number
	public string spawnX, spawnY, spawnZ;

	public bool excludeFromLB;				// Exclude from leaderboard when running this event, or no
	public bool flashy;						// If true, event does something that's potentially flashy, so can't be used with photosensitivity setting

	GameObject spawnedObj;
	EventObject spawnedObjScr;

	/// <summary>
	/// Spawn axes default to "0", so an object spawned in a room lands at the world origin.
	/// </summary>
	public SpecialEvent()
	{
		eventName = string.Empty;
		eventText = string.Empty;

		spawnX = "0";
		spawnY = "0";
		spawnZ = "0";
	}

	// Initial setup
	public virtual void init(string eN, string eTx, float eD, GameObject sO, bool sIR, string sX, string sY, string sZ, bool fl)
	{

		eventName = eN;
		eventText = eTx;
		eventDur = eD;
		
		spawnObj = sO;
		
		spawnInRoom = sIR;
		spawnX = sX;
		spawnY = sY;
		spawnZ = sZ;
		flashy = fl;
	}
	
	// Spawn the "EventObject" script
	public virtual void StartEvent()
	{
		int rand = Random.Range(0, LevelManager.roomTransforms.Count);

		// If the random room is the current one and another exists, take the next room, wrapping
		// to 0. Example: 3 rooms, current 2, rand 2 gives 0.
		if(rand == LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform) && LevelManager.roomTransforms.Count > 1)
			rand = rand != LevelManager.roomTransforms.Count - 1 ? rand + 1 : 0;

		// Each room transform needs a child named "Trigger" with a Collider. Its bounds are the
		// spawn area and are handed to the event object.
		Transform t = LevelManager.roomTransforms[rand].Find("Trigger");
		Collider c = (Collider)t.GetComponent(typeof(Collider));

		spawnedObj = (GameObject)Instantiate(spawnObj, GetSpawnPos(c.bounds), Quaternion.identity);
		// spawnObj must carry an EventObject component.
		spawnedObjScr = (EventObject)spawnedObj.GetComponent(typeof(EventObject));
		spawnedObjScr.roomTransform = t;
		spawnedObjScr.roomBounds = c.bounds;
		spawnedObjScr.eventDur = eventDur;
		spawnedObjScr.StartEvent();
	}
	
	public virtual void StopEvent()
	{
		// Valid only after StartEvent has set spawnedObjScr.
		spawnedObjScr.StopEvent();
	}
	
	// Determine spawn position of instantiated object
	public virtual Vector3 GetSpawnPos(Bounds roomBounds)
	{
		// With spawnInRoom false, or an unrecognised axis string, that axis stays 0.
		Vector3 pos = new Vector3 (0, 0, 0);
		int parsed = 0;

		if(spawnInRoom)
		{
			// Integers are absolute world coordinates, not offsets into the room. "2.5" fails int
			// parsing and leaves the axis at 0.
			if(int.TryParse(spawnX, out parsed))
				pos.x = parsed;
			else if(spawnX == "center")
				pos.x = roomBounds.center.x;
			else if(spawnX == "random")
				pos.x = Random.Range(roomBounds.min.x, roomBounds.max.x);
			else if(spawnX == "min")
				pos.x = roomBounds.min.x;
			else if(spawnX == "max")
				pos.x = roomBounds.max.x;
			
			if(int.TryParse(spawnY, out parsed))
				pos.y = parsed;
			else if(spawnY == "center")
				pos.y = roomBounds.center.y;
			else if(spawnY == "random")
				pos.y = Random.Range(roomBounds.min.y, roomBounds.max.y);
			else if(spawnY == "min")
				pos.y = roomBounds.min.y;
			else if(spawnY == "max")
				pos.y = roomBounds.max.y;
			
			if(int.TryParse(spawnZ, out parsed))
				pos.z = parsed;
			else if(spawnZ == "center")
				pos.z = roomBounds.center.z;
			else if(spawnZ == "random")
				pos.z = Random.Range(roomBounds.min.z, roomBounds.max.z);
			else if(spawnZ == "min")
				pos.z = roomBounds.min.z;
			else if(spawnZ == "max")
				pos.z = roomBounds.max.z;
		}

		return pos;
	}
}
