/*
 * Plays noteSound at the trigger's position whenever the player, anything tagged Paw or a movable
 * item enters it.
 */
using System;
using UnityEngine;

[Serializable]
public class PianoTrigger : MonoBehaviour
{
	public AudioClip noteSound;

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == (int)AltetiaLayers.PLAYER_HIGH || col.CompareTag("Paw") || col.gameObject.layer == (int)AltetiaLayers.MOVABLE_ITEMS)
		{
			LevelManager.roomManager.RequestAudioObject(this.transform.position, noteSound);
		}
	}
}
