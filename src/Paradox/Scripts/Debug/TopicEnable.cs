/*
 * Enables a log topic for the lifetime of a using block, disabling it on Dispose only if it was
 * off beforehand.
 */
using System;
using UnityEngine;

public class TopicEnable : IDisposable
{
    bool WasEnabled;
    Topic MyTopic;

    public TopicEnable(Topic topic)
    {
        WasEnabled = LogTopics.Enabled(topic);
        LogTopics.Enable(topic);
        MyTopic = topic;
    }

    public void Dispose()
    {
        if (!WasEnabled)
        {
            LogTopics.Disable(MyTopic);
        }
    }
}
