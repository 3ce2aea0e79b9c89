using UnityEngine;

// This script is used as a template for future events
[System.Serializable]
public class EventScriptTemplate : EventObject
{
	// Update is called once per frame
	public virtual void Update()
	{
	
	}
	
	// Initial setup, called right after script activated, obviously
	public override void StartEvent()
	{
	
	}
	
	// Clean up after event is over
	public override void StopEvent()
	{
	
	}
}
