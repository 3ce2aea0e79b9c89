using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

// Placing the physics objects (and a bonus level key) on the furniture surfaces of a room
public partial class BuildingGenerator
{
	// keyFurn: index of the furniture piece that gets the key, -1 for none
	public virtual IEnumerator PlaceObjs(int ind, int keyFurn)
	{
		var room = roomsObj.transform.GetChild(ind);
		var furnParent = room.Find("Furniture Objects");
		var physParent = room.Find("Physics Objects");
		for (var f = 0; f < furnParent.childCount; f++)
		{
			var furn = furnParent.GetChild(f);
			foreach (AllowedPhysObjs apo in furn.GetComponentsInChildren(typeof(AllowedPhysObjs)))
			{
				var surf = ((Collider)apo.GetComponent(typeof(Collider))).bounds;
				apo.surfBox = new SurfaceBox(new Rect(surf.min.x + apo.surfBord, surf.min.z + apo.surfBord, surf.size.x - 2 * apo.surfBord, surf.size.z - 2 * apo.surfBord));
				if (f == keyFurn && !keyPlaced && LevelManager.currKeys2.Count > 0)
				{
					var keyPrefab = Resources.Load("Keys/" + LevelManager.currKeys2[0]) as GameObject;
					var key = PlaceObj(keyPrefab, apo, surf, apo.GetSpace(keyPrefab, apo.GetComBounds(keyPrefab)), false, true, physParent, ind);
					keyPlaced = true;
					LevelManager.roomManager.StartCoroutine(LevelManager.roomManager.DisplayKeyNotification(key.name, roomData[ind].boxName, furn.name));
					LevelManager.currKeys2.RemoveAt(0);
				}
				// The first piece of the spawn room holds the spawn object
				if (f == 0 && roomData[ind] == spawnTB)
					continue;
				var placed = true;
				while (placed)
				{
					placed = false;
					foreach (GameObject go in apo.allowedObjs)
					{
						var data = apo.objTable[go];
						if (data.maxNum > 0 && Random.Range(0, 100) < data.chance && PlaceObj(go, apo, surf, data.space, data.rotate, false, physParent, ind) != null)
						{
							data.maxNum--;
							placed = true;
						}
					}
				}
			}
		}
		placingObjs = false;
		yield return null;
	}

	// Packs the object's space on the surface and puts the object there, standing on the surface
	// (a forced object that does not fit goes to the surface's center)
	public virtual GameObject PlaceObj(GameObject prefab, AllowedPhysObjs apo, Bounds surf, Vector2 space, bool rotate, bool force, Transform parent, int ind)
	{
		var box = PackRectangle(apo.surfBox, new Rect(0, 0, space.x, space.y));
		if (box == null && !force)
			return null;
		var spot = box != null ? new Vector2(box.space.x + space.x / 2, box.space.y + space.y / 2) : new Vector2(surf.center.x, surf.center.z);
		var objBounds = apo.GetComBounds(prefab);
		var pos = new Vector3(spot.x, surf.max.y, spot.y) + prefab.transform.position - new Vector3(objBounds.center.x, objBounds.min.y, objBounds.center.z);
		var rot = rotate ? Quaternion.Euler(0, Random.Range(0, 360), 0) * prefab.transform.rotation : prefab.transform.rotation;
		var obj = (GameObject) Instantiate(prefab, pos, rot);
		obj.transform.parent = parent;
		foreach (PhysObj po in obj.GetComponentsInChildren(typeof(PhysObj)))
			po.roomNum = ind;
		AddAllRenderersToDict(obj, ind);
		LevelManager.roomManager.objHeightBounds.y = Mathf.Max(LevelManager.roomManager.objHeightBounds.y, pos.y);
		return obj;
	}
}
