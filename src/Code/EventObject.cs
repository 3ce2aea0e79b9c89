/*
 * Base for room events: StopEvent destroys the event object, so overrides call base.StopEvent
 * after restoring state.
 */
using UnityEngine;

// Event object base class
[System.Serializable]
public class EventObject : MonoBehaviour
{
	[HideInInspector]
	public Transform roomTransform;
	[HideInInspector]
	public Bounds roomBounds;
	[HideInInspector]
	public float eventDur;
	
	// Start event
	public virtual void StartEvent()
	{
	}
	
	public virtual void StopEvent()
	{
		Destroy(this.gameObject);
	}
}
