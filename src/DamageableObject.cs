using UnityEngine;
using System;

[System.Serializable]
public class DamageableObject : MonoBehaviour {
	
	public int hitpoints;					//hits needed to destroy this object
	public GameObject hitParticles;			//object to instantiate when hit
	[HideInInspector] public bool canBeHit;	//whether it can be hit again
	
	protected RoomManager roomManager;		//reference to room manager
	
	public DamageableObject() {
		canBeHit = true;
	}
	
	// Use this for initialization
	public virtual void Awake () {
	
		roomManager = LevelManager.roomManager;
		
	}
	
	public virtual void Update () {}
	public virtual void OnTriggerEnter (Collider col) {
		if (canBeHit) {
			if (col.gameObject.CompareTag("Paw")) {	//MAGIC indicates a hit from the paw - paw checks for what this object is
				Vector3 hitPos = col.ClosestPointOnBounds(transform.position);		//store this object's entry position to solve the particles case - hits despawned colliders
				canBeHit = false;
				HitObject(hitPos);
			}
		}
	}
	
	//acts on the hit - override for other acts
	public virtual void HitObject(Vector3 hitPos) {
		
		//the object is hit - reduce hits until it breaks
		if (hitpoints > 0) {
			--hitpoints;
			Instantiate(hitParticles, hitPos, Quaternion.identity);
		}
		//when out of hitpoints, destroy the object
		if (hitpoints == 0) {
			Destroy(gameObject);
		}		
		
	}
	
}
