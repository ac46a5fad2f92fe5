// Stand-in for UnityEngine.Renderer, MeshRenderer and TrailRenderer (Unity engine, not rebuilt): nothing is
// drawn; a renderer holds its materials and settings. Reading material gives the renderer its own copy of
// the shared material, as Unity does.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_enabled = true;
        [SerializeField] Material[] m_materials = new Material[0];
        [SerializeField] ShadowCastingMode m_shadowCastingMode = ShadowCastingMode.On;
        [SerializeField] bool m_receiveShadows = true;
        [SerializeField] LightProbeUsage m_lightProbeUsage = LightProbeUsage.BlendProbes;
        [SerializeField] ReflectionProbeUsage m_reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        readonly List<Material> m_instances = new List<Material>();

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_shadowCastingMode; } set { m_shadowCastingMode = value; } }
        public bool receiveShadows { get { return m_receiveShadows; } set { m_receiveShadows = value; } }
        public LightProbeUsage lightProbeUsage { get { return m_lightProbeUsage; } set { m_lightProbeUsage = value; } }
        public ReflectionProbeUsage reflectionProbeUsage { get { return m_reflectionProbeUsage; } set { m_reflectionProbeUsage = value; } }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0)
                {
                    m_materials = new Material[1];
                }
                m_materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])(value ?? new Material[0]).Clone(); }
        }

        // The renderer's own copy of its first material, made on first use.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null || m_instances.Contains(shared))
                {
                    return shared;
                }
                Material instance = new Material(shared) { name = shared.name + " (Instance)" };
                m_instances.Add(instance);
                sharedMaterial = instance;
                return instance;
            }
            set { sharedMaterial = value; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
    }
}
