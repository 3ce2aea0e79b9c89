using UnityEngine;
using System;
using System.Collections.Generic;

// Tracks when the player enters and exits the room and activates that room, and keeps track of which other rooms are adjacent and should also be activated
[System.Serializable]
public class EnterRoom : MonoBehaviour 
{
	public string roomName;
	public int roomNumber;
	
	RoomManager roomManager;
	GameObject playerObj;
	
	bool inTrigger;				// Tracks if we're currently standing in the room, unless we could exit from hanging off a windowsill, but whatever lol
	
	public EnterRoom()
	{
		roomName = string.Empty;
	}
	
	public virtual void Start()
	{
		roomManager = LevelManager.roomManager;
	}
	
	public virtual void Update()
	{	
		if(roomManager.initialized)
		{	
			// Get player object		
			if(playerObj == null)
				playerObj = GameObject.Find("FPSController(Clone)");
		}
	}
	
	// Initialize room
	public virtual void Init(string rN, int rNum)
	{
		roomName = rN;
		roomNumber = rNum;
	}

	public virtual void OnTriggerStay(Collider col)
	{
		// inTrigger makes the room switch run once per entry instead of on every physics step
		// while the player stays inside.
		if(!inTrigger && roomManager != null && roomManager.initialized)
		{
			// The player is found by its instantiated prefab name.
			if(playerObj != null && col.gameObject.name == "FPSController(Clone)")
			{
				// Currently, I just track and activate the closest room to the player, not tons of rooms at once, so
				// there should be no new rooms activated while the player is standing in the same room
				
				LevelManager.currRoomTransform = this.transform.parent;
				
				inTrigger = true;
				
				// Every room is set. This room and its adjacent rooms are turned on, and all
				// others are turned off. DisableRenderers reads roomsActive.
				for(int i = 0; i < LevelManager.roomTransforms.Count; i++)
				{
					if(i == roomNumber || LevelManager.adjRooms[roomNumber].Contains(i))
					{
						SetRoomRenderers(i, true);
						LevelManager.roomsActive[i] = true;
					}
					else
					{
						SetRoomRenderers(i, false);
						LevelManager.roomsActive[i] = false;
					}
				}
			} 
		}
	}
		
	// Set renderers in either current room or all adjacent rooms to disabled or enabled
	public virtual void SetRoomRenderers(int rNum, bool turnOn)
	{
		foreach(KeyValuePair<int, List<Renderer>> item in LevelManager.roomRendererDicts[rNum])
		{
			for(int j = 0; j < item.Value.Count; j++)
			{
				// Null entries, for example destroyed renderers, are skipped.
				if(item.Value[j] != null)
				{
					item.Value[j].enabled = turnOn;
				}
			}
		}
	}
		
	// Once outside the room, allow entering it to be tracked again
	public virtual void OnTriggerExit(Collider col)
	{
		// Any collider leaving clears the flag, not just the player. The player's next
		// OnTriggerStay then runs the room switch again.
		inTrigger = false;
	}
}
