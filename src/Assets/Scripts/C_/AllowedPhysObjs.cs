/*
 * Turns inspector-edited parallel lists of prefabs, spawn chances, caps and rotation flags into a
 * table keyed by prefab. Awake drops null prefab slots with their matching array entries, then
 * stores an ObjSpawnData per prefab holding those values plus a floor footprint from GetComBounds
 * and GetSpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AllowedPhysObjs : MonoBehaviour {

    public List<GameObject> allowedObjs;
    public int[] objChances;
    public int[] maxNumObjs;
    public bool[] rotatable;
    public SurfaceBox surfBox;

    public Dictionary<GameObject, ObjSpawnData> objTable;
    public Vector2 spaceRange;
    public float surfBord;
    private float surfaceArea;

    public AllowedPhysObjs()
    {
        allowedObjs = new List<GameObject>();
        objTable = new Dictionary<GameObject, ObjSpawnData>();
    }

    public void Awake()
    {
        // Overwrites inspector values, so each padding draw lies between 0.2 and 0.3.
        spaceRange = new Vector2(0.2f, 0.3f);
        surfBord = 0.1f;

        // Walks backwards so removing index i keeps the indices still to visit valid.
        for (int i = allowedObjs.Count - 1; i >= 0; i--)
            if (allowedObjs[i] == null)
            {
                allowedObjs.RemoveAt(i);
                objChances = objChances.Where((chance, j) => j != i).ToArray();
                maxNumObjs = maxNumObjs.Where((max, j) => j != i).ToArray();
                rotatable = rotatable.Where((rotate, j) => j != i).ToArray();
            }
        if (allowedObjs.Count > 0)
        {
            for (int i = 0; i < allowedObjs.Count; i++)
            {
                objTable.Add(allowedObjs[i], new ObjSpawnData(objChances[i], maxNumObjs[i], rotatable[i], GetSpace(allowedObjs[i], GetComBounds(allowedObjs[i]))));
            }
        }
    }


    public Bounds GetComBounds(GameObject go)
    {
        Component[] renderers = go.GetComponentsInChildren(typeof(Renderer), true);
        Component[] skinnedMeshRenderers = go.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true);
        // Starting from a zero-size box at the pivot means the pivot always lies inside the
        // result.
        Bounds combinedBounds = new Bounds(go.transform.position, Vector3.zero);

        foreach (Renderer renderersItem in renderers)
        {
            combinedBounds.Encapsulate(renderersItem.bounds);
        }

        foreach (SkinnedMeshRenderer skinnedMeshRenderersItem in skinnedMeshRenderers)
        {
            combinedBounds.Encapsulate(skinnedMeshRenderersItem.bounds);
        }

        return combinedBounds;
    }


    public Vector2 GetSpace(GameObject go, Bounds comBounds)
    {
        // Example: bounds 1 wide and 2 deep give a footprint between (1.2, 2.2) and (1.3, 2.3),
        // with x and z padded independently.
        return new Vector2(comBounds.size.x + UnityEngine.Random.Range(spaceRange.x, spaceRange.y), comBounds.size.z + UnityEngine.Random.Range(spaceRange.x, spaceRange.y));
    }

}
