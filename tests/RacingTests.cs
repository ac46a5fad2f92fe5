using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The race from the Player's start: the garage's race button opens the world map, where a race starts the way
// the race popup starts it (RaceEventElement.TryRaceStart); then the Player taps through the HUD. And the test
// race from its own scene.
public class RacingTests : GameTest
{
    // The race's settings are statics that a test race changes: each test is a new start of the app.
    public RacingTests()
    {
        RaceController.UseRaceStartMechanic = true;
        CarController.UseBoostFillMechanic = true;
    }

    static void Tap(string path)
    {
        StringWriter output = new StringWriter();
        Commands.Execute("tap " + path, output);
        Assert.Equal("", output.ToString());
    }

    // From the Player's start to the first ladder race of tier 1, its intro skipped by a tap; the save's flags
    // first, as a save of that progress has them.
    static CarController StartRace(params Save.Flag[] flags)
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        foreach (Save.Flag flag in flags)
        {
            HutchSaveManager<Save>.Current.SetFlag(flag);
        }
        Tap("RaceButton");
        PlayerLoop.RunFrames(30);
        RaceEventElement.TryRaceStart(new RaceEventPayload(1, RaceEventType.Ladder, HutchSaveManager<Save>.Current.GetCurrentCarPP()));
        RunUntil(() => HUD.Exists && HUD.Get.IsOpen, 300);
        PlayerLoop.RunFrames(30);
        Tap("race_intro_input_blocker");
        return RaceController.Get.PlayerCar;
    }

    static void Gas(bool down)
    {
        GameObject pedal = PhoneScreen.Find("GasPedal");
        if (down)
        {
            Input.PressKey(KeyCode.Mouse0);
            ExecuteEvents.Execute(pedal, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        }
        else
        {
            Input.ReleaseKey(KeyCode.Mouse0);
        }
    }

    [Fact]
    public void ARaceCountsDownMovesTheCarsAlongTheSplineAndPaysItsPrizeIntoTheSave()
    {
        CarController player = StartRace();
        int cash = HutchSaveManager<Save>.Current.Cash;
        Assert.Contains("\"READY\"", Show());

        Tap("GasPedal");
        RunUntil(() => Show().Contains("\"3\""), 120);
        Assert.Equal(CarController.eRaceState.Intro, player.RaceState);
        RunUntil(() => player.RaceState == CarController.eRaceState.Racing, 240);
        CarController[] cars = UnityEngine.Object.FindObjectsOfType<CarController>();
        Assert.Equal(4, cars.Length);
        float[] start = Array.ConvertAll(cars, car => car.CurrentSplineDist);
        PlayerLoop.RunFrames(300);
        for (int i = 0; i < cars.Length; i++)
        {
            Assert.True(cars[i].CurrentSplineDist > start[i] + 10f, cars[i].name);
        }
        Assert.Matches("\"[1-4](st|nd|rd|th)\"", Show());

        RunUntil(() => Show().Contains("screen ResultScreen"), 2400);
        string results = Show();
        int overtakes = int.Parse(Regex.Match(results, "\"(\\d+) OVERTAKES?\"").Groups[1].Value);
        bool won = results.Contains("\"1ST\"");
        Assert.True(overtakes > 0);
        Assert.Equal(cash + overtakes * 50 + (won ? 500 : 0), HutchSaveManager<Save>.Current.Cash);
        Assert.True(HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialRaceFinished));
    }

    [Fact]
    public void ARevLaunchInsideThePerfectZoneScoresAPerfectStart()
    {
        CarController player = StartRace();
        CarData.CarStartData start = player.CarStartData;
        float margin = (start.PerfectStartZoneHigh() - start.PerfectStartZoneLow()) * 0.2f;
        bool down = false;
        for (int i = 0; i < 600 && player.RaceState == CarController.eRaceState.Intro; i++)
        {
            // The gas is held while the needle is low in the green zone and let go when it is high.
            if (down ? player.CurrentRevs > start.PerfectStartZoneHigh() - margin : player.CurrentRevs < start.PerfectStartZoneLow() + margin)
            {
                down = !down;
                Gas(down);
            }
            PlayerLoop.RunFrames(1);
        }
        Gas(false);

        Assert.Equal(CarController.RevCounterResultType.Perfect, player.RevCounterResult);
        PlayerLoop.RunFrames(5);
        Assert.Contains("\"PERFECT START!\"", Show());
        float perfect = Resources.Load<CarSkillActionTrackingAsset>("CarSkillActionTrackingAsset").m_race_start_perfect_start_score;
        Assert.Equal((int)perfect, player.SkillActionTracking.TrackerTotalScore(CarSkillActionTracking.TrackedAction.RaceStart));
        Assert.Contains("\"x 2\"", Show());
    }

    [Fact]
    public void DriftingAndOvertakingRaiseTheSkillScoreAndStreak()
    {
        CarController player = StartRace();
        Tap("GasPedal");
        RunUntil(() => player.RaceState == CarController.eRaceState.Racing, 360);
        CarSkillActionTracking tracking = player.SkillActionTracking;

        // The player starts behind the grid and passes the slower cars.
        RunUntil(() => tracking.TrackerTotalScore(CarSkillActionTracking.TrackedAction.Overtaking) > 0, 900);
        Assert.True(tracking.ScoreStreak() > 0);
        Assert.True(tracking.CurrentMultiplier() > 1f);
        PlayerLoop.RunFrames(120);
        int total = tracking.TotalScore();
        Assert.True(total > 0);

        // Knocked sideways, the car slides: its rear wheels slip across their way.
        Assert.Equal(0, tracking.TrackerTotalScore(CarSkillActionTracking.TrackedAction.Drifting));
        player.transform.rotation = Quaternion.Euler(0f, 40f, 0f) * player.transform.rotation;
        RunUntil(() => player.IsDrifting, 10);
        RunUntil(() => !player.IsDrifting, 300);
        Assert.True(tracking.TrackerTotalScore(CarSkillActionTracking.TrackedAction.Drifting) > 0);
        Assert.True(tracking.TrackerTotalActionDistance(CarSkillActionTracking.TrackedAction.Drifting) > 0f);
        Assert.True(player.Boost > 0f);
        RunUntil(() => tracking.ScoreStreak() == 0, 300);
        Assert.True(tracking.TotalScore() > total);
    }

    [Fact]
    public void PauseThenQuitReturnsToTheGarage()
    {
        StartRace(Save.Flag.TutorialRaceFinished);
        Tap("GasPedal");
        PlayerLoop.RunFrames(300);

        Tap("PauseButton");
        PlayerLoop.RunFrames(5);
        Assert.Contains("popup PauseRacePopup", Show());
        Assert.Equal(0f, Time.timeScale);
        Tap("QuitButton");

        RunUntil(() => SceneManager.GetActiveScene().name == "Frontend", 120);
        RunUntil(() => Show().Contains("screen CarScreen"), 120);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(RaceController.Exists);
    }

    [Fact]
    public void TheTestRaceRunsFromTheTestRaceSceneAndRecordsItsLastResult()
    {
        Program.Start();
        SceneManager.LoadScene("TestRace");
        RunUntil(() => Show().Contains("screen TestRaceScreen"), 120);
        Assert.Contains("\"Last result: N/A\"", Show());

        Tap("RaceButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "Track1", 120);
        RunUntil(() => SceneManager.GetActiveScene().name == "TestRace" && Show().Contains("screen TestRaceScreen"), 3000);
        Assert.Matches("\"Last result: Ford_Mustang_Mach1_1971, 0-0-0-0-0-0, Track1, [1-9][0-9]\\.[0-9]{2}s, 0-60 in [0-9]+\\.[0-9]{2}s", Show());
        string[] csv = Directory.GetFiles(Application.persistentDataPath, "Ford_Mustang_Mach1_1971_Track1_0-0-0-0-0-0_AI_DRIVER_*.csv");
        Assert.Single(csv);
        Assert.StartsWith("Time,Speed,PosX,PosZ", File.ReadAllText(csv[0]));
    }
}
