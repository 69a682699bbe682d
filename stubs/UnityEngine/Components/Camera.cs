// Stand-in for the engine's Camera (UnityEngine): holds its settings and maps points with a plain perspective projection along +z from its position (rotation ignored); renders nothing.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float orthographicSize = 5f;

        /// <summary>
        /// A fixed constant here, where the engine's camera has a nearClipPlane that defaults to
        /// the same 0.3 but can be set.
        /// </summary>
        private const float NearClip = 0.3f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        private static float ScreenW
        {
            get { return Screen.width > 0 ? Screen.width : 1f; }
        }

        private static float ScreenH
        {
            get { return Screen.height > 0 ? Screen.height : 1f; }
        }

        // Half the view height at a distance along +z.
        private float HalfHeightAt(float depth)
        {
            if (depth <= 0f)
                return orthographicSize > 0f ? orthographicSize : 1f;
            return depth * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float halfH = HalfHeightAt(d.z);
            float halfW = halfH * ScreenW / ScreenH;
            return new Vector3(0.5f + d.x / (2f * halfW), 0.5f + d.y / (2f * halfH), d.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * ScreenW, v.y * ScreenH, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * ScreenW / ScreenH;
            float vx = position.x / ScreenW - 0.5f;
            float vy = position.y / ScreenH - 0.5f;
            return transform.position + new Vector3(vx * 2f * halfW, vy * 2f * halfH, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClip));
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }
    }
}
