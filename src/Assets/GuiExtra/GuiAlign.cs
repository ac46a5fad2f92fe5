/// <summary>
/// Where a GuiGroup places its contents: flexible space goes before them (Right, Bottom, Centre), after
/// them (Left, Top, Centre), or nowhere (None).
/// </summary>
public enum GuiAlign {
    None,
    Left,
    Right,
    Top,
    Bottom,
    Centre,
}
