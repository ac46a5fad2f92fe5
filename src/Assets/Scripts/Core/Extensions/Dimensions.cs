/// <summary>
/// A height and a width, e.g. of a matrix.
/// </summary>
public struct Dimensions<THeight, TWidth>
{
  public readonly THeight Height;
  public readonly TWidth Width;

  public Dimensions(THeight height, TWidth width)
  {
    Height = height;
    Width = width;
  }
}
