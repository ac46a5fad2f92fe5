using System;
using UnityEngine;
using Xunit;

// The helpers the rest of the game calls.
public class HelpersTests : GameTest
{
    [Fact]
    public void LogLinesAreFormattedAndQuotedAsTheGameWritesThem()
    {
        Assert.Equal("Failed to load prefab \"Screens/CarScreen\"", "Failed to load prefab {0}".Args("Screens/CarScreen".Quote()));
        Assert.Equal("no {args} here", "no {args} here".Args());
    }

    [Fact]
    public void EscapingQuotesControlAndNonAsciiCharactersAndUnquotingReversesIt()
    {
        string original = "say \"hi\"\\\n\u00e9\u20ac";
        Assert.Equal("say \\\"hi\\\"\\\\\\n\\xE9\\u20AC", original.Escape(forceAscii: true));
        Assert.Equal(original, original.Quote(forceAscii: true).Unquote());
    }

    [Fact]
    public void PluralsFollowTheEnglishEndings()
    {
        Assert.Equal("cars", "car".Pluralise());
        Assert.Equal("keys", "key".Pluralise());
        Assert.Equal("bodies", "body".Pluralise());
        Assert.Equal("crashes", "crash".Pluralise());
        Assert.Equal("boxes", "box".Pluralise());
        Assert.Equal("3 days", 3.Item("day"));
    }

    [Fact]
    public void EditDistanceCountsEditsAndTranspositions()
    {
        Assert.Equal(3, "kitten".Distance("sitting"));
        Assert.Equal(1, "ab".Distance("ba"));
        Assert.Equal(3, "".Distance("abc"));
        Assert.Equal(0, "same".Distance("same"));
    }

    [Fact]
    public void TimestampsRoundTripThroughUnixTimeAndIso8601()
    {
        DateTime newYear = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Assert.Equal(1577836800, newYear.ToUnixTimestamp());
        Assert.Equal(newYear, 1577836800.FromUnixTimestamp());
        Assert.Equal("2020-01-01T00:00:00Z", newYear.ToIso8601());
        Assert.Equal(newYear, DateTimeExtensions.ParseIso8601("2020-01-01T00:00:00Z"));
    }

    [Fact]
    public void TimeSpansReadAsClockTimeWithDaysAndSign()
    {
        Assert.Equal("02:03:04", new TimeSpan(0, 2, 3, 4).Format());
        Assert.Equal("1 day, 02:03:04.005", new TimeSpan(1, 2, 3, 4, 5).Format(true));
        Assert.Equal("-00:00:05", TimeSpan.FromSeconds(-5).Format());
    }

    [Fact]
    public void EasingsRunFromZeroToOne()
    {
        Func<float, float>[] easings =
        {
            EasingFunctions.Linear, EasingFunctions.SineEaseIn, EasingFunctions.SineEaseOut, EasingFunctions.SineEaseInOut,
            EasingFunctions.CubicEaseIn, EasingFunctions.CubicEaseOut, EasingFunctions.CubicEaseInOut,
            EasingFunctions.ExpoEaseIn, EasingFunctions.ExpoEaseOut, EasingFunctions.ExpoEaseInOut,
            EasingFunctions.CameraCubicEaseIn, EasingFunctions.CameraCubicEaseOut, EasingFunctions.CameraCubicEaseInOut
        };
        foreach (Func<float, float> ease in easings)
        {
            Assert.InRange(ease(0f), -0.01f, 0.01f);
            Assert.InRange(ease(1f), 0.99f, 1.01f);
            Assert.InRange(ease(0.5f), 0f, 1f);
        }
        Assert.Equal(1f, EasingFunctions.BellCurve(0.5f), 3);
    }

    [Fact]
    public void DeferredActionsRunOnceAfterTheirTimeOnTheCoroutineHelper()
    {
        int calls = 0;
        DeferredAction.Invoke(0.5f, () => calls++);
        PlayerLoop.RunFrames(20);
        Assert.Equal(0, calls);
        PlayerLoop.RunFrames(20);
        Assert.Equal(1, calls);
        Assert.NotNull(GameObject.Find("Persist/CoroutineHelperBehaviour"));
    }
}
