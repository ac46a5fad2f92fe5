using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads how busy an Adreno GPU is from its driver's counters (the kgsl "gpubusy" file: busy and total
/// cycles since the previous read) and keeps a history of GpuTiming samples for the GPU profiler.
/// </summary>
public static class AdrenoGpuProfiler
{
    private const string BusyFile = "/sys/class/kgsl/kgsl-3d0/gpubusy";

    private static int GraphWidth;
    private static CharArrayBuilder Status = new CharArrayBuilder(32);

    public static List<GpuTiming> History { get; private set; }

    public static string Error { get; private set; }

    public static void Initialise(int graphWidth)
    {
        GraphWidth = graphWidth;
        History = new List<GpuTiming>(graphWidth);
        Error = null;

        Status.Clear();
        Status.Append("Waiting for GPU counters");
    }

    /// <summary>
    /// A status line for the profiler's title while there is nothing else to show, else an empty line.
    /// </summary>
    public static char[] GetStatus()
    {
        return Status;
    }

    /// <summary>
    /// Reads the counters; true when a new sample was added to the history.
    /// </summary>
    public static bool Update()
    {
        if (Error != null)
        {
            return false;
        }

        long busy, total;
        try
        {
            string[] counts = File.ReadAllText(BusyFile).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            busy = long.Parse(counts[0]);
            total = long.Parse(counts[1]);
        }
        catch (Exception e)
        {
            Error = "Can't read {0}: {1}".Args(BusyFile, e.Message);
            return false;
        }

        if (total <= 0)
        {
            return false;
        }

        GpuTiming timing = History.Count >= GraphWidth ? History.TakeFirst() : new GpuTiming();
        timing.End = (int)(Time.realtimeSinceStartup * 1000);
        timing.Percent = busy * 100f / total;
        History.Add(timing);

        Status.Clear();
        return true;
    }
}
