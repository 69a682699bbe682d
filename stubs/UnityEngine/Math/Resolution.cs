// Stand-in for the engine's Resolution (UnityEngine): a screen mode (width, height, refresh rate).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Resolution
	{
		private int m_Width;
		private int m_Height;
		private int m_RefreshRate;

		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
		public int refreshRate { get { return m_RefreshRate; } set { m_RefreshRate = value; } }

		public override string ToString() { return m_Width + " x " + m_Height + " @ " + m_RefreshRate + "Hz"; }
	}
}
