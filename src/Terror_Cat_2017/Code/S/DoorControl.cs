using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.Collections;

/// DEPRECATED ///
// Used in an old version of the game. May or may not be revamped for future use.
[System.Serializable]
public class DoorControl : MonoBehaviour 
{
	public bool locked;
	public int openAngle;

	int angLocked;
	int angUnlocked;
	
	Transform thisTransform;
	
	public List<Transform> connectedRooms;
	
	public DoorControl()
	{
		connectedRooms = new List<Transform>();
	}
	
	// Initial setup
	public virtual void Start()
	{
		locked = false;
		thisTransform = this.transform;
		
		angLocked = (int)thisTransform.localRotation.eulerAngles.y;
		angUnlocked = angLocked + openAngle;
		
		StartCoroutine(UnlockDoor());
	}
	
	public virtual void Update() 
	{
	}
	
	//Rotate the door//
	public virtual IEnumerator RotateDoor()
	{
		bool done = false;
		
		while(!done)
		{
			Quaternion rot = thisTransform.localRotation;
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, 
				locked ? Mathf.Min(angUnlocked, rot.eulerAngles.y + Time.deltaTime * 100) : 
				Mathf.Max(angLocked, rot.eulerAngles.y - Time.deltaTime * 100),
				rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			
			done = !locked ? Mathf.FloorToInt(thisTransform.localRotation.eulerAngles.y) == angLocked : Mathf.FloorToInt(thisTransform.localRotation.eulerAngles.y) == angUnlocked;
			
			yield return null;
		}
		
		locked = !locked;
	}
	
	//Don't call this in "update", but in order in another script., so I can unlock and lock doors as needed.//    
	public virtual IEnumerator LockDoor()
	{
		bool done = false;
		
		while(!done)
		{
			Quaternion rot = thisTransform.localRotation;
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, Mathf.Max(angLocked, rot.eulerAngles.y - Time.deltaTime * 100), rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			done = Mathf.FloorToInt(thisTransform.localRotation.eulerAngles.y) == angLocked;
			
			yield return null;
		}
		
		locked = true;
	}
	
	public virtual IEnumerator UnlockDoor()
	{
		bool done = false;
		
		while(!done)
		{
			Quaternion rot = thisTransform.localRotation;
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, Mathf.Min(angUnlocked, rot.eulerAngles.y + Time.deltaTime * 100), rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			done = Mathf.FloorToInt(thisTransform.localRotation.eulerAngles.y) == angUnlocked;
			
			yield return null;
		}
		
		locked = false;
	}
}
