// Stand-in for the engine's Gradient and its keys (UnityEngine): colour and alpha keys blended linearly, clamped at the ends.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		private GradientColorKey[] m_ColorKeys =
			{ new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		private GradientAlphaKey[] m_AlphaKeys =
			{ new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = (GradientColorKey[])colorKeys.Clone();
			m_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time));
			Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time));
		}

		/// <summary>
		/// Colour and alpha always blend linearly between neighbouring keys. Unity's Gradient also
		/// has a mode, such as Fixed, that this stub lacks.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck.Length > 0)
			{
				if (time <= ck[0].time) c = ck[0].color;
				else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
				else
				{
					int i = 0;
					while (time > ck[i + 1].time) i++;
					float span = ck[i + 1].time - ck[i].time;
					c = Color.Lerp(ck[i].color, ck[i + 1].color, span > 0f ? (time - ck[i].time) / span : 1f);
				}
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak.Length > 0)
			{
				if (time <= ak[0].time) alpha = ak[0].alpha;
				else if (time >= ak[ak.Length - 1].time) alpha = ak[ak.Length - 1].alpha;
				else
				{
					int i = 0;
					while (time > ak[i + 1].time) i++;
					float span = ak[i + 1].time - ak[i].time;
					alpha = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, span > 0f ? (time - ak[i].time) / span : 1f);
				}
			}
			c.a = alpha;
			return c;
		}
	}
}
