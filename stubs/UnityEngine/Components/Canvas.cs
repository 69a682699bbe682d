// Stand-in for the engine's Canvas, CanvasGroup and CanvasRenderer (UnityEngine): hold their settings; draw nothing.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;

        public int sortingOrder;

        public RenderMode renderMode;

        // The whole screen.
        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        /// <summary>
        /// Empty here, while the engine's version brings every canvas's layout and geometry up to
        /// date.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;

        public bool interactable = true;

        public bool blocksRaycasts = true;
    }

    public sealed class CanvasRenderer : Component
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }
    }
}
