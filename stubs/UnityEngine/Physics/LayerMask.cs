// Stand-in for UnityEngine.LayerMask (Unity engine, not rebuilt): a bit mask of layers, with the
// project's fixed table of layer names (Unity's built-in layers and the game's own).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_names = new string[32];

        [SerializeField] int m_Mask;

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
            s_names[8] = "CarBody";
            s_names[9] = "FrontendCar";
            s_names[10] = "RenderToDepthProxy";
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName); }
    }
}
