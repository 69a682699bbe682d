// Stand-in helper (UnityEngine internals): the vector/quaternion arithmetic the Transform stand-in needs, on plain fields.
using System;

namespace UnityEngine
{
	internal static class TMath
	{
		internal static Quaternion Q(float x, float y, float z, float w)
		{
			Quaternion q = default(Quaternion);
			q.x = x; q.y = y; q.z = z; q.w = w;
			return q;
		}

		internal static Quaternion Identity { get { return Q(0f, 0f, 0f, 1f); } }

		internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(SafeDiv(a.x, b.x), SafeDiv(a.y, b.y), SafeDiv(a.z, b.z)); }
		static float SafeDiv(float a, float b) { return b == 0f ? 0f : a / b; }
		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		internal static Vector3 Normalized(Vector3 v)
		{
			float m = (float)Math.Sqrt(Dot(v, v));
			return m > 1e-5f ? new Vector3(v.x / m, v.y / m, v.z / m) : new Vector3(0f, 0f, 0f);
		}

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return Q(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-12f) return Identity;
			return Q(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n < 1e-12f) return Identity;
			return Q(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v);
			t = new Vector3(t.x * 2f, t.y * 2f, t.z * 2f);
			Vector3 c = Cross(u, t);
			return new Vector3(v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z);
		}

		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = Normalized(axis);
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return Q(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Rotation whose forward (z) axis looks along forward, with up as close to upwards as possible.
		internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			// A zero forward gives (0, 0, 0.5, 0) here with no message, while Unity logs "Look
			// rotation viewing vector is zero" and returns identity.
			Vector3 f = Normalized(forward);
			Vector3 r = Normalized(Cross(upwards, f));
			if (Dot(r, r) < 0.5f) r = Normalized(Cross(new Vector3(1f, 0f, 0f), f));
			if (Dot(r, r) < 0.5f) r = Normalized(Cross(new Vector3(0f, 0f, 1f), f));
			Vector3 u = Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return Q((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return Q(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return Q((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return Q((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
		}
	}
}
