/*
 * While switched on, changes the electricity mesh about thirty times a second. Each time the index
 * moves one step forward or back at random and wraps at the ends, so the arc jumps between
 * neighbouring meshes. SwitchElectricity shows or hides the effect object and starts or stops
 * this.
 */
using System;
using UnityEngine;

[Serializable]
public class ScienceMachineElectricity : MonoBehaviour
{
	public GameObject elecObj;

	public Mesh[] elecMeshes;

	public MeshFilter elecMeshFilter;

	public bool switchedOn;

	private float switchTimer;

	private int elecInd;

	public virtual void Update()
	{
		if (!switchedOn)
		{
			return;
		}
		if (switchTimer >= 0.0333f)
		{
			// The mesh is set before the index moves, so the first mesh shown after switching on
			// is the one at the stored index.
			elecMeshFilter.mesh = elecMeshes[elecInd];
			switchTimer = 0f;
			// A coin flip picks the direction. With 4 meshes, stepping back from 0 wraps to 3, and
			// stepping forward from 3 wraps to 0.
			elecInd = ((UnityEngine.Random.value >= 0.5f) ? (elecInd - 1) : (elecInd + 1));
			if (elecInd < 0)
			{
				elecInd = elecMeshes.Length - 1;
			}
			else if (elecInd > elecMeshes.Length - 1)
			{
				elecInd = 0;
			}
		}
		else
		{
			switchTimer += Time.deltaTime;
		}
	}

	public virtual void SwitchElectricity(bool switchOn)
	{
		elecObj.SetActive(switchOn);
		switchedOn = switchOn;
	}

	public virtual void Main()
	{
	}
}
