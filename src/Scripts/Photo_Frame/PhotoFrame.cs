/*
 * Gives the frame one photo drawn at random from the cat and dog photo lists on LevelManager when
 * it wakes. It then changes the frame's meshes to match the photo's orientation, loads the texture
 * from Resources and writes a name on the nameplate. The six lists are treated as one range placed
 * end to end. A single random index is drawn over their combined count, then compared against
 * running totals to find which list and which slot it falls in. The chosen name is removed from
 * its list, and the colliders are resized to fit the new meshes.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PhotoFrame : MonoBehaviour
{
	public MeshFilter frameMeshFilter;

	public MeshFilter outlineMeshFilter;

	public MeshFilter interiorMeshFilter;

	public MeshRenderer interiorRenderer;

	public MeshRenderer outlineRenderer;

	public BoxCollider frameCollider;

	public GameObject nameplate;

	/// <summary>
	/// When true, the stand's meshes are swapped along with the frame's, and its collider is
	/// resized the same way.
	/// </summary>
	public bool hasStand;

	public MeshFilter standMeshFilter;

	public MeshFilter standOutlineMeshFilter;

	public MeshRenderer standOutlineRenderer;

	public BoxCollider standCollider;

	/// <summary>
	/// One mesh set per photo shape, holding the frame, outline, interior and stand meshes and the
	/// nameplate's local z for that shape.
	/// </summary>
	public FrameComponents landscapeComps;

	public FrameComponents portraitComps;

	public FrameComponents squareComps;

	public FrameComponents dogLandscapeComps;

	public FrameComponents dogPortraitComps;

	public FrameComponents dogSquareComps;

	public bool isDogPhoto = true;

	private FramePhotoList catPhotos;

	private FramePhotoList dogPhotos;

	private List<string> allPhotos = new List<string>();

	/// <summary>
	/// Resources path of the chosen photo. It is kept so it can be logged if the texture fails to
	/// load.
	/// </summary>
	private string texPath = string.Empty;

	/// <summary>
	/// Index into the six lists taken as one sequence: cat landscape, cat portrait, cat square, dog
	/// landscape, dog portrait, dog square.
	/// </summary>
	public int randInd;

	public string photoName;

	/// <summary>
	/// Records which list the photo came from, from 0 for cat landscape through 5 for dog square,
	/// in the same order as randInd.
	/// </summary>
	public int photoList;

	private int totalPhotos;

	public virtual void Awake()
	{
		catPhotos = LevelManager.currCatPhotos;
		dogPhotos = LevelManager.currDogPhotos;
		// Sum of all six list sizes, which is the upper bound for the random draw.
		totalPhotos = catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + dogPhotos.landscapePhotos.Count + dogPhotos.portraitPhotos.Count + dogPhotos.squarePhotos.Count;
		// With every list empty there is nothing to draw. The room manager is asked to generate
		// the list, and both references are read again from LevelManager before counting.
		if (totalPhotos == 0)
		{
			LevelManager.roomManager.GeneratePhotoList();
			catPhotos = LevelManager.currCatPhotos;
			dogPhotos = LevelManager.currDogPhotos;
			totalPhotos = catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + dogPhotos.landscapePhotos.Count + dogPhotos.portraitPhotos.Count + dogPhotos.squarePhotos.Count;
		}
		// Integer Random.Range excludes its upper bound, so randInd runs from 0 to totalPhotos -
		// 1. If the total is still 0, this returns 0, no branch below matches, and the frame keeps
		// the meshes and texture it already had.
		randInd = UnityEngine.Random.Range(0, totalPhotos);
		// Example: with 3 cat landscape, 2 cat portrait and 1 cat square, a draw of 4 fails this
		// test (4 >= 3) and passes the next one (4 < 5). It then picks portrait slot 4 - 3 = 1.
		if (randInd < catPhotos.landscapePhotos.Count)
		{
			frameMeshFilter.mesh = landscapeComps.frameMesh;
			outlineMeshFilter.mesh = landscapeComps.outlineMesh;
			interiorMeshFilter.mesh = landscapeComps.interiorMesh;
			texPath = RuntimeServices.op_Addition("Cats/Landscape/", catPhotos.landscapePhotos[randInd]);
			photoName = catPhotos.landscapePhotos[randInd];
			photoList = 0;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			// The entry is removed only after the path and name have been read from the same
			// index, so those reads still see it.
			catPhotos.landscapePhotos.RemoveAt(randInd);
			// transform.localPosition returns a copy, so z is changed on a local Vector3 and the
			// whole value is assigned back.
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = landscapeComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = landscapeComps.standMesh;
				standOutlineMeshFilter.mesh = landscapeComps.standOutline;
			}
		}
		else if (randInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count)
		{
			frameMeshFilter.mesh = portraitComps.frameMesh;
			outlineMeshFilter.mesh = portraitComps.outlineMesh;
			interiorMeshFilter.mesh = portraitComps.interiorMesh;
			// Subtracting the landscape count turns the combined index into a slot in the portrait
			// list.
			texPath = RuntimeServices.op_Addition("Cats/Portrait/", catPhotos.portraitPhotos[randInd - catPhotos.landscapePhotos.Count]);
			photoName = catPhotos.portraitPhotos[randInd - catPhotos.landscapePhotos.Count];
			photoList = 1;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			catPhotos.portraitPhotos.RemoveAt(randInd - catPhotos.landscapePhotos.Count);
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = portraitComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = portraitComps.standMesh;
				standOutlineMeshFilter.mesh = portraitComps.standOutline;
			}
		}
		else if (randInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count)
		{
			frameMeshFilter.mesh = squareComps.frameMesh;
			outlineMeshFilter.mesh = squareComps.outlineMesh;
			interiorMeshFilter.mesh = squareComps.interiorMesh;
			texPath = RuntimeServices.op_Addition("Cats/Square/", catPhotos.squarePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count]);
			photoName = catPhotos.squarePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count];
			photoList = 2;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			catPhotos.squarePhotos.RemoveAt(randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count);
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = squareComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = squareComps.standMesh;
				standOutlineMeshFilter.mesh = squareComps.standOutline;
			}
		}
		else if (randInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + dogPhotos.landscapePhotos.Count)
		{
			// Dog photos load from the OtherPets folders. Their slot index is the combined index
			// minus all three cat counts.
			isDogPhoto = true;
			frameMeshFilter.mesh = dogLandscapeComps.frameMesh;
			outlineMeshFilter.mesh = dogLandscapeComps.outlineMesh;
			interiorMeshFilter.mesh = dogLandscapeComps.interiorMesh;
			texPath = RuntimeServices.op_Addition("OtherPets/Landscape/", dogPhotos.landscapePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count]);
			photoName = dogPhotos.landscapePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count];
			photoList = 3;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			dogPhotos.landscapePhotos.RemoveAt(randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count);
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = dogLandscapeComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = dogLandscapeComps.standMesh;
				standOutlineMeshFilter.mesh = dogLandscapeComps.standOutline;
			}
		}
		else if (randInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + dogPhotos.landscapePhotos.Count + dogPhotos.portraitPhotos.Count)
		{
			isDogPhoto = true;
			frameMeshFilter.mesh = dogPortraitComps.frameMesh;
			outlineMeshFilter.mesh = dogPortraitComps.outlineMesh;
			interiorMeshFilter.mesh = dogPortraitComps.interiorMesh;
			texPath = RuntimeServices.op_Addition("OtherPets/Portrait/", dogPhotos.portraitPhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count]);
			photoName = dogPhotos.portraitPhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count];
			photoList = 4;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			dogPhotos.portraitPhotos.RemoveAt(randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count);
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = dogPortraitComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = dogPortraitComps.standMesh;
				standOutlineMeshFilter.mesh = dogPortraitComps.standOutline;
			}
		}
		else if (randInd < totalPhotos)
		{
			isDogPhoto = true;
			frameMeshFilter.mesh = dogSquareComps.frameMesh;
			outlineMeshFilter.mesh = dogSquareComps.outlineMesh;
			interiorMeshFilter.mesh = dogSquareComps.interiorMesh;
			texPath = RuntimeServices.op_Addition("OtherPets/Square/", dogPhotos.squarePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count - dogPhotos.portraitPhotos.Count]);
			photoName = dogPhotos.squarePhotos[randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count - dogPhotos.portraitPhotos.Count];
			photoList = 5;
			interiorRenderer.material.mainTexture = UnityEngine.Resources.Load(texPath) as Texture2D;
			dogPhotos.squarePhotos.RemoveAt(randInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - dogPhotos.landscapePhotos.Count - dogPhotos.portraitPhotos.Count);
			Vector3 localPosition = nameplate.transform.localPosition;
			localPosition.z = dogSquareComps.nameplateZ;
			nameplate.transform.localPosition = localPosition;
			if (hasStand)
			{
				standMeshFilter.mesh = dogSquareComps.standMesh;
				standOutlineMeshFilter.mesh = dogSquareComps.standOutline;
			}
		}
		// A newly added BoxCollider sizes itself to the object's mesh bounds. The temporary one on
		// the outline object supplies the center and size for the real frame collider.
		BoxCollider boxCollider = (BoxCollider)outlineRenderer.gameObject.AddComponent(typeof(BoxCollider));
		frameCollider.center = boxCollider.center;
		frameCollider.size = boxCollider.size;
		// Destroy is deferred until the end of the frame, and the values copied above are kept.
		UnityEngine.Object.Destroy(boxCollider);
		if (hasStand)
		{
			// The stand collider is fitted the same way, using a throwaway collider on the stand
			// outline.
			BoxCollider standBoxCollider = (BoxCollider)standOutlineRenderer.gameObject.AddComponent(typeof(BoxCollider));
			standCollider.center = standBoxCollider.center;
			standCollider.size = standBoxCollider.size;
			UnityEngine.Object.Destroy(standBoxCollider);
		}
		// Shown when no texture is on the interior material.
		string catName = "404: CAT NOT FOUND!";
		if (interiorRenderer.material.mainTexture == null)
		{
			// On a missing texture the attempted path is logged, and the nameplate keeps the
			// fallback text.
			UnityEngine.Debug.Log(texPath);
		}
		else
		{
			// The name is the texture name up to its first underscore. For example, "Tom_2" gives
			// "Tom"; a name without an underscore is used whole.
			catName = ((interiorRenderer.material.mainTexture.name.IndexOf("_") != -1) ? interiorRenderer.material.mainTexture.name.Substring(0, interiorRenderer.material.mainTexture.name.IndexOf("_")) : interiorRenderer.material.mainTexture.name);
		}
		((TextMesh)nameplate.GetComponent(typeof(TextMesh))).text = GameManager.FormatCatName(catName);
	}
}
