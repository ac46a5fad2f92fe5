// The named values of a Material (Unity engine, not rebuilt): one entry per Shader.PropertyToID id, so a
// property is the same whether it is set by name or by id. Floats and ints share one slot, colours and
// vectors another, as in Unity. Serializable, so that Instantiate copies a material's values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    internal class PropertySheet
    {
        internal enum Kind
        {
            Float,
            Vector,
            Texture,
            Matrix
        }

        [Serializable]
        internal class Entry
        {
            public int m_id;
            public Kind m_kind;
            public float m_float;
            public Vector4 m_vector;
            public Texture m_texture;
            public Matrix4x4 m_matrix;
        }

        [SerializeField] List<Entry> m_entries = new List<Entry>();

        Entry Find(int id)
        {
            foreach (Entry e in m_entries)
            {
                if (e.m_id == id)
                {
                    return e;
                }
            }
            return null;
        }

        Entry Slot(int id, Kind kind)
        {
            Entry e = Find(id);
            if (e == null)
            {
                e = new Entry { m_id = id };
                m_entries.Add(e);
            }
            e.m_kind = kind;
            return e;
        }

        Entry Get(int id, Kind kind)
        {
            Entry e = Find(id);
            return e != null && e.m_kind == kind ? e : null;
        }

        public void SetFloat(int id, float value) { Slot(id, Kind.Float).m_float = value; }
        public void SetVector(int id, Vector4 value) { Slot(id, Kind.Vector).m_vector = value; }
        public void SetTexture(int id, Texture value) { Slot(id, Kind.Texture).m_texture = value; }
        public void SetMatrix(int id, Matrix4x4 value) { Slot(id, Kind.Matrix).m_matrix = value; }

        public Vector4 GetVector(int id) { Entry e = Get(id, Kind.Vector); return e != null ? e.m_vector : Vector4.zero; }
        public Texture GetTexture(int id) { Entry e = Get(id, Kind.Texture); return e != null ? e.m_texture : null; }

        public void CopyFrom(PropertySheet other)
        {
            m_entries.Clear();
            foreach (Entry e in other.m_entries)
            {
                m_entries.Add(new Entry { m_id = e.m_id, m_kind = e.m_kind, m_float = e.m_float, m_vector = e.m_vector, m_texture = e.m_texture, m_matrix = e.m_matrix });
            }
        }
    }
}
