using UnityEngine;

public interface IMemoryGuage
{
    /// <summary>Number of bytes currently allocated by the runtime.</summary>
    long BytesUsed { get; }

    /// <summary>
    /// Number of bytes currently allocated converted to 1Mib count
    /// </summary>
    float MibUsed { get; }
}

public class AppMemory : MonoBehaviour, IMemoryGuage
{
    public long BytesUsed { get; private set; }
    public float MibUsed { get; private set; }

    public static long GetBytesUsed() => getMemoryUsage();

    static long getMemoryUsage()
    {
        return 0;
    }

    void Update()
    {
        BytesUsed = getMemoryUsage();
        // Divides by 1024 * 1024, so 3,145,728 bytes gives 3.0; the float keeps fractions, so
        // 1,572,864 bytes gives 1.5.
        MibUsed = BytesUsed / 1048576f;
    }
}
