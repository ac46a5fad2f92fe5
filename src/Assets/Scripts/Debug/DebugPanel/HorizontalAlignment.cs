/// <summary>The side of the screen the debug panel's pinned sections keep to.</summary>
public enum HorizontalAlignment
{
    Left,
    Right,
}
