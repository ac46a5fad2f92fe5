/// <summary>The phases of a frame that FrameTimer records, in the order Unity runs them.</summary>
public enum FramePhase
{
    FixedUpdate,
    Update,
    LateUpdate,
    PreCull,
    PreRender,
    PostRender,
    Count
}
