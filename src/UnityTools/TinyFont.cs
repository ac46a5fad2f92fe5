/*
 * Draws printable ASCII into PixelRegions using a glyph sheet loaded from a texture resource. The
 * static constructor splits the sheet into a 32-by-4 grid and turns each pixel into an on/off bit,
 * using an alpha threshold of 127. It stores the glyphs one after another, each row by row from
 * its top. The Render overloads draw single characters, char arrays and strings, advance CharWidth
 * per character and stop at a NUL. Each pixel is either set or blended with the foreground or
 * background colour.
 */
using UnityEngine;

/// <summary>
/// Render images of ASCII characters from a series of (monochrome)
/// character glyphs.
/// </summary>
public static class TinyFont
{
  private const string ResourceName = "TinyFont";

  private const int CharColumns = 32;
  private const int CharRows = 4;

  public static int CharWidth { get; private set; }
  public static int CharHeight { get; private set; }

  static bool[] CharData;

  static TinyFont()
  {
    Texture2D src = Resources.Load<Texture2D>(ResourceName);
    if (src == null)
    {
      Debug.LogError("Failed to load {0} texture resource", ResourceName);
    }

    int width = src.width;
    int height = src.height;

    // Glyph size comes from the sheet: a 128x24 texture gives 4x6 glyphs.
    CharWidth = width / CharColumns;
    CharHeight = height / CharRows;

    Color32[] colors = src.GetPixels32();
    CharData = new bool[width * height];
    int ci = 0;

    for (int c = 0; c < (CharColumns * CharRows); c++)
    {
      int col = c % CharColumns;
      int row = c / CharColumns;

      int left = col * CharWidth;
      // Texture rows count from the bottom, so sheet row 0 is at the top. With height 24 and
      // CharHeight 6, row 1 reads y 17 down to 12.
      int top = height - row * CharHeight - 1;
      int bottom = top - CharHeight;

      // Top-left of glyph.
      for (int y = top; y > bottom; y--)
      {
        for (int x = left; x < (left + CharWidth); x++)
        {
          Color32 col32 = colors[y * width + x];
          // Any pixel more than half opaque counts as ink.
          CharData[ci] = col32.a > 127;
          ci++;
        }
      }
    }
  }

  public static void Render(PixelRegion pixels, char ch, int x, int y, Color fg, bool blend = false)
  {
    // A clear background sets transparent pixels when not blending; when blending, it leaves the
    // pixels underneath unchanged.
    CopyChar(pixels, ch, x, y, fg, Color.clear, blend);
  }

  public static void Render(PixelRegion pixels, char ch, int x, int y, Color fg, Color bg, bool blend = false)
  {
    CopyChar(pixels, ch, x, y, fg, bg, blend);
  }

  public static void Render(PixelRegion pixels, char[] text, int x, int y, Color fg, bool blend = false)
  {
    Render(pixels, text, x, y, fg, Color.clear, blend);
  }

  public static void Render(PixelRegion pixels, char[] text, int x, int y, Color fg, Color bg, bool blend = false)
  {
    int size = text.Length;
    for (int i = 0; i < size; i++)
    {
      char ch = text[i];
      if (ch == 0)
      {
        break;
      }

      CopyChar(pixels, ch, x, y, fg, bg, blend);
      x += CharWidth;
    }
  }

  public static void Render(PixelRegion pixels, string text, int x, int y, Color fg, bool blend = false)
  {
    Render(pixels, text, x, y, fg, Color.clear, blend);
  }

  public static void Render(PixelRegion pixels, string text, int x, int y, Color fg, Color bg, bool blend = false)
  {
    int size = text.Length;
    for (int i = 0; i < size; i++)
    {
      char ch = text[i];
      if (ch == 0)
      {
        break;
      }

      CopyChar(pixels, ch, x, y, fg, bg, blend);
      x += CharWidth;
    }
  }

  static void CopyChar(PixelRegion pixels, char ch, int x, int y, Color fg, Color bg, bool blend = false)
  {
    if (ch < 0x20 || ch > 0x7f)
    {
      Debug.LogError("Attempting to render character {0} outside printable ASCII range", (int)ch);
      return;
    }

    // Top-left of glyph.
    int c = ch * CharWidth * CharHeight;

    // Glyph data is stored from the top row down, so drawing starts at the region's top row y +
    // CharHeight - 1 and moves down. Parts outside the region are clipped by Set or Blend.
    for (int row = y + CharHeight - 1; row >= y; row--)
    {
      for (int col = x; col < x + CharWidth; col++)
      {
        Color color = CharData[c] ? fg : bg;
        if (blend)
        {
          pixels.Blend(col, row, color);
        }
        else
        {
          pixels.Set(col, row, color);
        }
        c++;
      }
    }
  }
}
