/*
 * Has only an empty OnEnable, so enabling it has no effect.
 */
using UnityEngine;

[System.Serializable]
public class SelectOnEnable : MonoBehaviour
{		
	public virtual void OnEnable () {}
}
