// Stand-in for the engine's QualitySettings and RenderSettings (UnityEngine): hold the values set on them; render nothing.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int s_Level;

        public static int vSyncCount { get; set; } = 1;

        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        public static float shadowDistance { get; set; } = 150f;

        public static void SetQualityLevel(int index)
        {
            // Only stores the index here; unlike Unity, the other quality settings don't change
            // with it.
            s_Level = index < 0 ? 0 : index;
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static float fogDensity { get; set; } = 0.01f;

        public static Color ambientLight { get; set; }

        public static float ambientIntensity { get; set; } = 1f;

        public static Material skybox { get; set; }
    }
}
