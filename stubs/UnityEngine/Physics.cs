// Stand-in for the Unity engine (UnityEngine): Physics queries against collider bounds, LayerMask, colliders, Rigidbody (values only), joints, Collision.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static string[] names;
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

		// Line N of ProjectSettings/Layers.txt under Resources names layer N.
		static string[] Names
		{
			get
			{
				if (names != null) return names;
				string[] lines = Resources.Lines("ProjectSettings/Layers");
				names = new string[32];
				for (int i = 0; i < 32; i++) names[i] = i < lines.Length ? lines[i].Trim() : "";
				return names;
			}
		}
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
			return m;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, direction, maxDistance, layerMask, out _);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(origin, direction, maxDistance, layerMask, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Cast(start, end - start, (end - start).magnitude, layerMask, out _);

		// The nearest enabled collider of an active object on the mask whose world bounds the ray enters (a ray starting inside a collider misses it, as in Unity).
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = default;
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.comps)
					if (c is Collider col && col.enabled && Enter(col.bounds, origin, dir, out float d) && d <= maxDistance && (!found || d < hit.distance))
					{
						found = true;
						hit = new RaycastHit { point = origin + dir * d, distance = d, collider = col };
					}
			}
			return found;
		}
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float near)
		{
			near = float.NegativeInfinity;
			if (b.Contains(o)) return false;
			float far = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float oi = At(o, i), di = At(d, i), lo = At(min, i), hi = At(max, i);
				if (di == 0f)
				{
					if (oi < lo || oi > hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0f;
		}
		static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
	}

	/// <summary>
	/// This stub has no Acceleration member, unlike Unity's ForceMode.
	/// </summary>
	public enum ForceMode { Force, Impulse, VelocityChange }

	// No simulation: forces change the velocity, MovePosition moves the transform.
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode switch
			{
				ForceMode.Force => force * (Time.fixedDeltaTime / mass),
				ForceMode.Impulse => force / mass,
				_ => force
			};
		}
		public void MovePosition(Vector3 position) => transform.position = position;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public bool enablePreprocessing { get; set; } = true;
	}
	public class SpringJoint : Joint
	{
		/// <summary>
		/// These values are only stored: nothing pulls the bodies together, unlike Unity's spring
		/// joint.
		/// </summary>
		public float spring { get; set; } = 10f;
		public float damper { get; set; } = 0.2f;
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent(typeof(Rigidbody)) is Rigidbody r) return r;
				return null;
			}
		}
		public Bounds bounds => transform.WorldBounds(Local);
		internal virtual Bounds Local => new Bounds(Vector3.zero, Vector3.one);
		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds Local => new Bounds(center, size);
	}
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Raycasts test this box, so a ray can hit a corner of the box around the sphere, where
		/// Unity, which tests the sphere itself, would miss.
		/// </summary>
		internal override Bounds Local => new Bounds(Vector3.zero, Vector3.one * (2f * radius));
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;	// 0 x, 1 y, 2 z
		internal override Bounds Local
		{
			get
			{
				// The capsule becomes its enclosing box, 2 × radius across and at least that long
				// on the chosen axis; rays test that box, not the rounded shape Unity uses.
				float d = 2f * radius, h = Math.Max(height, d);
				return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	// Made by the host when it delivers a contact: the other object's collider and the relative velocity.
	public class Collision
	{
		public Collision(Collider other, Vector3 relativeVelocity)
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
			// One contact at the other collider's bounds centre, unlike Unity, which reports the
			// actual contact points.
			contacts = new[] { new ContactPoint { point = other.bounds.center } };
		}
		public Collider collider { get; }
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
		public GameObject gameObject => collider.gameObject;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}
}
