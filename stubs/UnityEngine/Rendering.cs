// Stand-in for the Unity engine (UnityEngine): rendering data holders (renderers, meshes, materials, textures, shaders, cameras and frustum tests, lights, render settings, static batching).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
		internal Vector3 size { set => bounds = new Bounds(Vector3.zero, value); }
		Vector3[] verts = new Vector3[0];
		// Setting the vertices sets the bounds around them, as in Unity.
		public Vector3[] vertices
		{
			get => verts;
			set
			{
				verts = value;
				var b = new Bounds(value.Length > 0 ? value[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in value) b.Encapsulate(v);
				bounds = b;
			}
		}
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		/// <summary>
		/// Unlike Unity, which computes normals from the triangles and vertices, this stub does
		/// nothing.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Color GetPixel(int x, int y) => Color.white;	// a blank placeholder
		public Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
		}
		Material() { }
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => props.TryGetValue("_MainTex_ST", out object v) ? (Vector2)v : Vector2.zero; set => props["_MainTex_ST"] = value; }
		public void SetColor(string name, Color value) => props[name] = value;
		public Color GetColor(string name) => props.TryGetValue(name, out object v) ? (Color)v : Color.white;
		public void SetTexture(string name, Texture value) => props[name] = value;
		public Texture GetTexture(string name) => props.TryGetValue(name, out object v) ? (Texture)v : null;
		public void SetFloat(string name, float value) => props[name] = value;
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool owned;	// a copy shares the original's material until it asks for its own
		public bool enabled { get; set; } = true;
		public Material sharedMaterial
		{
			get => shared;
			set
			{
				shared = value;
				owned = false;
			}
		}
		// The first use gives this renderer its own copy of its material, as in Unity.
		public Material material
		{
			get
			{
				if (!owned) shared = shared == null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" };
				owned = true;
				return shared;
			}
			set => sharedMaterial = value;
		}
		public virtual Bounds bounds => GetComponent(typeof(MeshFilter)) is MeshFilter f && f.sharedMesh != null ? transform.WorldBounds(f.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Bounds localBounds => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
		public override Bounds bounds => transform.WorldBounds(localBounds);
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Reading mesh gives the shared mesh itself in this stub, whereas Unity gives the filter
		/// its own copy on first access.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public enum LightType { Directional, Point }
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public Texture cookie { get; set; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox { get; set; }
	}

	// A perspective or orthographic camera: world points map to viewport (0..1) and screen (pixels) points and back.
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		/// <summary>
		/// Unity lets a script set aspect and bases the default on the camera's viewport rectangle;
		/// this stub only computes it from the screen size.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent(typeof(Camera)) is Camera c && c.enabled) return c;
				return null;
			}
		}
		// Half the height of the view at a distance in front of the camera.
		float HalfHeight(float z) => orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			var l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, o - transform.position);
		}
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Unity combines the children's meshes for static batching; both overloads here leave
		/// everything unchanged.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public struct Plane
	{
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
		public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point inside.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			// The side planes always follow the perspective field of view, so an orthographic
			// camera gets the wrong planes here, unlike in Unity.
			float h = MathF.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * camera.aspect;
			return new[]
			{
				new Plane(Vector3.Cross(u, f - r * w), p), new Plane(Vector3.Cross(f + r * w, u), p),
				new Plane(Vector3.Cross(f - u * h, r), p), new Plane(Vector3.Cross(r, f + u * h), p),
				new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane)
			};
		}
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal, e = bounds.extents;
				if (pl.GetDistanceToPoint(bounds.center) + Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z < 0f) return false;
			}
			return true;
		}
	}
}
