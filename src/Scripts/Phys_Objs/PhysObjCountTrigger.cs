/*
 * Plays a sound when a movable item enters the trigger, or the player when countPlayer is set, and
 * has a PhysObj that has not yet been counted call CountObject(2f). With countOnce set, only the
 * first qualifying entry has any effect.
 */
using System;
using UnityEngine;

[Serializable]
public class PhysObjCountTrigger : MonoBehaviour
{
	public AudioClip countSound;

	public bool countPlayer;

	public bool countOnce;

	private bool counted;

	public virtual void OnTriggerEnter(Collider col)
	{
		// Movable items always qualify; the player's high layer qualifies only when countPlayer is
		// true.
		if (!counted && ((countPlayer && col.gameObject.layer == (int)AltetiaLayers.PLAYER_HIGH) || col.gameObject.layer == (int)AltetiaLayers.MOVABLE_ITEMS))
		{
			LevelManager.roomManager.RequestAudioObject(this.transform.position, countSound);
			PhysObj physObj = (PhysObj)col.gameObject.GetComponent(typeof(PhysObj));
			// An object that was already counted still plays the sound but is not counted again.
			if (physObj != null && !physObj.hasBeenCounted)
			{
				physObj.CountObject(2f);
			}
			if (countOnce)
			{
				counted = true;
			}
		}
	}
}
