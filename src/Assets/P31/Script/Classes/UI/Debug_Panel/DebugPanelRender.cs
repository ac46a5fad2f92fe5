using System;

/// <summary>
/// A method of a debuggable class that draws its own IMGUI in the class's debug panel section; with a title
/// it is drawn inside a foldout of that title.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DebugPanelRender : Attribute
{
    public readonly string Title;

    public DebugPanelRender()
    {
    }

    public DebugPanelRender(string title)
    {
        Title = title;
    }

    public bool Foldout
    {
        get { return Title != null; }
    }
}
