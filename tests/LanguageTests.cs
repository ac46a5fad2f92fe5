using UnityEngine;
using Xunit;

// The game's texts: the English language sheets that the Localization stand-in reads.
public class LanguageTests : GameTest
{
    [Fact]
    public void TheGarageWithItsTutorialAndCarBarShowsEnglishWordsAndNoKey()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);

        string shown = Show();
        Assert.Contains("overlay CarScreenTutorialOverlay", shown);
        Assert.Contains("\"Welcome to the garage! Tap RACE to go to the map.\"", shown);
        Assert.Contains("\"DRIFTY\"", shown);
        Assert.DoesNotMatch("\"[^\"]*[A-Z]+_[A-Z_]+[^\"]*\"", shown);
    }
}
