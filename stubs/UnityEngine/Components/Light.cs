// Stand-in for the engine's Light (UnityEngine): holds its settings; lights nothing.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;

        public float intensity = 1f;

        public float range = 10f;

        public float spotAngle = 30f;
    }

    // Stand-in for the engine's LensFlare: holds its brightness.
    public sealed class LensFlare : Behaviour
    {
        public float brightness = 1f;
    }

    // Stand-in for the engine's Projector: no members are used.
    public sealed class Projector : Behaviour
    {
    }
}
