/// <summary>
/// The physics and render layers the game's code addresses by name.
/// </summary>
public enum eLayers
{
    RenderToDepthProxy
}
