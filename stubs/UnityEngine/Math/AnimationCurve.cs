// Stand-in for the engine's AnimationCurve and Keyframe (UnityEngine): Hermite curve through keys, clamped outside them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		private Keyframe[] m_Keys;

		public AnimationCurve() { m_Keys = new Keyframe[0]; }

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Keys;
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 0;
			while (time > k[i + 1].time) i++;
			Keyframe k0 = k[i], k1 = k[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			// Each segment is plain Hermite with no tangent weights. A key with an infinite
			// tangent is a step in Unity, which holds the left key's value. Here it gives an
			// infinite or NaN result.
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
