/*
 * Swings a door about its local Y axis between a closed angle read in Start and that angle plus
 * openAngle, using coroutines that turn it at most 100 degrees per second. Start opens the door
 * straight away, and LockDoor, UnlockDoor and RotateDoor each set locked once their motion
 * finishes.
 */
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
		
		// The cast drops fractional degrees, so 37.8 becomes 37; the angle helpers take the
		// shortest way round, so an angUnlocked of 350 + 90 = 440 is reached as 80.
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
			// Heads to the open angle while locked is true and to the closed angle otherwise,
			// turning at most Time.deltaTime * 100 degrees this frame.
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, 
				locked ? Mathf.MoveTowardsAngle(rot.eulerAngles.y, angUnlocked, Time.deltaTime * 100) : 
				Mathf.MoveTowardsAngle(rot.eulerAngles.y, angLocked, Time.deltaTime * 100),
				rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			
			done = Mathf.Abs(Mathf.DeltaAngle(thisTransform.localRotation.eulerAngles.y, locked ? angUnlocked : angLocked)) < 0.01f;
			
			yield return null;
		}
		
		// Flipping only after the target is within 0.01 degrees makes each call toggle the door
		// once.
		locked = !locked;
	}
	
	//Don't call this in "update", but in order in another script., so I can unlock and lock doors as needed.//    
	public virtual IEnumerator LockDoor()
	{
		bool done = false;
		
		while(!done)
		{
			Quaternion rot = thisTransform.localRotation;
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, Mathf.MoveTowardsAngle(rot.eulerAngles.y, angLocked, Time.deltaTime * 100), rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			done = Mathf.Abs(Mathf.DeltaAngle(thisTransform.localRotation.eulerAngles.y, angLocked)) < 0.01f;
			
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
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, Mathf.MoveTowardsAngle(rot.eulerAngles.y, angUnlocked, Time.deltaTime * 100), rot.eulerAngles.z);
			thisTransform.localRotation = rot;
			done = Mathf.Abs(Mathf.DeltaAngle(thisTransform.localRotation.eulerAngles.y, angUnlocked)) < 0.01f;
			
			yield return null;
		}
		
		locked = false;
	}
}
