using UnityEngine;
using System;

// Play with changed gravity for some reason
[System.Serializable]
public class GravityEvent : EventObject
{
	public Vector3 newGravity;							// New gravity
	
	Vector3 startGravity;									// Old gravity
	
	public GravityEvent()
	{
		newGravity = new Vector3(0, -1.622f, 0);
	}
	
	// Change gravity to new gravity
	public override void StartEvent()
	{
		// Physics.gravity is global, so the change affects every rigidbody in the scene until
		// StopEvent.
		startGravity = Physics.gravity;
		// A zero newGravity leaves the current gravity unchanged.
		Physics.gravity = (newGravity == Vector3.zero) ? Physics.gravity : newGravity;
	}

	// Change gravity back
	public override void StopEvent()
	{
		Physics.gravity = startGravity;
		
		base.StopEvent();
	}
}
