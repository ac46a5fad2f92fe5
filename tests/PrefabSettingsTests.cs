using System.IO;
using UnityEngine;
using Xunit;

// The prefab settings from the Player's start, where a rule of the game rests on them: the shop's car tiers
// and the ladder popup's prizes.
public class PrefabSettingsTests : GameTest
{
    [Fact]
    public void TheShopOffersOnlyTheTiersThatHaveCarsSoAnEmptyTierSellsNothing()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap ShopButton");
        Execute("tap Tier2Tab");
        string shown = Show();
        for (int tier = 1; tier <= 5; tier++)
        {
            Assert.Equal(CarDatabase.GetAllByTier(tier).Count > 0, shown.Contains("[button] Game/ScreenManager/ShopScreen/Tier" + tier + "Tab"));
        }
        StringWriter output = new StringWriter();
        Commands.Execute("tap Tier3Tab", output);
        Assert.StartsWith("tap: nothing to tap at Tier3Tab", output.ToString());
    }

    [Fact]
    public void TheLadderPopupListsThePrizesOfEachRace()
    {
        StartPlayer();
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialRaceFinished);
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/WorldMapScreen/MapRaceEventElement(Clone)#2");
        string shown = Show();
        Assert.Contains("popup LadderRacePopup", shown);
        foreach (RaceEvent race in TierDatabase.Get(1).LadderEvent.RaceEvents)
        {
            RaceEventReward reward = Game.Get.RaceDatabase.GetRaceEventData(race.ID).GetReward();
            Assert.Contains("$" + reward.m_cashForWin + "</color> FOR 1ST PLACE", shown);
        }
    }
}
