using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity saves and shows these fields when nested in components.
/// </summary>
[Serializable]
public class FrameComponents
{
	public Mesh frameMesh;
	public Mesh outlineMesh;
	public Mesh interiorMesh;
	public float nameplateZ;
	public Mesh standMesh;
	public Mesh standOutline;
}
