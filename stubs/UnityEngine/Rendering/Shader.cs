// Stand-in for UnityEngine.Shader (Unity engine, not rebuilt): shaders are not compiled; Find gives the one
// shader of each name and PropertyToID a stable id per property name. Nothing reads the global values and
// keywords back, so they are not kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();

        // The blank placeholder that Resources.Load makes for missing art.
        Shader() { }

        public int renderQueue { get { return (int)Rendering.RenderQueue.Geometry; } }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader) || !shader)
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_propertyIds.TryGetValue(name, out id))
            {
                id = s_propertyIds.Count + 1;
                s_propertyIds[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }

        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }
}
