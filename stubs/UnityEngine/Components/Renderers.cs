// Stand-in for the engine's renderers (UnityEngine Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer, MeshFilter): hold their materials and settings; draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField]
        private Material[] m_Materials = new Material[0];

        // Whether m_Materials already holds this renderer's own copies (the engine copies the shared materials on first use of material/materials).
        [NonSerialized]
        private bool m_OwnMaterials;

        private void OwnMaterials()
        {
            if (m_OwnMaterials)
                return;
            if (m_Materials == null || m_Materials.Length == 0)
                m_Materials = new Material[] { null };
            for (int i = 0; i < m_Materials.Length; i++)
                m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : new Material();
            m_OwnMaterials = true;
        }

        public Material material
        {
            get
            {
                OwnMaterials();
                return m_Materials[0];
            }
            set
            {
                OwnMaterials();
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                OwnMaterials();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_OwnMaterials = true;
            }
        }

        // The bounds of a unit mesh placed and scaled by the transform.
        public Bounds bounds
        {
            // Ignores the mesh and the rotation, giving a unit box at the position sized by
            // localScale, while the engine boxes the renderer's actual mesh in world space.
            get { return new Bounds(transform.position, transform.localScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0)
                throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            if (m_Positions == null)
                m_Positions = new Vector3[0];
            // An index past the end grows the line here, while the engine does not change
            // positionCount on SetPosition.
            if (index >= m_Positions.Length)
                Array.Resize(ref m_Positions, index + 1);
            m_Positions[index] = position;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float startWidth = 1f;

        public float endWidth = 1f;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
