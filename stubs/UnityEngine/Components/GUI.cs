// Stand-in for the engine's immediate-mode drawing and clipboard helpers (UnityEngine Gizmos, GUI, GUIContent, TextEditor): hold what is set on them; draw nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    // Copies its content's text to a process-wide clipboard.
    public class TextEditor
    {
        internal static string clipboard = "";

        public GUIContent content = new GUIContent("");

        [System.NonSerialized]
        private bool m_AllSelected;

        public void SelectAll()
        {
            m_AllSelected = true;
        }

        // Copies the selection, which is all of the text after SelectAll and nothing before.
        public void Copy()
        {
            if (m_AllSelected && content != null)
                clipboard = content.text ?? "";
        }
    }
}
