/// <summary>
/// The scroll bars a GuiScroll always shows.
/// </summary>
[System.Flags]
public enum GuiScrollFlags {
    AlwaysShowHorizontal = 1,
    AlwaysShowVertical = 2,
}
