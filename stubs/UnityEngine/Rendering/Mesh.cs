// Engine stand-in: UnityEngine.Mesh and MeshFilter. A mesh holds its vertex data and triangles per
// sub-mesh, and computes its bounds and normals from them; nothing is uploaded or drawn. Reading
// `MeshFilter.mesh` gives the filter its own copy of the shared mesh, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Color[] m_Colors = new Color[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }

        Mesh(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_UV = (Vector2[])source.m_UV.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_SubMeshes = source.m_SubMeshes.ConvertAll(t => (int[])t.Clone());
            m_Bounds = source.m_Bounds;
            name = source.name;
        }

        internal override Object CloneAsset() { return new Mesh(this); }

        /// <summary>Drops the vertex data and triangles.</summary>
        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public int vertexCount { get { return m_Vertices.Length; } }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                if (value < 1) value = 1;
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        /// <summary>All sub-meshes' triangles in order; setting them makes a single sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes.Clear();
                m_SubMeshes.Add(value == null ? new int[0] : (int[])value.Clone());
            }
        }

        /// <summary>The triangles of one sub-mesh.</summary>
        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
                throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return (int[])m_SubMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
                throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
            m_SubMeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
        }

        /// <summary>The box around the vertices.</summary>
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            var box = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++) box.Encapsulate(m_Vertices[i]);
            m_Bounds = box;
        }

        /// <summary>Each vertex's normal: the normalized sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var normals = new Vector3[m_Vertices.Length];
            foreach (int[] t in m_SubMeshes)
            {
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 face = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                    normals[t[i]] += face;
                    normals[t[i + 1]] += face;
                    normals[t[i + 2]] += face;
                }
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
            m_Normals = normals;
        }

        /// <summary>
        /// The engine copies the data to the GPU here (and may then drop its own copy); with no GPU
        /// the mesh keeps its data.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }

        /// <summary>
        /// The engine reorders the data for the GPU's vertex cache; the mesh stays the same shape, and
        /// with no GPU here the order is already as good as any.
        /// </summary>
        public void Optimize()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        /// <summary>The copy this filter made of its shared mesh, if it made one.</summary>
        [NonSerialized] Mesh m_Instance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        /// <summary>The mesh, copied for this filter on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ReferenceEquals(m_Mesh, m_Instance))
                {
                    m_Instance = (Mesh)m_Mesh.CloneAsset();
                    m_Instance.name = m_Mesh.name + " Instance";
                    m_Mesh = m_Instance;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
