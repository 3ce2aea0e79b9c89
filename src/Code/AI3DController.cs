using UnityEngine;
using System;
using Random = UnityEngine.Random;

// DEPRECATED?? FREEZE LEVEL USES THIS, SO...

// AI 3D Enemy Controller - Enemy that moves freely in 3D space
[System.Serializable]
public class AI3DController : MonoBehaviour
{
	public float speed;										// Enemy move speed
	public Rigidbody thisRB;								// Enemy's rigidbody
	
	float switchTimer;										// Time when enemy brain randomly changes direction
	
	Vector3 moveDir;
	
	public virtual void Start()
	{
		switchTimer = Random.Range(2f, 8f);
		
		// Each axis gets 0 to 358 degrees. moveDir is the rotated local right axis, so movement
		// can go in any 3D direction.
		transform.eulerAngles = new Vector3(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359));
		moveDir = this.transform.right;
	}
	
	// Randomly switch direction 
	public virtual void Update()
	{
		if(switchTimer <= 0)
		{
			transform.eulerAngles = new Vector3(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359));
			moveDir = this.transform.right;
			
			switchTimer = Random.Range(2f, 8f);
		}
		else
			switchTimer -= Time.deltaTime;		
		
		// This moves in Update, so each step is scaled by frame time, not physics time.
		thisRB.MovePosition(transform.position + moveDir * Time.deltaTime * speed);
		
		// The line lasts about one frame at 30 fps and shows only in the editor's scene view.
		Debug.DrawLine(transform.position, transform.position + (moveDir * 5), Color.red, 0.0333f);
	}
	
	// Randomly switch direction on collision
	public virtual void OnCollisionEnter(Collision col)
	{
		// This runs on contact start only, so there is one new random heading per collision.
		if(col.gameObject.layer == LayerMask.NameToLayer("Level") || col.gameObject.layer == LayerMask.NameToLayer("Wall") || col.gameObject.layer == LayerMask.NameToLayer("PlayObj"))
		{
			transform.eulerAngles = new Vector3(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359));
			moveDir = this.transform.right;
		}
	}
}
