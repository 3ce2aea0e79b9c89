using UnityEngine;
using System;
using Random = UnityEngine.Random;

// DEPRECATED??

// AI Enemy 2D Controller - Used for randomly roaming enemies during various levels
[System.Serializable]
public class AI2DController : MonoBehaviour
{
	public float speed;										// Enemy speed
	public LayerMask hitLayers;								// Layers that stop
	public Rigidbody thisRB;								// Enemy's rigidbody
	
	float switchTimer;										// Timer that controls when enemy changes direction
	
	Vector3 moveDir;
	
	public AI2DController()
	{
		moveDir = new Vector3(1, 0, 0);
	}

	// Initial setup: get direction to send enemy, and set the switch timer
	public virtual void Start()
	{		
		// Both bounds are floats, so the first direction change comes after any time from 2 to 8
		// seconds.
		switchTimer = Random.Range(2f, 8f);
		
		// The integer overload excludes its maximum, so the start angle is 0 to 358 degrees.
		// Rotating about Y keeps moveDir flat on the XZ plane.
		moveDir = (Quaternion.Euler(0f, Random.Range(0, 359), 0f) * moveDir).normalized;
		transform.right = moveDir;
	}		
	
	// Move enemy positon if no hit by raycast, and switch direction if enemy hits a solid object
	public virtual void Update()
	{
		if(Time.timeScale != 0)
		{
				if(switchTimer <= 0)
				{
					// A turn of 100 to 259 degrees always sends the enemy at least partly back the
					// way it came.
					moveDir = (Quaternion.Euler(0f, Random.Range(100, 260), 0f) * moveDir).normalized;
					transform.right = moveDir;
					
					switchTimer = Random.Range(2f, 8f);
				}
				else
					switchTimer -= Time.deltaTime;	
				
				transform.right = moveDir;
				
				// The ray is as long as one frame's step. Mathf.Max keeps that length above zero
				// when speed or deltaTime is 0, for example while paused.
				if(Physics.Raycast(transform.position, moveDir.normalized, Vector3.Distance(transform.position, transform.position + (moveDir * Mathf.Max(Time.deltaTime * speed, 0.0001f))), hitLayers))
				{			
					moveDir = (Quaternion.Euler(0f, Random.Range(100, 260), 0f) * moveDir).normalized;
					transform.right = moveDir;
				}
				else
					thisRB.MovePosition(transform.position + moveDir * Time.deltaTime * speed);
			}
	}
	
	// If the enemy is somehow outside the building bounds, teleport him to a random room
	public virtual void FixedUpdate()
	{
		// The z value is negated before the bounds test, so the bounds are checked against
		// mirrored z.
		if(!LevelManager.currBuildingBounds.Contains(new Vector3(transform.position.x, transform.position.y, -transform.position.z)))
		{
			int rand = Random.Range(0, LevelManager.roomTransforms.Count);

			// Avoid the current room by moving to the next index, wrapping to 0. With a single
			// room, the current room is kept.
			if(rand == LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform) && LevelManager.roomTransforms.Count > 1)
				rand = rand != LevelManager.roomTransforms.Count - 1 ? rand + 1 : 0;

			// Each room needs a child named "Trigger". Only x and z are copied from it, so height
			// stays unchanged.
			Transform t = LevelManager.roomTransforms[rand].Find("Trigger");
			
			float xSpawn = t.position.x;
			Vector3 pos = transform.position;
			pos.x = xSpawn;
			transform.position = pos;
			
			float zSpawn = t.position.z;
			pos = transform.position;
			pos.z = zSpawn;
			transform.position = pos;
		}
	}

	// If enemy collider collides with certain layers, he turns a different direction
	public virtual void OnCollisionStay(Collision col)
	{		
		if(col.gameObject.layer == LayerMask.NameToLayer("Level") || col.gameObject.layer == LayerMask.NameToLayer("Wall") || col.gameObject.layer == LayerMask.NameToLayer("PlayObj"))
		{
			moveDir = (Quaternion.Euler(0f, Random.Range(100, 260), 0f) * moveDir).normalized;
				transform.right = moveDir;
		}
	}
}
