// Stand-in for the engine's LayerMask (UnityEngine): a bit mask of layers; layer names get numbers as they are first asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// The engine's built-in layers; user layers (8..31) are given out in the order names are first asked for.
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		private static int nextUserLayer = 8;

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (layers)
			{
				int layer;
				if (layers.TryGetValue(layerName, out layer)) return layer;
				if (nextUserLayer > 31) return -1;
				layers[layerName] = nextUserLayer;
				return nextUserLayer++;
			}
		}
	}
}
