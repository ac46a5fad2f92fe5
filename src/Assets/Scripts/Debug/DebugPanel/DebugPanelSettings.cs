using UnityEngine;

/// <summary>
/// The debug panel's look and behaviour, the data of the DebugPanel singleton (resource "DebugPanelSettings").
/// </summary>
public class DebugPanelSettings : ScriptableObject
{
    /// <summary>The panel's skin; its custom styles are the top open, open, close, background, title and box styles.</summary>
    public GUISkin DebugSkin;

    /// <summary>Horizontal place of the open and close buttons along the top of the screen (0 left, 1 right).</summary>
    public float XPosition;

    public bool DebugButtonBeVisible;
    public bool PauseWhenOpen;
    public float IndentSize;
    public Vector2 ButtonSize;

    /// <summary>How fast the panel opens and closes, in panel heights per second.</summary>
    public float TransitionSpeed;
}
