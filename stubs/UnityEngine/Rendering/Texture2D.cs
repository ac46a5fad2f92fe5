// Stand-in for UnityEngine.Texture2D (Unity engine, not rebuilt): keeps real pixels, with its mip chain,
// in the precision and channels of its format. Row 0 is the bottom row, as in Unity. EncodeToPNG writes a
// real PNG; LoadImage reads one back (both through the BigGustave package). ReadPixels copies from
// RenderTexture.active (or the screen), whose pixels are blank because rendering is not rebuilt.
using System;
using BigGustave;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_format;
        [SerializeField] Color[][] m_levels;
        [SerializeField] bool m_readable = true;

        // The blank placeholder that Resources.Load makes for missing art.
        internal Texture2D() : this(2, 2, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            Allocate(width, height, format, mipChain);
        }

        public override int width { get { return base.width; } set { throw new NotSupportedException("Setting the width of a Texture2D is not supported."); } }
        public override int height { get { return base.height; } set { throw new NotSupportedException("Setting the height of a Texture2D is not supported."); } }
        public override int mipmapCount { get { return m_levels.Length; } }

        void Allocate(int width, int height, TextureFormat format, bool mipChain)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Failed to create texture because of invalid parameters: " + width + "x" + height + ".");
            }
            SetSize(width, height);
            m_format = format;
            int count = 1;
            if (mipChain)
            {
                for (int size = Math.Max(width, height); size > 1; size >>= 1)
                {
                    count++;
                }
            }
            m_levels = new Color[count][];
            Color blank = Quantize(Color.clear);
            for (int level = 0; level < count; level++)
            {
                Color[] pixels = new Color[LevelWidth(level) * LevelHeight(level)];
                Array.Fill(pixels, blank);
                m_levels[level] = pixels;
            }
        }

        int LevelWidth(int level) { return Math.Max(1, width >> level); }
        int LevelHeight(int level) { return Math.Max(1, height >> level); }

        Color[] Level(int level)
        {
            if (!m_readable)
            {
                throw new InvalidOperationException("Texture '" + name + "' is not readable.");
            }
            if (level < 0 || level >= m_levels.Length)
            {
                throw new ArgumentException("Invalid mip level " + level + " for texture '" + name + "' with " + m_levels.Length + " levels.");
            }
            return m_levels[level];
        }

        // What the texture's format keeps of a colour: 8 bits a channel, half or full floats, and only its channels.
        Color Quantize(Color c)
        {
            switch (m_format)
            {
                case TextureFormat.RGB24:
                    return new Color(Byte(c.r), Byte(c.g), Byte(c.b), 1f);
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                    return new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
                case TextureFormat.RHalf:
                    return new Color(Half(c.r), 0f, 0f, 1f);
                case TextureFormat.RGHalf:
                    return new Color(Half(c.r), Half(c.g), 0f, 1f);
                case TextureFormat.RGBAHalf:
                    return new Color(Half(c.r), Half(c.g), Half(c.b), Half(c.a));
                case TextureFormat.RFloat:
                    return new Color(c.r, 0f, 0f, 1f);
                case TextureFormat.RGFloat:
                    return new Color(c.r, c.g, 0f, 1f);
                default:
                    return c;
            }
        }

        static float Byte(float v) { return (float)Math.Round(Mathf.Clamp01(v) * 255f) / 255f; }
        static float Half(float v) { return (float)(System.Half)v; }

        static int Wrap(int i, int size, TextureWrapMode mode)
        {
            switch (mode)
            {
                case TextureWrapMode.Repeat:
                    return ((i % size) + size) % size;
                case TextureWrapMode.Mirror:
                    int period = 2 * size;
                    int m = ((i % period) + period) % period;
                    return m < size ? m : period - 1 - m;
                case TextureWrapMode.MirrorOnce:
                    return Math.Min(i < 0 ? -i - 1 : i, size - 1);
                default:
                    return Math.Min(Math.Max(i, 0), size - 1);
            }
        }

        #region Pixels

        public Color GetPixel(int x, int y)
        {
            Color[] pixels = Level(0);
            return pixels[Wrap(y, height, wrapMode) * width + Wrap(x, width, wrapMode)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            Color[] pixels = Level(0);
            pixels[Wrap(y, height, wrapMode) * width + Wrap(x, width, wrapMode)] = Quantize(color);
        }

        // Bilinear sample at normalized coordinates, pixel centres at (i + 0.5) / size.
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        public Color[] GetPixels(int miplevel) { return (Color[])Level(miplevel).Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(colors, 0); }

        public void SetPixels(Color[] colors, int miplevel)
        {
            SetPixels(0, 0, LevelWidth(miplevel), LevelHeight(miplevel), colors, miplevel);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { SetPixels(x, y, blockWidth, blockHeight, colors, 0); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            Color[] pixels = Level(miplevel);
            int levelWidth = LevelWidth(miplevel);
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > levelWidth || y + blockHeight > LevelHeight(miplevel))
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + levelWidth + ")");
            }
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available in the source array.");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    pixels[(y + row) * levelWidth + x + col] = Quantize(colors[row * blockWidth + col]);
                }
            }
        }

        public Color32[] GetPixels32() { return GetPixels32(0); }

        public Color32[] GetPixels32(int miplevel)
        {
            Color[] pixels = Level(miplevel);
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public void SetPixels32(Color32[] colors) { SetPixels32(colors, 0); }

        public void SetPixels32(Color32[] colors, int miplevel)
        {
            Color[] converted = new Color[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                converted[i] = colors[i];
            }
            SetPixels(converted, miplevel);
        }

        #endregion

        #region Upload

        public void Apply() { Apply(true, false); }
        public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            Level(0);
            if (updateMipmaps)
            {
                BuildMipmaps();
            }
            m_readable = !makeNoLongerReadable;
        }

        // Each level is the box filter of the one above it.
        void BuildMipmaps()
        {
            for (int level = 1; level < m_levels.Length; level++)
            {
                Color[] source = m_levels[level - 1];
                int sw = LevelWidth(level - 1), sh = LevelHeight(level - 1);
                int w = LevelWidth(level), h = LevelHeight(level);
                Color[] target = m_levels[level];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        int x0 = Math.Min(2 * x, sw - 1), x1 = Math.Min(2 * x + 1, sw - 1);
                        int y0 = Math.Min(2 * y, sh - 1), y1 = Math.Min(2 * y + 1, sh - 1);
                        Color sum = source[y0 * sw + x0] + source[y0 * sw + x1] + source[y1 * sw + x0] + source[y1 * sw + x1];
                        target[y * w + x] = Quantize(sum * 0.25f);
                    }
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        // Copies a block of the active render target (the screen when none): its pixels are blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture target = RenderTexture.active;
            int sourceWidth = target != null ? target.width : Screen.width;
            int sourceHeight = target != null ? target.height : Screen.height;
            int x0 = (int)source.x, y0 = (int)source.y;
            int x1 = (int)(source.x + source.width), y1 = (int)(source.y + source.height);
            if (x0 < 0 || y0 < 0 || x1 > sourceWidth || y1 > sourceHeight)
            {
                Debug.LogError("Trying to read pixel out of bounds");
            }
            Color[] pixels = Level(0);
            Color blank = Quantize(Color.clear);
            for (int y = Math.Max(y0, 0); y < Math.Min(y1, sourceHeight); y++)
            {
                int ty = destY + y - y0;
                for (int x = Math.Max(x0, 0); x < Math.Min(x1, sourceWidth); x++)
                {
                    int tx = destX + x - x0;
                    if (tx >= 0 && ty >= 0 && tx < width && ty < height)
                    {
                        pixels[ty * width + tx] = blank;
                    }
                }
            }
            if (recalculateMipMaps)
            {
                BuildMipmaps();
            }
        }

        #endregion

        #region PNG

        // An 8-bit RGBA PNG, written by BigGustave; a PNG's first row is the top one.
        public byte[] EncodeToPNG()
        {
            Color32[] pixels = GetPixels32(0);
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[i];
                png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), i % width, height - 1 - i / width);
            }
            return png.Save();
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        // Reads a PNG (BigGustave) into the texture: its size becomes the image's and its format RGBA32 (ARGB32 kept).
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            int w = png.Width, h = png.Height;
            Color32[] pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++)
            {
                Pixel p = png.GetPixel(i % w, h - 1 - i / w);
                pixels[i] = new Color32(p.R, p.G, p.B, p.A);
            }
            Allocate(w, h, m_format == TextureFormat.ARGB32 ? TextureFormat.ARGB32 : TextureFormat.RGBA32, m_levels.Length > 1);
            SetPixels32(pixels);
            Apply(true, markNonReadable);
            return true;
        }

        #endregion
    }
}
