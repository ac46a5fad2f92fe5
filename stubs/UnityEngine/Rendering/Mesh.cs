// Stand-in for UnityEngine.Mesh (Unity engine, not rebuilt): holds its vertex channels and the indices of
// its sub-meshes, checks them as Unity does, and computes its real bounds. Arrays are copied in and out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_vertices = new Vector3[0];
        [SerializeField] Vector3[] m_normals = new Vector3[0];
        [SerializeField] Vector2[] m_uv = new Vector2[0];
        [SerializeField] Color[] m_colors = new Color[0];
        [SerializeField] int[][] m_subMeshes = { new int[0] };
        [SerializeField] Bounds m_bounds;

        public Mesh() { }

        public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = Channel(value, m_normals, "normals"); } }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = Channel(value, m_uv, "uv"); } }
        public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }
        public int subMeshCount { get { return m_subMeshes.Length; } }

        // The other channels follow a change of the vertex count, as Unity resizes them.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone();
                Fit(ref m_normals);
                Fit(ref m_uv);
                Fit(ref m_colors);
            }
        }

        void Fit<T>(ref T[] channel)
        {
            if (channel.Length != 0 && channel.Length != m_vertices.Length)
            {
                Array.Resize(ref channel, m_vertices.Length);
            }
        }

        // A vertex channel is empty or one entry per vertex; anything else is refused, as Unity refuses it.
        T[] Channel<T>(T[] value, T[] current, string channel)
        {
            if (value == null || value.Length == 0)
            {
                return new T[0];
            }
            if (value.Length != m_vertices.Length)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return current;
            }
            return (T[])value.Clone();
        }

        // All sub-meshes' indices, one after the other.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] indices in m_subMeshes)
                {
                    all.AddRange(indices);
                }
                return all.ToArray();
            }
            set
            {
                int[] indices = value ?? new int[0];
                if (indices.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in indices)
                {
                    if (index < 0 || index >= m_vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_vertices.Length);
                        return;
                    }
                }
                m_subMeshes = new[] { (int[])indices.Clone() };
                RecalculateBounds();
            }
        }

        public int[] GetIndices(int submesh)
        {
            if (submesh < 0 || submesh >= m_subMeshes.Length)
            {
                throw new IndexOutOfRangeException("Failed getting indices. Submesh index is out of bounds.");
            }
            return (int[])m_subMeshes[submesh].Clone();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
