// Stand-in for the engine's colliders, Rigidbody and Physics (UnityEngine): colliders hold their shape settings and
// give their world bounds, which the frame loop's trigger pass (Triggers) compares; there is no physics world beyond
// that, so no cast hits anything.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public bool isTrigger;

        // The world-space box around the collider (a mesh collider has none here: empty, at the object).
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;

        public Vector3 size = new Vector3(1f, 1f, 1f);

        // The box's eight corners through the transform (position, rotation, scale), boxed along the world axes.
        public override Bounds bounds
        {
            get
            {
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z);
                    Vector3 p = transform.TransformPoint(corner);
                    lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                    hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;

        public float radius = 0.5f;

        // The sphere scaled by the largest of the transform's scales.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    public sealed class MeshCollider : Collider
    {
    }

    public sealed class Rigidbody : Component
    {
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
