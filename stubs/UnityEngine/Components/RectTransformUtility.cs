// Stand-in for the engine's RectTransformUtility (UnityEngine): plain screen-to-rect maths, with screen space taken as the rect's world plane (no camera projection).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // The point relative to the rect's position, in the rect's unscaled units.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(0f, 0f);
            if (rect == null)
                return false;
            Vector3 origin = rect.position;
            Vector3 scale = rect.localScale;
            float sx = scale.x != 0f ? scale.x : 1f;
            float sy = scale.y != 0f ? scale.y : 1f;
            localPoint = new Vector2((screenPoint.x - origin.x) / sx, (screenPoint.y - origin.y) / sy);
            return true;
        }
    }
}
