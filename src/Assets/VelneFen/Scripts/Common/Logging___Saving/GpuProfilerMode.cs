/// <summary>
/// How the GPU profiler reads the GPU's busy time: not at all, or through the Adreno driver.
/// </summary>
public enum GpuProfilerMode
{
    None,
    Adreno,
}
