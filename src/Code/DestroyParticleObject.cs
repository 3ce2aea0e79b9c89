using UnityEngine;
using System;

// Destroys the current gameobject when particle system has finished playing
// Used for event objects that play particles, then disappear
[System.Serializable]
public class DestroyParticleObject : MonoBehaviour
{
	ParticleSystem ps;
	
	public virtual void Start()
	{
		ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}
	
	// Destroy this gameobject when particles done
	public virtual void Update()
	{
		// If there is no ParticleSystem, the object is never destroyed.
		if(ps && !ps.IsAlive())
			Destroy(gameObject);
	}
}
