// Stand-in for the engine's UI layout and scrolling (UnityEngine.UI ScrollRect, LayoutElement, layout groups, CanvasScaler): hold what is set on them; lay nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private float m_MinHeight = -1f;

        [SerializeField]
        private float m_PreferredHeight = -1f;

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }

    /// <summary>
    /// Empty here, unlike Unity's LayoutGroup, which has padding and childAlignment settings; the
    /// groups below add no spacing, cell size or other settings either.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }
}
