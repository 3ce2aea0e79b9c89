using UnityEngine;
using System;

// Disable renderers for faraway objects, to improve level performance
[System.Serializable]
public class DisableRenderers : MonoBehaviour 
{
	Transform playerTransform;					// Player transform
	Camera playerCamera;						// Player camera
	MeshRenderer thisMeshRenderer;

	Component[] renderers;						// Get all renderers attached to this gameobject
	
	float currDist;								// Stores distance between this gameobj and player
	float visDist;								// Viewing distance between this gameobj and player
	
	Transform thisTransform;					// The transform attached to this gameobject
	
	bool isVisible;								// Determines if the object is, in fact, visible, to the player. This is always true now, but is designed for visibility checks
	
	bool initialized;							// Have we initialized renderers and transforms, etc.?
	
	public int roomNum;							// This room's number
	Renderer firstRend;
	
	public DisableRenderers()
	{
		isVisible = true;
		
		// This must be a valid room index before SetRenderers runs, because it indexes
		// roomsActive.
		roomNum = -1;
	}
	
	public virtual void Start()
	{
		// The distance check runs every 0.5 s, not every frame. It does nothing until Update has
		// initialized.
		InvokeRepeating("SetRenderers", 0.5f, 0.5f);
	}
	
	public virtual void Update() 
	{
		// If we haven't initialized this gameObj, get all the renderers and transforms
		if(!initialized && LevelManager.roomManager != null && LevelManager.roomManager.initialized)
		{
			playerTransform = LevelManager.roomManager.playerObj.transform;
			
			renderers = GetComponentsInChildren(typeof(Renderer));
			
			// At least one child Renderer is required. The first renderer stands for the whole
			// group's state, since all are toggled together.
			firstRend = (Renderer)renderers[0];
			
			playerCamera = LevelManager.roomManager.playerCamera;
			
			thisTransform = this.transform;
			
			visDist = 100;
			
			initialized = true;
		}
	}
	
	// Set all renderers to false if the object is a certain distance from the player
	public virtual void SetRenderers()
	{
		if(initialized && LevelManager.roomsActive[roomNum])
			if(LevelManager.roomManager != null && LevelManager.roomManager.initialized)
			{
				// Distance is measured on the XZ plane only, so height difference is ignored.
				currDist = Vector2.Distance(new Vector2(thisTransform.position.x, thisTransform.position.z), new Vector2(LevelManager.roomManager.playerPos.x, LevelManager.roomManager.playerPos.z));
				
				// Renderers are only switched when their state must change, using a 100-unit
				// cutoff.
				if(firstRend.enabled && currDist > visDist)
				{
					foreach(Renderer rend in renderers)
						rend.enabled = false;
				}
				else if(!firstRend.enabled && currDist <= visDist)
				{
					foreach(Renderer rend in renderers)
						rend.enabled = true;					
				}
			}
	}
}
