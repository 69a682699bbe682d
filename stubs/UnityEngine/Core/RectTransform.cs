// Stand-in for the engine's RectTransform (UnityEngine): holds anchors, pivot and size of a UI element; no layout is computed.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

		RectTransform() { }

		internal void CopyFrom(RectTransform other)
		{
			m_anchorMin = other.m_anchorMin;
			m_anchorMax = other.m_anchorMax;
			m_pivot = other.m_pivot;
			m_sizeDelta = other.m_sizeDelta;
		}

		// Size: the parent's rect stretched by the anchors, plus sizeDelta.
		Vector2 Size
		{
			get
			{
				float w = m_sizeDelta.x, h = m_sizeDelta.y;
				RectTransform p = m_parent as RectTransform;
				if ((object)p != null)
				{
					Rect r = p.rect;
					w += r.width * (m_anchorMax.x - m_anchorMin.x);
					h += r.height * (m_anchorMax.y - m_anchorMin.y);
				}
				return new Vector2(w, h);
			}
		}

		// Where anchoredPosition (0,0) sits in the parent's space.
		Vector2 AnchorReference
		{
			get
			{
				RectTransform p = m_parent as RectTransform;
				if ((object)p == null) return new Vector2(0f, 0f);
				Rect r = p.rect;
				float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
				float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
				return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Size;
				return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
			}
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 a = AnchorReference;
				return new Vector2(m_localPosition.x - a.x, m_localPosition.y - a.y);
			}
			set
			{
				Vector2 a = AnchorReference;
				localPosition = new Vector3(a.x + value.x, a.y + value.y, m_localPosition.z);
			}
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; hasChanged = true; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; hasChanged = true; }
		}
	}
}
