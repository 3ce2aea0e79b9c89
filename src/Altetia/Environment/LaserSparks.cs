/*
 * Pushes bodies on four layers that enter this trigger backward along the object's forward axis.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LaserSparks : MonoBehaviour
{
	public virtual void OnTriggerEnter (Collider collider) 
	{ 
		if(collider.gameObject.layer == (int)AltetiaLayers.PLAYER_HIGH || collider.gameObject.layer == (int)AltetiaLayers.MOVABLE_ITEMS || collider.gameObject.layer == (int)AltetiaLayers.REACTABLE_OBJECTS || collider.gameObject.layer == (int)AltetiaLayers.PLAYER_ODD)
			collider.attachedRigidbody.AddForce( -50*this.transform.forward, ForceMode.Impulse);
	}
}
