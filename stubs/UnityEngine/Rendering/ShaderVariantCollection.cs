// Stand-in for UnityEngine.ShaderVariantCollection (Unity engine, not rebuilt): a set of shader variants
// (shader, pass type, keywords in any order). Nothing is compiled or warmed up.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class ShaderVariantCollection : Object
    {
        public struct ShaderVariant
        {
            public Shader shader;
            public PassType passType;
            public string[] keywords;

            internal bool SameAs(ShaderVariant other)
            {
                if (!ReferenceEquals(shader, other.shader) || passType != other.passType)
                {
                    return false;
                }
                HashSet<string> mine = new HashSet<string>(keywords ?? new string[0]);
                return mine.SetEquals(other.keywords ?? new string[0]);
            }
        }

        readonly List<ShaderVariant> m_variants = new List<ShaderVariant>();

        public ShaderVariantCollection() { }

        public bool Add(ShaderVariant variant)
        {
            if (variant.shader == null)
            {
                throw new ArgumentException("Shader of the variant is null.");
            }
            if (Contains(variant))
            {
                return false;
            }
            m_variants.Add(variant);
            return true;
        }

        public bool Contains(ShaderVariant variant) { return m_variants.Exists(v => v.SameAs(variant)); }

        // Shaders are not compiled, so there is nothing to warm up.
        public void WarmUp() { }
    }
}
