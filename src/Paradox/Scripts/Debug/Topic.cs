/// <summary>
/// The categories of the game's log: each can be switched on and off (LogTopics). The Hutch* topics
/// are the prefixes of the Hutch framework's own log lines, which HutchLogCapture sorts by them.
/// </summary>
public enum Topic
{
    Cameras,
    Cars,
    DebugPanel,
    Events,
    Hutch,
    HutchCore,
    HutchScreenManager,
    HutchStore,
    Notifications,
    Profile,
    Profiler,
    Shader,
    Singleton,
    Tiers,
    UI
}
