using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's framework: events, the topic log, singletons and the profilers' text builder.
public class FrameworkTests : GameTest
{
    class SaveListener : EventSubscriber
    {
        public readonly List<object> m_payloads = new List<object>();

        protected override void Subscribe()
        {
            SubscribeTo(GameEventCode.Save_Saved, (Enum e, object payload) => m_payloads.Add(payload));
        }
    }

    [Fact]
    public void RoutedEventsReachSubscribersUntilTheyAreDestroyed()
    {
        SaveListener listener = new GameObject("listener").AddComponent<SaveListener>();
        EventRouter.Global.RouteEvent(GameEventCode.Save_Saved, 5);
        EventRouter.Global.RouteEvent(GameEventCode.Save_Loaded, 6);
        Assert.Equal(new object[] { 5 }, listener.m_payloads);

        UnityEngine.Object.Destroy(listener.gameObject);
        PlayerLoop.RunFrames(1);
        EventRouter.Global.RouteEvent(GameEventCode.Save_Saved, 7);
        Assert.Single(listener.m_payloads);
    }

    [Fact]
    public void SeveralParametersArriveAsOnePayload()
    {
        object received = null;
        using (EventRouter.Global.Subscribe((Enum e, object payload) => received = payload, WelnoDexEventCode.OpenPopup))
        {
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, "MessagePopup", 3);
            Assert.Equal(new object[] { "MessagePopup", 3 }, received);
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, (object)new object[] { "ConfirmationPopup", 4 });
            Assert.Equal(new object[] { "ConfirmationPopup", 4 }, received);
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup);
            Assert.Null(received);
        }
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, "gone");
        Assert.Null(received);
    }

    [Fact]
    public void ASwitchedOffTopicIsHeardOnlyWhileTopicEnableHolds()
    {
        LogTopics.Disable(Topic.Tiers);
        try
        {
            Debug.Log(Topic.Tiers, "silent {0}", 1);
            using (new TopicEnable(Topic.Tiers))
            {
                Debug.LogError(Topic.Tiers, "heard {0}", 2);
            }
            Debug.LogWarning(Topic.Tiers, "silent again");
            Assert.Equal(new[] { "[Tiers] heard 2" }, m_errors);
            Assert.Empty(m_logs);
        }
        finally
        {
            LogTopics.Enable(Topic.Tiers);
        }
        using (new TopicEnable(Topic.Tiers))
        {
        }
        Assert.True(LogTopics.Enabled(Topic.Tiers));
    }

    [Fact]
    public void AssertsLogWhatDiffers()
    {
        Debug.AssertEqual(3, 3, "laps");
        Debug.AssertEqual(2, 3, "laps");
        Assert.Equal(new[] { "Assertion failed: laps is 2, expected 3" }, m_errors);
    }

    [Fact]
    public void SingletonsAreCreatedOnceAndFound()
    {
        Assert.False(HutchSingleton<ZalnoviaCalendar>.Exists);
        ZalnoviaCalendar calendar = HutchSingleton<ZalnoviaCalendar>.Create();
        Assert.Same(calendar, HutchSingleton<ZalnoviaCalendar>.Get);
        Assert.Same(calendar, HutchSingleton<ZalnoviaCalendar>.Create());

        PersistentSingleton<CoroutineHelperBehaviour>.Create();
        PersistentSingleton<CoroutineHelperBehaviour>.Create();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<CoroutineHelperBehaviour>());
        Assert.Same(GameObject.Find("Persist/CoroutineHelperBehaviour"), CoroutineHelperBehaviour.Instance.gameObject);
    }

    [Fact]
    public void TextBuilderAppendsMillisecondsAsTheFrameTimerDoes()
    {
        CharArrayBuilder builder = new CharArrayBuilder(16);
        builder.Append(1234, "N0");
        builder.Append('.');
        builder.Append(5, "D3");
        builder.Append("ms");
        Assert.Equal("1,234.005ms", builder.ToString());
        Assert.Equal(builder.Length, CharArrayBuilder.GetLength(builder));

        CharArrayBuilder column = new CharArrayBuilder(8);
        column.Append(2.5f, "F2");
        builder.Clear();
        builder.Append(column, 6);
        builder.Append(" (", 0);
        Assert.Equal("  2.50 (", builder.ToString());
    }
}
