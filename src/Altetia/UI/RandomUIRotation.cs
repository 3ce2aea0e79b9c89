/*
 * On Awake, sets the z rotation to a random angle between rotRangeMin and rotRangeMax and keeps x
 * and y.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RandomUIRotation : MonoBehaviour
{		
	public float rotRangeMin;
	public float rotRangeMax;
	
	public virtual void Awake () 
	{
		// With -10 and 10, the tilt is at most 10 degrees either way.
		var randRotation    = UnityEngine.Random.Range(rotRangeMin, rotRangeMax);
		var tempZRotation   = this.transform.rotation;
		var eulerRot        = tempZRotation.eulerAngles;
		eulerRot.z          = randRotation;
		tempZRotation.eulerAngles = eulerRot;
		this.transform.rotation = tempZRotation;
	}
}
