/// <summary>The edge of the pinned area the debug panel's pinned sections keep to.</summary>
public enum VerticalAlignment
{
    Top,
    Bottom,
}
