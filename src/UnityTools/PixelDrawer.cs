/*
 * Gives callers a CPU pixel buffer split into rectangular regions that are flushed into one
 * point-filtered RGBA32 texture. Callers take a PixelRegion from GetRegion or TempRegion and draw
 * into its own Color array, which marks it dirty. GetTexture writes every dirty registered region
 * into the texture, uploads it, and turns the per-cycle counters into the Last* statistics.
 * ReleaseRegion flushes a region before unregistering it, so nothing drawn is lost. Until
 * GetTexture runs, nothing drawn reaches the GPU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PixelDrawer
{
  private Texture2D Texture;
  /// <summary>
  /// Texture.Apply is bound once in the constructor and handed to FrameTimer.TimeCall by Apply.
  /// </summary>
  private Action TextureApplyDelegate;

  /// <summary>
  /// Regions and SetPixelsDelegates are parallel lists: entry i of the second is the SetPixels
  /// method of region i. GetRegion appends to both and ReleaseRegion removes from both at the same
  /// index.
  /// </summary>
  private List<PixelRegion> Regions;
  /// <summary>
  /// These counters build up in SetPixels during one cycle; GetTexture copies them to the Last*
  /// properties and then zeroes them.
  /// </summary>
  private int UpdatedRegions;
  private int UpdatedPixels;
  private long SetPixelsTicks;
  private List<Action<Texture2D>> SetPixelsDelegates;

  public int Width { get; private set; }
  public int Height { get; private set; }

  public int LastUpdatedRegions { get; private set; }
  public int LastUpdatedPixels { get; private set; }
  public long LastSetPixelsTicks { get; private set; }
  public long LastApplyTicks { get; private set; }

  public PixelDrawer(int width, int height)
  {
    Width = width;
    Height = height;
    Texture = MakeTexture();
    TextureApplyDelegate = Texture.Apply;

    Regions = new List<PixelRegion>();
    SetPixelsDelegates = new List<Action<Texture2D>>();
  }

  public PixelDrawer(int width, int height, Color background) : this(width, height)
  {
    // A temporary region covers the whole texture: Fill marks it dirty and ReleaseRegion writes
    // the background into the texture, which is uploaded at the next GetTexture.
    PixelRegion region = GetRegion(0, 0, width, height);
    region.Fill(background);
    ReleaseRegion(region);
  }

  Texture2D MakeTexture()
  {
    Texture2D t = new Texture2D(Width, Height, TextureFormat.RGBA32, false);
    t.filterMode = FilterMode.Point;
    t.wrapMode = TextureWrapMode.Clamp;
    return t;
  }

  public DisposableRegion TempRegion(int left, int bottom, int width, int height)
  {
    return new DisposableRegion(this, new IntRect(left, bottom, width, height));
  }

  public PixelRegion GetRegion(int left, int bottom, int width, int height)
  {
    IntRect r = new IntRect(left, bottom, width, height);
    PixelRegion region = new PixelRegion(r);
    // The region stays registered until ReleaseRegion, so each GetTexture writes it again whenever
    // it is dirty.
    Regions.Add(region);
    SetPixelsDelegates.Add(region.SetPixels);
    return region;
  }

  public void ReleaseRegion(PixelRegion region)
  {
    // The flush runs while the region is still registered, so SetPixels finds its stored delegate.
    // The loop then removes every entry equal to it and advances i only when nothing was removed.
    SetPixels(region);
    int i = 0;
    while (i < Regions.Count)
    {
      if (Regions[i] == region)
      {
        Regions.RemoveAt(i);
        SetPixelsDelegates.RemoveAt(i);
      }
      else
      {
        i++;
      }
    }
  }

  void SetPixels(PixelRegion region)
  {
    // Clean regions cost nothing. An unregistered region uses its own SetPixels. The pixel count
    // covers the whole region: a 10x4 region with one changed pixel adds 40.
    if (region.Dirty)
    {
      int index = Regions.IndexOf(region);
      if (index >= 0)
      {
        SetPixelsTicks += FrameTimer.TimeCall(SetPixelsDelegates[index], Texture);
      }
      else
      {
        SetPixelsTicks += FrameTimer.TimeCall(region.SetPixels, Texture);
      }

      UpdatedRegions++;
      UpdatedPixels += region.Width * region.Height;
    }
  }

  long Apply()
  {
    for (int i = 0; i < Regions.Count; i++)
    {
      SetPixels(Regions[i]);
    }

    // Apply uploads only if some pixels were written since the last GetTexture, including flushes
    // made by ReleaseRegion. If none were, it returns 0.
    return UpdatedPixels > 0 ? FrameTimer.TimeCall(TextureApplyDelegate) : 0;
  }

  public void Reset()
  {
    // Only the Last* figures are cleared; the running counters are left alone.
    LastApplyTicks = 0;
    LastSetPixelsTicks = 0;
    LastUpdatedRegions = 0;
    LastUpdatedPixels = 0;
  }

  public Texture2D GetTexture()
  {
    // Apply must run before the counters are copied, because it adds the flushes it makes to them.
    LastApplyTicks = Apply();
    LastSetPixelsTicks = SetPixelsTicks;
    LastUpdatedRegions = UpdatedRegions;
    LastUpdatedPixels = UpdatedPixels;

    SetPixelsTicks = 0;
    UpdatedRegions = 0;
    UpdatedPixels = 0;
    return Texture;
  }
}

public class PixelRegion
{
  private IntRect Area;
  /// <summary>
  /// Pixels are stored row by row with the bottom row first, in region-local coordinates: pixel (3,
  /// 2) of a region 8 wide sits at index 2*8+3 = 19.
  /// </summary>
  private Color[] Pixels;

  public int Width
  {
    get { return Area.Width; }
  }

  public int Height
  {
    get { return Area.Height; }
  }

  public bool Dirty { get; private set; }

  public PixelRegion(IntRect area)
  {
    Area = area;
    Pixels = new Color[Area.Width * Area.Height];
  }

  bool Valid(int x, int y)
  {
    if (x < 0 || x >= Area.Width || y < 0 || y >= Area.Height)
    {
      return false;
    }

    return true;
  }

  public Color Get(int x, int y)
  {
    if (!Valid(x, y))
    {
      // Reads outside the region log an error and return Color.clear instead of throwing.
      Debug.LogError("Pixel ({0}, {1}) outside range (0, 0) to ({2}, {3})", x, y, Area.Width - 1, Area.Height - 1);
      return Color.clear;
    }

    return Pixels[y * Area.Width + x];
  }

  public void Set(int x, int y, Color colour)
  {
    // Writes outside the region are dropped silently, which clips text and fills to the region.
    if (Valid(x, y))
    {
      Pixels[y * Area.Width + x] = colour;
      Dirty = true;
    }
  }

  public void Blend(int x, int y, Color src)
  {
    if (Valid(x, y))
    {
      int index = y * Area.Width + x;
      Color dest = Pixels[index];
      // The lerp gives src*src.a + dest*(1-src.a) for RGB. Alpha is then set by "over"
      // compositing: with src alpha 0.75 over dest 0.25 it is 0.75*0.75+0.25 = 0.8125. A fully
      // transparent src leaves the pixel unchanged.
      Color c = Color.Lerp(src, dest, 1 - src.a);
      c.a = (1 - dest.a) * src.a + dest.a;

      Pixels[index] = c;
      Dirty = true;
    }
  }

  public void Fill(IntRect rect, Color colour)
  {
    int left = rect.Left;
    int right = left + rect.Width;
    int bottom = rect.Bottom;
    int top = bottom + rect.Height;

    for (int y = bottom; y < top; y++)
    {
      for (int x = left; x < right; x++)
      {
        // Set clips each pixel, so the rectangle may extend past the region.
        Set(x, y, colour);
      }
    }
  }

  public void Fill(Color colour)
  {
    int width = Area.Width;
    int height = Area.Height;
    for (int y = 0; y < height; y++)
    {
      for (int x = 0; x < width; x++)
      {
        Set(x, y, colour);
      }
    }
  }

  public void Copy(int srcX, int srcY, int width, int height, int destX, int destY)
  {
    int dx = destX - srcX;
    int dy = destY - srcY;

    int right = srcX + width - 1;
    int top = srcY + height - 1;

    // Copy walks backwards on an axis when the destination is at or beyond the source, so
    // overlapping pixels are read before they are overwritten. Shifting left by one with srcX 1
    // and destX 0 walks forward. Copy indexes Pixels directly without Valid, so both rectangles
    // must lie inside the region.
    int startX = (srcX <= destX) ? right : srcX;
    int startY = (srcY <= destY) ? top : srcY;

    int endX = (srcX <= destX) ? srcX - 1 : right + 1;
    int endY = (srcY <= destY) ? srcY - 1 : top + 1;

    int stepX = (srcX <= destX) ? -1 : 1;
    int stepY = (srcY <= destY) ? -1 : 1;

    int areaWidth = Area.Width;

    for (int y = startY; y != endY; y += stepY)
    {
      for (int x = startX; x != endX; x += stepX)
      {
        Color c = Pixels[y * areaWidth + x];
        Pixels[(y + dy) * areaWidth + x + dx] = c;
      }
    }
  }

  /// <summary>
  /// Clear pixels to a colour.
  /// </summary>
  public void Clear(Color colour)
  {
    Fill(colour);
  }

  public void Text(char text, int x, int y, Color fg, Color bg, bool blend = false)
  {
    TinyFont.Render(this, text, x, y, fg, bg, blend);
  }

  public void Text(char[] text, int x, int y, Color fg, Color bg, bool blend = false)
  {
    TinyFont.Render(this, text, x, y, fg, bg, blend);
  }

  public void Text(string text, int x, int y, Color fg, Color bg, bool blend = false)
  {
    TinyFont.Render(this, text, x, y, fg, bg, blend);
  }

  public void SetPixels(Texture2D texture)
  {
    // The Area offset places the local buffer in the texture; clearing Dirty stops the next
    // GetTexture from writing it again.
    texture.SetPixels(Area.Left, Area.Bottom, Area.Width, Area.Height, Pixels);
    Dirty = false;
  }
}

/// <summary>
/// A region for a using block: Dispose hands it to ReleaseRegion, which writes its pixels into the
/// texture and unregisters it.
/// </summary>
public class DisposableRegion : PixelRegion, IDisposable
{
  private PixelDrawer Drawer;

  public DisposableRegion(PixelDrawer drawer, IntRect area) : base(area)
  {
    Drawer = drawer;
  }

  public void Dispose()
  {
    Drawer.ReleaseRegion(this);
  }
}
