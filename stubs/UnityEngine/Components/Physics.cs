// Stand-in for the engine's colliders, Rigidbody and Physics (UnityEngine): colliders hold their shape settings; there is no physics world, so no cast hits anything.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;

        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public sealed class SphereCollider : Collider
    {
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
