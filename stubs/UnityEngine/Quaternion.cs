// Stand-in for the Unity engine (UnityEngine): the Quaternion rotation type.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis == Vector3.zero)
				return identity;
			double h = angle * Math.PI / 360.0, s = Math.Sin(h);
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		// Unity's order: rotate about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix elements needed for the Z-X-Y decomposition.
				double X = x, Y = y, Z = z, W = w, m12 = 2 * (Y * Z - W * X), m10 = 2 * (X * Y + W * Z), m11 = 1 - 2 * (X * X + Z * Z);
				double ax = Math.Atan2(-m12, Math.Sqrt(m10 * m10 + m11 * m11));
				// Gimbal lock: all of the turn about the vertical goes to y.
				if (Math.Abs(m12) > 0.999995)
					return new Vector3(Deg(ax), Deg(Math.Atan2(-2 * (X * Z - W * Y), 1 - 2 * (Y * Y + Z * Z))), 0f);
				return new Vector3(Deg(ax), Deg(Math.Atan2(2 * (X * Z + W * Y), 1 - 2 * (X * X + Y * Y))), Deg(Math.Atan2(m10, m11)));
			}
			set => this = Euler(value);
		}

		// Degrees in [0, 360), rounded to 1e-4 so that exact angles read back exactly.
		static float Deg(double r)
		{
			double d = Math.Round(r * 180.0 / Math.PI % 360.0, 4);
			d = d <= 0 ? d + 360.0 : d;
			return d >= 360.0 ? 0f : (float)d;
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here with no message, whereas Unity also logs that the
			// look rotation viewing vector is zero.
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r == Vector3.zero)
				r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Matrix with columns r, u, f to quaternion.
			float t = r.x + u.y + f.z;
			if (t > 0f)
			{
				float s = Mathf.Sqrt(t + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float q = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / q, (f.y + u.z) / q, q / 4f, (r.y - u.x) / q);
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized, c = Vector3.Cross(a, b);
			float d = 1f + Vector3.Dot(a, b);
			if (d < 1e-6f && a != Vector3.zero && b != Vector3.zero)
			{
				// Opposite directions: half a turn about any axis square to them.
				Vector3 p = Vector3.Cross(Vector3.right, a);
				return AngleAxis(180f, p.sqrMagnitude < 1e-6f ? Vector3.Cross(Vector3.up, a) : p);
			}
			float n = Mathf.Sqrt(c.sqrMagnitude + d * d);
			return new Quaternion(c.x / n, c.y / n, c.z / n, d / n);
		}

		// Shortest arc, t clamped to [0, 1].
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double d = Dot(a, b), k = d < 0 ? -1 : 1, th = Math.Acos(Math.Min(d * k, 1.0)), s = Math.Sin(th);
			double wa = s < 1e-6 ? 1 - t : Math.Sin((1 - t) * th) / s, wb = (s < 1e-6 ? t : Math.Sin(t * th) / s) * k;
			return new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb), (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb));
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}
}
