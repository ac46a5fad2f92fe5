/// <summary>
/// Where and how the debug panel shows its pinned sections; edited in the debug panel itself.
/// </summary>
[DebuggableClass(DebugPanelFlags.StaticOnly)]
public static class DebugPanelOptions
{
    [DebugEdit(null)]
    public static HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Right;
    [DebugEdit(null)]
    public static VerticalAlignment VerticalAlignment = VerticalAlignment.Top;
    [DebugEdit(null)]
    public static float WidthLimit = 800f;
    [DebugEdit(null)]
    public static float HeightLimit = 600f;
    [DebugEdit(null), Slider(0f, 1f)]
    public static float HorizontalPosition = 1f;
    [DebugEdit(null), Slider(0f, 1f)]
    public static float VerticalPosition = 0f;
    [DebugEdit(null)]
    public static bool ShowBackground = true;
    [DebugEdit(null), Slider(0.1f, 1f)]
    public static float Opacity = 1f;
}
