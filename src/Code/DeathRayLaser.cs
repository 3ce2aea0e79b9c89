using UnityEngine;
using System;

// Death ray laser for the kill ray level
[System.Serializable]
public class DeathRayLaser : MonoBehaviour 
{
	public LineRenderer laserLine;					// Laser graphic
	public GameObject sparksObj;					// Sparks graphic on laser end
	
	public LayerMask laserLayers;					// Layers laser collides with
	
	/// <summary>
	/// FixedUpdate casts up to 500 units on laserLayers. The hit point sets the line end, converted
	/// to the line's local space, and places the sparks.
	/// </summary>
	RaycastHit laserHit;							// Tracks position laser hits
	
	public virtual void Start() 
	{
	}

	// Fire laser from current position
	public virtual void FixedUpdate() 
	{
		// Shoot laser from this gameobject's position in forward direction, determine where laser hits, if anywhere
		Physics.Raycast(laserLine.gameObject.transform.position, laserLine.gameObject.transform.forward, out laserHit, 500, laserLayers);
		
		// Laser line's end position
		laserLine.SetPosition(1, laserLine.gameObject.transform.InverseTransformPoint(laserHit.point));
		 
		// Sparks position
		sparksObj.transform.position = laserHit.point;
	}
}
