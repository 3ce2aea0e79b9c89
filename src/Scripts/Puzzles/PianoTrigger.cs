using System;
using UnityEngine;

[Serializable]
public class PianoTrigger : MonoBehaviour
{
	public AudioClip noteSound;

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 9 || col.CompareTag("Paw") || col.gameObject.layer == 11)
		{
			LevelManager.roomManager.RequestAudioObject(this.transform.position, noteSound);
		}
	}
}
