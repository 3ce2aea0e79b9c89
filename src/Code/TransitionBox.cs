using UnityEngine;

// Transition box is the final goal box
[System.Serializable]
public class TransitionBox : MonoBehaviour 
{
	public GameObject boxCover;				// Final goal box transform
	public MeshFilter boxMeshFilter;
	public MeshFilter outlineMeshFilter;

	bool catInBox;							// Cat in box boolean

	public virtual void Start() 
	{
	}

	// If trigger triggered by collider CompareTag "Player"
	public virtual void OnTriggerEnter(Collider collider)
	{
		// catInBox is never reset, so PreEndGame starts only once, even if the player re-enters.
		if(!catInBox && collider.CompareTag("Player"))
		{
			catInBox = true; 
			StartCoroutine(LevelManager.roomManager.PreEndGame(1));
		}
	}

	// Sets the box and box outline meshes
	public virtual void SetMeshes(Mesh boxMesh, Mesh outlineMesh)
	{
		boxMeshFilter.mesh = boxMesh;
		outlineMeshFilter.mesh = outlineMesh;
	}

	// Destroys the box cover
	public virtual void UnlockBox(Mesh openMesh, Mesh outlineMesh)
	{
		// The cover is removed before switching to the open box meshes.
		Destroy(boxCover);
		SetMeshes(openMesh, outlineMesh);
	}
}
