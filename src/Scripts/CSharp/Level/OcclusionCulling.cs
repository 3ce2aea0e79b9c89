/*
 * Shows renderers that a grid of camera rays can see. Whenever no sweep is running, FixedUpdate
 * starts one that casts one viewport ray per frame and enables the renderer of each hit object for
 * five seconds. Overlapping activations of one object are counted, so it is hidden only when the
 * last one expires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OcclusionCulling : MonoBehaviour
  {
    public Camera cam;
    public float renderDistance;
    public int maxNumRays;
    public LayerMask rayLayers;
    private RaycastHit hitInfo;
    private float screenRatio = 0.625f;
    private bool genDone = true;
    private Dictionary<GameObject, int> activations = new Dictionary<GameObject, int>();

    public void Start()
    {
    }

    public void FixedUpdate()
    {
      if(!genDone)
        return;
      genDone = false;
      StartCoroutine_Auto(GenerateRays());
    }

    public IEnumerator GenerateRays()
    {
      Ray tempRay = new Ray();
      // With maxNumRays = 16 the grid has 10 columns and 6 rows, since screenRatio splits the
      // count 0.625 to 0.375. Viewport coordinates run from 0 up to (n-1)/n.
      for(int x = 0; x<Mathf.RoundToInt(maxNumRays*screenRatio); ++x)
      {
        for(int y = 0; y<Mathf.RoundToInt(maxNumRays*(1-screenRatio)); ++y)
        {
          tempRay = cam.ViewportPointToRay(new Vector3(x*1.0f/Mathf.RoundToInt(maxNumRays*screenRatio)*1.0f, y*1.0f/Mathf.RoundToInt(maxNumRays*(1-screenRatio))*1.0f, 0));
          Physics.Raycast(tempRay, out hitInfo, renderDistance, rayLayers);
          if(hitInfo.transform != null)
            StartCoroutine_Auto(ActivateObject(hitInfo.transform.gameObject, 5));
          yield return null;
        }
      }
      genDone = true;
    }

    public IEnumerator ActivateObject(GameObject go, float dur)
    {
            Renderer goRend = go.GetComponent(typeof(Renderer)) as Renderer;
      Debug.Log((go.name+" activated."));
      goRend.enabled = true;
      activations[go] = activations.TryGetValue(go, out int count) ? count + 1 : 1;
      yield return new WaitForSeconds(dur);
      if(--activations[go] > 0)
        yield break;
      goRend.enabled = false;
      Debug.Log((go.name+" deactivated."));
    }
  }
