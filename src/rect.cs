/// <summary>
/// Stores a mutable integer rectangle as its left and bottom edges plus width and height.
/// </summary>
public class IntRect
{
	public int Left;
	public int Bottom;
	public int Width;
	public int Height;

	public IntRect(int left, int bottom, int width, int height)
	{
		Left = left;
		Bottom = bottom;
		Width = width;
		Height = height;
	}
}
