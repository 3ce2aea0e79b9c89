/*
 * On Awake, puts a random mesh variant on this object's MeshFilter and gives the optional particle
 * shape the same mesh. With switchOutline set, every child named "ObjOutline" gets the outline
 * mesh at the same index, so outlineMeshes must line up one for one with meshVariants.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomizeMesh : MonoBehaviour
{
	public Mesh[] meshVariants;

	public bool switchOutline;

	public Mesh[] outlineMeshes;

	public ParticleSystem interactParticles;

	public virtual void Awake()
	{
		// With one variant or none, nothing is changed, not even the outline.
		if (meshVariants.Length > 1)
		{
			int meshInd = UnityEngine.Random.Range(0, meshVariants.Length);
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = meshVariants[meshInd];
			if ((bool)interactParticles)
			{
				// The shape module is a struct, but Unity passes writes made through it on to the
				// particle system.
				ParticleSystem.ShapeModule shape = interactParticles.shape;
				shape.mesh = meshVariants[meshInd];
			}
			if (!switchOutline)
			{
				return;
			}
			foreach (Transform child in transform)
			{
				if (child.gameObject.name == "ObjOutline")
				{
					((MeshFilter)child.gameObject.GetComponent(typeof(MeshFilter))).mesh = outlineMeshes[meshInd];
				}
			}
		}
	}
}
