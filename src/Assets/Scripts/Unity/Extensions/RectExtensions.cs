/*
 * Pure Rect arithmetic. Each method builds a new Rect from edges or from position and size, and
 * leaves its inputs unchanged.
 */
using UnityEngine;

public static class RectExtensions
{
	public static Rect Clip(this Rect source, Rect clip)
	{
		// Each edge is clamped into the clip range, so rects that don't overlap collapse to zero
		// size. Source x 30..40 against clip 5..20 gives xMin = xMax = 20.
		var xMin = Mathf.Max(Mathf.Min(source.xMin, clip.xMax), clip.xMin);
		var xMax = Mathf.Min(Mathf.Max(source.xMax, clip.xMin), clip.xMax);
		var yMin = Mathf.Max(Mathf.Min(source.yMin, clip.yMax), clip.yMin);
		var yMax = Mathf.Min(Mathf.Max(source.yMax, clip.yMin), clip.yMax);

		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	public static Rect Extend(this Rect rect, Rect other)
	{
		var xMin = Mathf.Min(rect.xMin, other.xMin);
		var xMax = Mathf.Max(rect.xMax, other.xMax);
		var yMin = Mathf.Min(rect.yMin, other.yMin);
		var yMax = Mathf.Max(rect.yMax, other.yMax);

		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	public static Rect Offset(this Rect rect, float x, float y)
	{
		return new Rect(rect.x + x, rect.y + y, rect.width, rect.height);
	}

	public static Rect Scale(this Rect rect, float scale)
	{
		// Position is multiplied along with size, so the rect scales about the origin, not about
		// its own centre.
		var x = rect.x * scale;
		var y = rect.y * scale;
		var width = rect.width * scale;
		var height = rect.height * scale;
		return new Rect(x, y, width, height);
	}

	public static Rect Shrink(this Rect rect, float offset)
	{
		// Insets every side by offset. Width 10 with offset 2 gives width 6, starting 2 further
		// right. A negative offset grows the rect.
		var x = rect.x + offset;
		var y = rect.y + offset;
		var width = rect.width - (offset * 2);
		var height = rect.height - (offset * 2);

		return new Rect(x, y, width, height);
	}
}
