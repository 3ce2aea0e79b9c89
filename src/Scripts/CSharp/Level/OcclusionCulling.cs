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
      for(int num1 = 0; num1<Mathf.RoundToInt(maxNumRays*screenRatio); ++num1)
      {
        for(int num2 = 0; num2<Mathf.RoundToInt(maxNumRays*(1-screenRatio)); ++num2)
        {
          tempRay = cam.ViewportPointToRay(new Vector3(num1*1.0f/Mathf.RoundToInt(maxNumRays*screenRatio)*1.0f, num2*1.0f/Mathf.RoundToInt(maxNumRays*(1-screenRatio))*1.0f, 0));
          Physics.Raycast(tempRay, out hitInfo, renderDistance, rayLayers);
          if((UnityEngine.Object) hitInfo.transform != null)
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
