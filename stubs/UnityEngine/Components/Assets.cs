// Stand-in for the engine's assets (UnityEngine Material, Shader, Texture, Texture2D, Sprite, Mesh, TextAsset, AudioClip, RuntimeAnimatorController, AnimationClip and its AnimationEvent): hold their data; no GPU, no image decoding beyond a PNG's size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Holds the shader properties set on it, by name.
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        // A copy of another material's properties.
        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        // True for a property that has been given a value (there is no shader to ask).
        public bool HasProperty(string propertyName)
        {
            if (propertyName == null)
                return false;
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName)
                || m_Offsets.ContainsKey(propertyName) || m_Scales.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value)
        {
            m_Colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : default(Color);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            m_Textures[propertyName] = value;
        }

        private Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 value)
        {
            m_Offsets[propertyName] = value;
        }

        private Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string propertyName, Vector2 value)
        {
            m_Scales[propertyName] = value;
        }

        private Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_Scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
        }
    }

    public sealed class Shader : Object
    {
        public static void WarmupAllShaders()
        {
        }
    }

    public class Texture : Object
    {
        [SerializeField]
        internal int m_Width;

        [SerializeField]
        internal int m_Height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        // Takes the size from PNG data (no pixels are decoded); false for data that is not a PNG.
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
                return false;
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                    return false;
            }
            // The first chunk is IHDR: width and height as big-endian 32-bit numbers.
            if (data[12] != (byte)'I' || data[13] != (byte)'H' || data[14] != (byte)'D' || data[15] != (byte)'R')
                return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        [SerializeField]
        private Rect m_Rect;

        [SerializeField]
        private Texture2D m_Texture;

        public Rect rect
        {
            get { return m_Rect; }
        }

        // Null (with an error logged) when the rect does not lie within the texture, as the engine does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null)
                return null;
            if (rect.x < 0f || rect.y < 0f || rect.x + rect.width > texture.m_Width || rect.y + rect.height > texture.m_Height)
            {
                Debug.LogError("Could not create sprite: the rect lies outside the texture.");
                return null;
            }
            Sprite s = new Sprite();
            s.m_Rect = rect;
            s.m_Texture = texture;
            return s;
        }
    }

    public sealed class Mesh : Object
    {
    }

    public class TextAsset : Object
    {
        [SerializeField]
        private string m_Text = "";

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        public string text
        {
            get { return m_Text; }
        }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float m_Length;

        public float length
        {
            get { return m_Length; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        // Its clips; the first is its default state's, which an animator plays when it starts.
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // A clip: its length, and the events it sends to the animator's object at their times.
    public class AnimationClip : Object
    {
        public float length;

        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName;

        public float time;
    }
}
