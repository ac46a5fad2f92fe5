// Stand-in for UnityEngine.Light and LightType (Unity engine, not rebuilt): nothing is lit; a light holds
// its type, colour, intensity and culling mask, and GetLights finds the enabled ones affecting a layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public sealed class Light : Behaviour
    {
        [SerializeField] LightType m_type = LightType.Point;
        [SerializeField] Color m_color = Color.white;
        [SerializeField] float m_intensity = 1f;
        [SerializeField] int m_cullingMask = -1;

        public Color color { get { return m_color; } set { m_color = value; } }
        public float intensity { get { return m_intensity; } set { m_intensity = value; } }

        public static Light[] GetLights(LightType type, int layer)
        {
            List<Light> lights = new List<Light>();
            foreach (Object o in PlayerLoop.LiveObjects(typeof(Light), false))
            {
                Light light = (Light)o;
                if (light.enabled && light.m_type == type && (light.m_cullingMask & (1 << layer)) != 0)
                {
                    lights.Add(light);
                }
            }
            return lights.ToArray();
        }
    }
}
