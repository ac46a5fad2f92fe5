// Part of the stand-in for Unity's downloads (Unity engine, not rebuilt): makes a Texture2D of
// downloaded image bytes through the texture's own decoder. Texture2D belongs to the rendering part of
// the stand-in, written apart, so its constructor and LoadImage are looked up when first needed.
using System;
using System.Reflection;

namespace UnityEngine.Networking
{
    internal static class TextureLoader
    {
        internal static Texture2D Load(byte[] bytes)
        {
            ConstructorInfo sized = typeof(Texture2D).GetConstructor(new[] { typeof(int), typeof(int) });
            Texture2D texture = sized != null ? (Texture2D)sized.Invoke(new object[] { 2, 2 }) : (Texture2D)Activator.CreateInstance(typeof(Texture2D), true);
            if (bytes == null)
            {
                return texture;
            }
            MethodInfo load = typeof(Texture2D).GetMethod("LoadImage", new[] { typeof(byte[]) });
            if (load != null)
            {
                load.Invoke(texture, new object[] { bytes });
                return texture;
            }
            Type conversion = typeof(Texture2D).Assembly.GetType("UnityEngine.ImageConversion");
            MethodInfo convert = conversion?.GetMethod("LoadImage", new[] { typeof(Texture2D), typeof(byte[]) });
            if (convert != null)
            {
                convert.Invoke(null, new object[] { texture, bytes });
            }
            return texture;
        }
    }
}
