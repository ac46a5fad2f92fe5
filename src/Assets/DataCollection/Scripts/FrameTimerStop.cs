/// <summary>
/// Records phase stops after other scripts, mirroring FrameTimerStart with its recorders swapped.
/// </summary>
[ScriptOrder(9999)]
public class FrameTimerStop : FrameTimer
{
    protected override void Init()
    {
        Record = StopPhase;
        ReversedRecord = StartPhase;
    }

    protected override void SetGuiDepth()
    {
        UnityEngine.GUI.depth = 9999;
    }
}
