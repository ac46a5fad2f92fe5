using System.Collections.Generic;

/// <summary>
/// Which log topics are switched on. All topics start on; a topic switched off is silent.
/// </summary>
public static class LogTopics
{
    private static readonly HashSet<Topic> s_disabled = new HashSet<Topic>();

    public static bool Enabled(Topic topic)
    {
        return !s_disabled.Contains(topic);
    }

    public static void Enable(Topic topic)
    {
        s_disabled.Remove(topic);
    }

    public static void Disable(Topic topic)
    {
        s_disabled.Add(topic);
    }
}
