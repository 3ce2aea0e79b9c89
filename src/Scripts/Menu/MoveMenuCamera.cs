using UnityEngine;
using System.Collections;

// Moves the menu camera between the start view and the cat selection view
[System.Serializable]
public class MoveMenuCamera : MonoBehaviour
{
	public Transform startView; // Camera placement on the home panel
	public Transform catSelectView; // Camera placement on the cat selection panel
	public float moveTime = 0.25f; // Seconds a move takes
	
	public virtual void MoveToCatSelect()
	{
		StopAllCoroutines();
		StartCoroutine(MoveTo(catSelectView));
	}
	
	public virtual void MoveToStart()
	{
		StopAllCoroutines();
		StartCoroutine(MoveTo(startView));
	}
	
	public virtual IEnumerator MoveTo(Transform view)
	{
		Vector3 fromPos = transform.position;
		Quaternion fromRot = transform.rotation;
		float t = 0;
		while(t < 1)
		{
			t = Mathf.Min(t + Time.deltaTime / moveTime, 1);
			transform.position = Vector3.Lerp(fromPos, view.position, t);
			transform.rotation = Quaternion.Slerp(fromRot, view.rotation, t);
			yield return null;
		}
	}
}
