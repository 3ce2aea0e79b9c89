/*
 * Each frame, casts an unbounded ray along this object's forward axis against the mask layers and
 * stores the latest hit for GetHitInfo; a miss leaves a default RaycastHit.
 */
using System;
using UnityEngine;

[Serializable]
public class PerFrameRaycast : MonoBehaviour
  {
    private RaycastHit hitInfo;
    private Transform tr;
    public LayerMask mask;

    public void Awake()
    {
      tr = transform;
    }

    public void Update()
    {
      hitInfo = new RaycastHit();
      Physics.Raycast(tr.position, tr.forward, out hitInfo, float.PositiveInfinity, mask);
    }

    public RaycastHit GetHitInfo()
    {
      return hitInfo;
    }
  }
