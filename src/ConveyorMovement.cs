using UnityEngine;
using System;

[System.Serializable]
public class ConveyorMovement : MonoBehaviour {
	
	public float pushSpeed;
	
	void OnTriggerStay(Collider col) {
		
			if ((col.gameObject.layer == (int)AltetiaLayers.MOVABLE_ITEMS) || (col.gameObject.layer == (int)AltetiaLayers.PLAYER_HIGH)) {	//both flatmates and prey can be pushed	
			
				if (col.attachedRigidbody != null) {	//some objects have nonscaled colliders, ie the fish plant tank (exclude those)
					
					// The push goes along the belt's negative local right at pushSpeed units per
					// second, since it is scaled by frame time.
					col.attachedRigidbody.MovePosition(col.transform.position + -transform.right * (Time.deltaTime * pushSpeed));
					
				}
			}
	}
	
}
