/*
 * Gathers the mesh renderers on this object and its children at Awake and sorts them into two
 * groups: an outline group of children named "ObjOutline", and a color group. SetTransparency then
 * switches both groups between opaque and transparent shaders from one alpha value. Init can
 * replace the four shaders set in the Inspector, and SetTransparency works only on the lists Awake
 * filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialChanger : MonoBehaviour
  {
    public GameObject target;
    public Shader colorShader;
    public Shader transparentShader;
    public Shader outlineShader;
    public Shader transparentOutlineShader;
    
    private List<MeshRenderer> colorRenderers = new List<MeshRenderer>();
    
    private List<MeshRenderer> outlineRenderers = new List<MeshRenderer>();

    public void Awake()
    {
            // Any target assigned in the Inspector is overwritten, so the renderers always come
            // from this object's own hierarchy.
            target = gameObject;
      if((MeshRenderer) target.GetComponent(typeof(MeshRenderer)) != null)
        colorRenderers.Add((MeshRenderer) target.GetComponent(typeof(MeshRenderer)));
      int i = 0;
            // GetComponentsInChildren returns every Transform, including this object's own, so
            // each GameObject in the hierarchy is visited.
            Component[] childTransforms = target.GetComponentsInChildren(typeof(Transform));
      int length = childTransforms.Length;
      while(i<length)
      {
        MeshRenderer rend = (MeshRenderer) childTransforms[i].gameObject.GetComponent(typeof(MeshRenderer));
        // An object named ObjOutline goes to the outline group by name alone; any other renderer
        // joins the color group only if no TextMesh sits beside it, so text keeps its shader.
        if(childTransforms[i].gameObject.name == "ObjOutline")
          outlineRenderers.Add(rend);
        else if(rend != null && (TextMesh) childTransforms[i].gameObject.GetComponent(typeof(TextMesh)) == null)
          colorRenderers.Add(rend);
        ++i;
      }
    }

    public void Init(Shader cS, Shader oS, Shader tS, Shader tOS)
    {
      colorShader = cS;
      outlineShader = oS;
      transparentShader = tS;
      transparentOutlineShader = tOS;
    }

    public void SetTransparency(float tran)
    {
      foreach(MeshRenderer current in colorRenderers)
      {
        // Only an exact 1.0 restores the opaque shader and leaves alpha alone; any other value,
        // e.g. 0.3, switches to the transparent shader and writes 0.3 into the material color's
        // alpha.
        if(tran == 1.0f)
        {
          current.material.shader = colorShader;
        }
        else
        {
          current.material.shader = transparentShader;
          Color color = current.material.color;
          color.a = tran;
          current.material.color = color;
        }
      }
      foreach(MeshRenderer current in outlineRenderers)
      {
        if(tran == 1.0f)
        {
          current.material.shader = outlineShader;
        }
        else
        {
          current.material.shader = transparentOutlineShader;
          Color color = current.material.color;
          color.a = tran;
          current.material.color = color;
        }
      }
    }
  }
