// Stand-in for UnityEngine.Font (Unity engine, not rebuilt): a named font. Glyphs are not rasterised, so
// requesting characters never rebuilds a texture and textureRebuilt is never raised.
using System;

namespace UnityEngine
{
    public sealed class Font : Object
    {
#pragma warning disable CS0067
        public static event Action<Font> textureRebuilt;
#pragma warning restore CS0067

        public Font() { }

        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null)
            {
                throw new ArgumentNullException(nameof(characters));
            }
        }
    }
}
