using System;

/// <summary>
/// Edits a number in the debug panel with a slider between min and max.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SliderAttribute : Attribute
{
    public readonly float min;
    public readonly float max;

    public SliderAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
