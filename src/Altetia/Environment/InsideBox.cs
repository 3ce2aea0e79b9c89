/*
 * Sets catInBox when a collider tagged Player enters this object's trigger and clears it when that
 * collider leaves, while Start and Update do nothing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class InsideBox : MonoBehaviour
{
    public bool catInBox;

    // Use this for initialization
    public virtual void Start () 
 	{
    	
    }
    
    // Update is called once per frame
    public virtual void Update () 
 	{
    	
    }
    
    /// <summary>
    /// Unity calls this only if this collider is a trigger and one of the pair has a rigidbody.
    /// </summary>
    public virtual void OnTriggerEnter (Collider collider) 
 	{
    	if(collider.CompareTag("Player"))
    	{
    		Debug.Log("Cat entered box");
    		this.catInBox = true;
    	}
	}
	
	public virtual void OnTriggerExit (Collider collider) 
 	{
    	if(collider.CompareTag("Player"))
    	{
    		Debug.Log("Cat left box");
    		this.catInBox = false;
    	}
	}
}
