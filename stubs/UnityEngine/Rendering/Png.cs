// The PNG codec behind Texture2D.EncodeToPNG / LoadImage (Unity engine, not rebuilt): writes 8-bit RGBA
// PNGs (zlib by System.IO.Compression.ZLibStream, CRC32 per chunk) and reads back non-interlaced 8-bit
// PNGs (grey, RGB, palette, grey+alpha, RGBA) with all five row filters. Pixels are bottom row first.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] s_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        public static byte[] Encode(int width, int height, Color32[] pixels)
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int o = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            MemoryStream png = new MemoryStream();
            png.Write(s_signature, 0, s_signature.Length);
            byte[] header = new byte[13];
            WriteUInt(header, 0, (uint)width);
            WriteUInt(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < s_signature.Length + 12)
            {
                return null;
            }
            for (int i = 0; i < s_signature.Length; i++)
            {
                if (data[i] != s_signature[i])
                {
                    return null;
                }
            }
            int colorType = -1;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = s_signature.Length;
            while (pos + 12 <= data.Length)
            {
                int length = (int)ReadUInt(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                if (length < 0 || pos + 12 + length > data.Length || ReadUInt(data, pos + 8 + length) != Crc(data, pos + 4, length + 4))
                {
                    return null;
                }
                int start = pos + 8;
                if (type == "IHDR")
                {
                    width = (int)ReadUInt(data, start);
                    height = (int)ReadUInt(data, start + 4);
                    colorType = data[start + 9];
                    if (data[start + 8] != 8 || data[start + 12] != 0 || width <= 0 || height <= 0)
                    {
                        return null;
                    }
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(data, start, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    paletteAlpha = new byte[length];
                    Array.Copy(data, start, paletteAlpha, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos += 12 + length;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || (colorType == 3 && palette == null))
            {
                return null;
            }

            int stride = width * channels;
            byte[] raw = new byte[height * (stride + 1)];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
                    {
                        read += n;
                    }
                    if (read < raw.Length)
                    {
                        return null;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }

            byte[] current = new byte[stride], previous = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, current, 0, stride);
                if (!Unfilter(filter, current, previous, channels))
                {
                    return null;
                }
                int target = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    int i = x * channels;
                    Color32 c;
                    switch (colorType)
                    {
                        case 0:
                            c = new Color32(current[i], current[i], current[i], 255);
                            break;
                        case 2:
                            c = new Color32(current[i], current[i + 1], current[i + 2], 255);
                            break;
                        case 3:
                            int p = current[i] * 3;
                            if (p + 2 >= palette.Length)
                            {
                                return null;
                            }
                            byte alpha = paletteAlpha != null && current[i] < paletteAlpha.Length ? paletteAlpha[current[i]] : (byte)255;
                            c = new Color32(palette[p], palette[p + 1], palette[p + 2], alpha);
                            break;
                        case 4:
                            c = new Color32(current[i], current[i], current[i], current[i + 1]);
                            break;
                        default:
                            c = new Color32(current[i], current[i + 1], current[i + 2], current[i + 3]);
                            break;
                    }
                    pixels[target + x] = c;
                }
                byte[] swap = previous;
                previous = current;
                current = swap;
            }
            return pixels;
        }

        static bool Unfilter(int filter, byte[] row, byte[] previous, int bpp)
        {
            for (int i = 0; i < row.Length; i++)
            {
                int left = i >= bpp ? row[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int predictor;
                switch (filter)
                {
                    case 0: predictor = 0; break;
                    case 1: predictor = left; break;
                    case 2: predictor = up; break;
                    case 3: predictor = (left + up) / 2; break;
                    case 4: predictor = Paeth(left, up, upLeft); break;
                    default: return false;
                }
                row[i] = (byte)(row[i] + predictor);
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void WriteChunk(Stream stream, string type, byte[] payload)
        {
            byte[] chunk = new byte[payload.Length + 12];
            WriteUInt(chunk, 0, (uint)payload.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(payload, 0, chunk, 8, payload.Length);
            WriteUInt(chunk, 8 + payload.Length, Crc(chunk, 4, payload.Length + 4));
            stream.Write(chunk, 0, chunk.Length);
        }

        static void WriteUInt(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static uint ReadUInt(byte[] buffer, int offset)
        {
            return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        // CRC-32 (polynomial 0xEDB88320) over the chunk type and data, as PNG asks.
        static uint Crc(byte[] buffer, int offset, int count)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
