/*
 * Runs one race scene from setup to results. Start picks the race event and player car from a test
 * payload, an event payload or the scene defaults, spawns the cars on the spline and then launches
 * the Race coroutine. That coroutine goes through intro, wait for the player and countdown, then
 * samples position, speed and distance each frame until the player car stops racing, and finally
 * awards prizes, updates save progress and routes to the next screen. Restart and Quit stop that
 * coroutine from outside; Restart resets every car and prop and starts it again. Some state is
 * static, shared with other code through the instance accessor and the two payload fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

[DebuggableClass(DebugPanelFlags.StaticOnly)]
public class RaceController : MonoBehaviour
{
    /// <summary>
    /// Distance, in world units, the player car must cover between two speed-curve samples.
    /// </summary>
    private const float kRaceSpeedCurveInterval = 10f;

    /// <summary>
    /// Editable from the debug panel; along with the next two it is read by Start, Race and
    /// Restart.
    /// </summary>
    [DebugEdit(null)]
    public static bool ManuallyTriggerRaceStart;
    [DebugEdit(null)]
    public static bool UseRaceStartMechanic = true;
    [DebugEdit(null)]
    public static int RaceCountdownTime = 4;

    /// <summary>
    /// When not null at Start, the scene runs as a test race on the "Empty" event with no
    /// opponents.
    /// </summary>
    public static TestRacePayload TestRacePayload;
    /// <summary>
    /// When null at Start, the race counts as played from the scene and no analytics events are
    /// sent.
    /// </summary>
    public static RaceEventPayload RaceEventPayload;

    public RaceEvent DefaultRaceEvent;
    public CarVariant DefaultCarVariant;
    public CurvySpline Spline;

    [NonSerialized]
    public CarController PlayerCar;
    [NonSerialized]
    public CarInputsAI PlayerInputsAI;
    [NonSerialized]
    public CarInputsLocal PlayerInputsLocal;
    [NonSerialized]
    public float RaceStartTime;
    [NonSerialized]
    public float RaceEndTime;
    [NonSerialized]
    public float RaceDuration;
    [NonSerialized]
    public float RaceTopSpeedMPH;
    [NonSerialized]
    public bool RaceRestarting;
    [NonSerialized]
    public bool PlayingFromScene;
    [NonSerialized]
    public bool IsTestRace;

    /// <summary>
    /// Empty for a test race; otherwise holds exactly RaceEvent.NumOpponents cars, each with a
    /// CarInputsAI component added in Start.
    /// </summary>
    private CarController[] OpponentCars;
    /// <summary>
    /// Kept so Restart and Quit can stop the running Race coroutine.
    /// </summary>
    private Coroutine RaceCoroutine;
    private PhysicalProp[] Props;
    /// <summary>
    /// Set by AwardPrizes at the end of a race and read afterwards for progress, the result screen
    /// and EnableRestart.
    /// </summary>
    private bool Won;
    private RaceEvent RaceEvent;
    private RaceEventData RaceEventData;
    private RaceCameras m_race_cameras;
    /// <summary>
    /// True only when a RaceEventPayload exists; every analytics call in this class checks it.
    /// </summary>
    private bool SendAnalyticsEvents;
    private bool BoostAnalyticSent;
    private static RaceController m_instance;

    /// <summary>
    /// Each sample is appended to all four lists below at once, so they always have the same length
    /// and index i describes one sample.
    /// </summary>
    private bool RecordRaceSpeedCurve = true;
    private List<float> RaceSpeedCurveTimes = new List<float>();
    private List<float> RaceSpeedCurveSpeeds = new List<float>();
    private List<float> RaceSpeedCurveXPositions = new List<float>();
    private List<float> RaceSpeedCurveZPositions = new List<float>();

    public static RaceController Get
    {
        get { return m_instance; }
    }

    public static bool Exists
    {
        get { return m_instance != null; }
    }

    public int RaceStartCountdown { get; private set; }

    public bool RaceWaitingForPlayer { get; set; }

    public bool RaceWaitingForIntro { get; set; }

    /// <summary>
    /// False whenever there is no event payload, such as a scene or test race.
    /// </summary>
    public bool PlayerSuperBoostModeActive
    {
        get { return RaceEventPayload != null && RaceEventPayload.PlayerSuperBoostModeActive; }
    }

    public void Awake()
    {
        // Last instance to wake wins; OnDestroy clears it so Exists turns false once the scene is
        // torn down.
        m_instance = this;
        // Needs Camera.main to exist and to sit under a RaceCameras component in its hierarchy.
        m_race_cameras = Camera.main.gameObject.GetComponentInParent<RaceCameras>();
    }

    public void Start()
    {
        // AI tuning value passed to every CarInputsAI created in Start.
        float aiTuning = 20f;

        ReflectionCubemaps.Load();
        Spline.RefreshImmediately();

        IsTestRace = TestRacePayload != null;
        PlayingFromScene = RaceEventPayload == null;
        SendAnalyticsEvents = RaceEventPayload != null;

        // Shader LOD one above the global level, capped at 2.
        int playerLod = Mathf.Min(ShaderLods.Lod + 1, 2);
        int opponentLod = Mathf.Min(ShaderLods.Lod + 1, 2);

        if (IsTestRace)
        {
            PlayingFromScene = false;
            RaceEvent = RaceEvent.Load("Empty");

            if (TestRacePayload.PlayerControlled)
            {
                string cohort = HutchSaveManager<Save>.Current.Cohort;
                if (!string.IsNullOrEmpty(cohort))
                {
                    // Only a non-empty cohort overrides the static mechanic flags; an empty one
                    // keeps the current values.
                    UseRaceStartMechanic = cohort == "BoostFillMechanicWithRevCounter" || cohort == "BoostAtStartMechanicWithRevCounter";
                    CarController.UseBoostFillMechanic = cohort == "BoostFillMechanicWithRevCounter" || cohort == "BoostFillMechanicWithoutRevCounter";
                }
            }
            else
            {
                // An AI-driven test race turns off both start mechanics, so the race does not wait
                // on player input.
                UseRaceStartMechanic = false;
                CarController.UseBoostFillMechanic = false;
            }

            RaceWaitingForIntro = false;

            CarData carData = TestRacePayload.CarData;
            float torqueUpgradePercent = TestRacePayload.GetTorqueUpgradePercent();
            float boostUpgradePercent = TestRacePayload.GetBoostUpgradePercent();

            // In an AI-driven test car the start data is a fresh default and boost settings are
            // null; only a player-controlled test car takes them from the car data.
            PlayerCar = CarController.Create(
                CarController.ePlayerType.Local,
                carData.Variants[0],
                playerLod,
                torqueUpgradePercent,
                boostUpgradePercent,
                null,
                RaceEvent,
                Spline,
                RaceEvent.SplineStartDist,
                0f,
                TestRacePayload.PlayerControlled ? carData.m_car_start_data : new CarData.CarStartData(),
                null,
                TestRacePayload.PlayerControlled ? carData.m_boost_settings : null);

            if (TestRacePayload.PlayerControlled)
            {
                PlayerInputsAI = null;
                PlayerInputsLocal = PlayerCar.gameObject.AddComponent<CarInputsLocal>();
            }
            else
            {
                PlayerInputsAI = PlayerCar.gameObject.AddComponent<CarInputsAI>();
                PlayerInputsAI.Init(0f, aiTuning, 1f);
                PlayerInputsLocal = null;
            }

            OpponentCars = new CarController[0];
        }
        else
        {
            // Non-test path: the event comes from the scene default, the "Default" resource or the
            // payload, in that order of checks.
            IsTestRace = false;

            if (PlayingFromScene)
            {
                if (DefaultRaceEvent != null)
                    RaceEvent = DefaultRaceEvent;
                else
                    RaceEvent = RaceEvent.Load("Default");
            }
            else
            {
                RaceEvent = RaceEventPayload.RaceEvent;
            }

            RaceEventData = HutchSingleton<Game>.Get.RaceDatabase.GetRaceEventData(RaceEvent.ID);

            // Scene races with no payload use tier 1.
            int tier = RaceEventPayload == null ? 1 : RaceEventPayload.Tier;
            TierData tierData = TierDatabase.Get(tier);

            Save.CarSaveData carSave = HutchSaveManager<Save>.Current.GetCurrentCar();
            CarData carData = CarDatabase.GetByGuid(carSave.CarDataGuid);
            float torqueUpgradePercent = HutchSaveManager<Save>.Current.GetUpgradePercent(carSave, false);
            float boostUpgradePercent = HutchSaveManager<Save>.Current.GetUpgradePercent(carSave, true);

            string variantName = string.Empty;
            // An event with its own player variant overrides both torque and boost upgrade
            // percents with the event value; super boost mode alone overrides only boost.
            if (RaceEvent.PlayerCarVariant != null)
            {
                variantName = RaceEvent.PlayerCarVariant.name;
                torqueUpgradePercent = RaceEvent.PlayerUpgradePercent;
            }
            if (RaceEvent.PlayerCarVariant != null || PlayerSuperBoostModeActive)
            {
                boostUpgradePercent = RaceEvent.PlayerUpgradePercent;
            }
            // Runs after the event check, so in a scene race the default variant name wins over
            // the event's player variant.
            if (PlayingFromScene && DefaultCarVariant != null)
            {
                variantName = DefaultCarVariant.name;
            }

            CarCustomisation customisation = HutchSingleton<Game>.Get.CarCustomisations.GetCustomisation(carSave.ID);
            CarVariant variant = null;
            // Variant priority: named variant, then the saved customisation for this car, then the
            // car's first variant.
            if (variantName.Length != 0)
                variant = CarVariant.Load(variantName);
            else if (customisation != null)
                variant = customisation.Variant();
            else
                variant = carData.Variants[0];

            PlayerCar = CarController.Create(
                CarController.ePlayerType.Local,
                variant,
                playerLod,
                torqueUpgradePercent,
                boostUpgradePercent,
                null,
                RaceEvent,
                Spline,
                RaceEvent.SplineStartDist,
                0f,
                carData.m_car_start_data,
                null,
                carData.m_boost_settings);

            PlayerInputsAI = null;
            PlayerInputsLocal = PlayerCar.gameObject.AddComponent<CarInputsLocal>();

            // Starts as the identity order 0..n-1 over the opponent variants.
            List<int> variantOrder = new List<int>();
            for (int i = 0; i < RaceEvent.OpponentCarVariants.Length; i++)
                variantOrder.Add(i);

            if (RaceEvent.NumRandomizedOpponents != 0)
            {
                // Only indices from NumOpponents - NumRandomizedOpponents up to the end are
                // shuffled; the front part of the order stays fixed. Example: 9 opponents with 3
                // randomized gives firstRandomized 6, so swaps only touch indices 6 and above.
                int firstRandomized = RaceEvent.NumOpponents - RaceEvent.NumRandomizedOpponents;
                for (int i = 0; i < RaceEvent.OpponentCarVariants.Length; i++)
                {
                    // One random pair swap per variant; pairs that pick the same index are
                    // skipped.
                    int first = UnityEngine.Random.Range(firstRandomized, RaceEvent.OpponentCarVariants.Length);
                    int second = UnityEngine.Random.Range(firstRandomized, RaceEvent.OpponentCarVariants.Length);
                    if (first != second)
                    {
                        int swap = variantOrder[first];
                        variantOrder[first] = variantOrder[second];
                        variantOrder[second] = swap;
                    }
                }
            }

            OpponentCars = new CarController[RaceEvent.NumOpponents];
            for (int i = 0; i < RaceEvent.NumOpponents; i++)
            {
                // Both modulos wrap the index, so more opponents than variants reuse them.
                // Example: 3 variants, i = 4 reads variantOrder[1].
                CarVariant opponentVariant = RaceEvent.OpponentCarVariants[variantOrder[i % variantOrder.Count] % RaceEvent.OpponentCarVariants.Length];
                // Lower indices start further up the spline. Example: 9 opponents, spacing 20,
                // start distance 5 gives 185 for i = 0 and 25 for i = 8.
                float gridDistance = (RaceEvent.NumOpponents - i) * RaceEvent.OpponentGridSpacing + RaceEvent.SplineStartDist;
                // Alternates lanes: even i sits at -0.5 × width, odd i at +0.5 × width, so -5 and
                // +5 with a width of 10.
                float laneOffset = (i % 2 - 0.5f) * RaceEvent.OpponentGridWidth;
                // 0 for the front car and 1 for the back car; with fewer than two opponents it is
                // 1, so a lone opponent takes the back values.
                float gridFraction = RaceEvent.NumOpponents < 2 ? 1f : (float)i / (float)(RaceEvent.NumOpponents - 1);
                // Upgrade percent and, below, throttle are blended from the front values at i = 0
                // to the back values at the last car.
                float opponentUpgradePercent = Mathf.Lerp(RaceEvent.FrontOpponentUpgradePercent, RaceEvent.BackOpponentUpgradePercent, gridFraction);
                float opponentBoostUpgradePercent = 0f;

                OpponentCars[i] = CarController.Create(
                    CarController.ePlayerType.AI,
                    opponentVariant,
                    opponentLod,
                    opponentUpgradePercent,
                    opponentBoostUpgradePercent,
                    tierData,
                    RaceEvent,
                    Spline,
                    gridDistance,
                    laneOffset,
                    new CarData.CarStartData(),
                    null,
                    null);

                float throttle = Mathf.Lerp(RaceEvent.FrontOpponentThrottle, RaceEvent.BackOpponentThrottle, gridFraction);
                CarInputsAI inputs = OpponentCars[i].gameObject.AddComponent<CarInputsAI>();
                // The lane offset is passed to the AI so it keeps to the lane it started in.
                inputs.Init(laneOffset, aiTuning, throttle);
            }

            // Normal races hold in the intro until Race clears this flag or other code does
            // through the public setter.
            RaceWaitingForIntro = true;
        }

        Props = FindObjectsOfType<PhysicalProp>();
        // An AI-driven test race counts down from 1; all others use RaceCountdownTime.
        RaceStartCountdown = !IsTestRace || TestRacePayload.PlayerControlled ? RaceCountdownTime : 1;
        RaceWaitingForPlayer = UseRaceStartMechanic;
        m_race_cameras.Init(PlayerCar, PlayerCar.transform.position);
        RaceCoroutine = StartCoroutine(Race());
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private IEnumerator Race()
    {
        // Saving stays off from here until the results are written, or until Quit turns it back
        // on.
        EventRouter.Global.RouteEvent(GameEventCode.Race_Started, RaceEvent);
        SaveManager.AllowSave(false);

        if (SendAnalyticsEvents)
            Analytics.Race.Start();

        // Waits for shader warmup to finish before showing the HUD.
        yield return StartCoroutine(ShaderWarmup.Warmup());

        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.HUD);

        RaceRestarting = false;
        BoostAnalyticSent = false;

        // Without the start mechanic, the intro ends one second after the chase camera turns
        // active; with it, only an outside write to RaceWaitingForIntro ends this loop.
        while (RaceWaitingForIntro)
        {
            yield return null;
            if (!UseRaceStartMechanic && m_race_cameras.ChaseCamActive())
            {
                yield return new WaitForSeconds(1f);
                RaceWaitingForIntro = false;
            }
        }

        m_race_cameras.OnRaceIntroEnded();

        // Cleared only from outside through the public setter; starts true only when the start
        // mechanic is on.
        while (RaceWaitingForPlayer)
            yield return null;

        // Ticks once per second so the public RaceStartCountdown can be shown while it counts
        // down.
        while (RaceStartCountdown > 0)
        {
            yield return new WaitForSeconds(1f);
            RaceStartCountdown -= 1;
        }

        PlayerCar.RaceStarted();
        for (int i = 0; i < OpponentCars.Length; i++)
            OpponentCars[i].RaceStarted();

        if (SendAnalyticsEvents)
            Analytics.Tutorial.RevCounter(PlayerCar.RevCounterResult);

        // Stays -1 if the player car is no longer racing on the first loop check.
        int racePosition = -1;
        float raceTotalDistance = 0f;
        float raceCurrentInterval = 0f;
        Vector3 racePlayerCarPosition = PlayerCar.transform.position;
        float racePlayerCarSpeedMPH = 0f;

        RaceStartTime = Time.time;
        RaceEndTime = 0f;
        RaceDuration = 0f;
        RaceTopSpeedMPH = 0f;

        RaceSpeedCurveTimes.Clear();
        RaceSpeedCurveSpeeds.Clear();
        RaceSpeedCurveXPositions.Clear();
        RaceSpeedCurveZPositions.Clear();
        // The first sample is always time 0, speed 0 at the start position.
        RaceSpeedCurveTimes.Add(0f);
        RaceSpeedCurveSpeeds.Add(0f);
        RaceSpeedCurveXPositions.Add(racePlayerCarPosition.x);
        RaceSpeedCurveZPositions.Add(racePlayerCarPosition.z);

        if (IsTestRace)
            TestRacePayload.RaceStarted();

        // Runs one iteration per frame until the player car leaves both the Racing and
        // RestartingPosition states.
        while (PlayerCar.RaceState == CarController.eRaceState.Racing || PlayerCar.RaceState == CarController.eRaceState.RestartingPosition)
        {
            racePosition = GetRacePosition();
            racePlayerCarSpeedMPH = PlayerCar.SpeedMPH;

            if (racePlayerCarSpeedMPH > RaceTopSpeedMPH)
                RaceTopSpeedMPH = racePlayerCarSpeedMPH;

            if (IsTestRace && racePlayerCarSpeedMPH >= 60f)
            {
                // Records only the first frame at or above 60 and, below, 100 MPH; a zero value
                // means not yet reached.
                if (TestRacePayload.LastTimeToSixty == 0f)
                    TestRacePayload.LastTimeToSixty = Time.time - RaceStartTime;

                if (racePlayerCarSpeedMPH >= 100f && TestRacePayload.LastTimeToHundred == 0f)
                    TestRacePayload.LastTimeToHundred = Time.time - RaceStartTime;
            }

            Vector3 currentPlayerCarPosition = PlayerCar.transform.position;
            // Distance is straight-line movement between frames, not spline distance.
            float distanceLastUpdate = (currentPlayerCarPosition - racePlayerCarPosition).magnitude;
            racePlayerCarPosition = currentPlayerCarPosition;
            raceTotalDistance += distanceLastUpdate;

            if (RecordRaceSpeedCurve || IsTestRace)
            {
                // Samples when the accumulated distance reaches the interval, then restarts from
                // 0, dropping any overshoot. Example: frame moves of 4, 4 and 3 reach 11, add one
                // sample and reset to 0.
                if (raceCurrentInterval < kRaceSpeedCurveInterval)
                {
                    raceCurrentInterval += distanceLastUpdate;
                    if (raceCurrentInterval >= kRaceSpeedCurveInterval)
                    {
                        RaceSpeedCurveTimes.Add(Time.time - RaceStartTime);
                        RaceSpeedCurveSpeeds.Add(racePlayerCarSpeedMPH);
                        RaceSpeedCurveXPositions.Add(racePlayerCarPosition.x);
                        RaceSpeedCurveZPositions.Add(racePlayerCarPosition.z);
                        raceCurrentInterval = 0f;
                    }
                }
            }

            // The boost event is sent at most once per run of Race.
            if (SendAnalyticsEvents && !BoostAnalyticSent && PlayerCar.HasBoosted)
            {
                Analytics.Race.Boost(Time.time - RaceStartTime, PlayerCar.SpeedMPH, raceTotalDistance, currentPlayerCarPosition);
                BoostAnalyticSent = true;
            }

            yield return null;
        }

        PlayerCar.RaceFinished();
        for (int i = 0; i < OpponentCars.Length; i++)
            OpponentCars[i].RaceFinished();

        m_race_cameras.OnRaceFinished(PlayerCar.transform.position);

        RaceEndTime = Time.time;
        RaceDuration = RaceEndTime - RaceStartTime;

        Debug.Log(RaceEvent.TrackScene + " lasted for " + RaceDuration.ToString() + "s, top speed was " + RaceTopSpeedMPH.ToString("F2") + "MPH");

        if (SendAnalyticsEvents)
            Analytics.Tutorial.FirstRaceComplete(RaceDuration, racePosition, PlayerCar.RevCounterResult, PlayerCar.SkillActionTracking, RaceEventData == null ? null : RaceEventData.GetReward());

        if (IsTestRace)
        {
            TestRacePayload.LastTime = RaceDuration;
            TestRacePayload.LastDistance = raceTotalDistance;
            TestRacePayload.LastTopSpeed = RaceTopSpeedMPH;

            Debug.Log("Test race total distance: " + raceTotalDistance.ToString("F2") + "m");

            // Writes the speed curve as one CSV row per sample under the persistent data path,
            // using the payload's SavePath.
            StringBuilder csv = new StringBuilder();
            csv.AppendLine("Time,Speed,PosX,PosZ");
            for (int i = 0, count = RaceSpeedCurveTimes.Count; i < count; i++)
                csv.AppendLine(string.Format("{0},{1},{2},{3}", RaceSpeedCurveTimes[i], RaceSpeedCurveSpeeds[i], RaceSpeedCurveXPositions[i], RaceSpeedCurveZPositions[i]));

            string csvPath = Path.Combine(Application.persistentDataPath, TestRacePayload.SavePath);
            File.WriteAllText(csvPath, csv.ToString());
            Debug.Log("Test race CSV saved to: " + csvPath);
        }

        // Counts cars beaten. Example: 9 opponents, finishing 1st gives 9 and finishing 10th gives
        // 0.
        int overtakes = RaceEvent.NumOpponents - racePosition + 1;
        int awardedCashPrize;
        int awardedGoldPrize;
        // Also sets Won, which the progress code below depends on, so it has to come first.
        AwardPrizes(racePosition, overtakes, out awardedCashPrize, out awardedGoldPrize);

        if (RaceEventPayload != null)
        {
            RaceEventType eventType = RaceEventPayload.RaceEventType;
            int tier = RaceEventPayload.Tier;
            // Every race with an event payload counts as completed for its tier, whether won or
            // not.
            HutchSaveManager<Save>.Current.GetTier(tier).RacesCompleted++;

            if (Won)
            {
                Save.TierSaveData tierSave = HutchSaveManager<Save>.Current.GetTier(tier);
                if (eventType == RaceEventType.Boss)
                {
                    if (RaceEvent.BossIndex == 0)
                        Debug.LogError("Boss event can't have a boss index of 0!");
                    // Max keeps the highest boss index beaten, so beating an earlier boss again
                    // changes nothing.
                    tierSave.BossesBeaten = Mathf.Max(tierSave.BossesBeaten, RaceEvent.BossIndex);
                }
                else if (eventType == RaceEventType.Ladder)
                {
                    tierSave.LadderRacesWon++;
                }

                if (RaceEventPayload.IsAttemptingSuperBoostBossRace)
                    tierSave.WonSuperBoostBossEvent = true;
            }

            if (!PlayingFromScene)
            {
                // EasyMoney and DoublePayout races are logged even when lost; other types only
                // when won. EnableRestart reads this log for DoublePayout.
                if (eventType == RaceEventType.EasyMoney || eventType == RaceEventType.DoublePayout || Won)
                    HutchSaveManager<Save>.Current.LogRestrictionRaceForTier(tier, eventType.ToString());
            }
        }

        SaveManager.AllowSave(true);

        if (SendAnalyticsEvents)
            Analytics.Race.Complete(RaceDuration, racePosition, PlayerCar.RevCounterResult, PlayerCar.SkillActionTracking, RaceSpeedCurveTimes, RaceSpeedCurveSpeeds, RaceSpeedCurveXPositions, RaceSpeedCurveZPositions, RaceEventData == null ? null : RaceEventData.GetReward());

        EventRouter.Global.RouteEvent(GameEventCode.Race_Finished, RaceEvent);

        // Test races go back through a splash screen to the test race screen; all others open the
        // result screen with the event data, win flag, position and overtakes.
        if (TestRacePayload != null)
        {
            SplashScreen.Data splashData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "TestRace", ScreenNames.TestRaceScreen);
            EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, (object)new object[] { ScreenNames.SplashScreen, splashData });
        }
        else
        {
            EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, (object)new object[] { ScreenNames.ResultScreen, RaceEventData, Won, racePosition, overtakes });
        }
    }

    /// <summary>
    /// Counts recent race timestamps to find when the next race within the limit opens. The walk
    /// goes from the end of the list and stops at the first entry outside the window, so the list
    /// has to be in time order, oldest first.
    /// </summary>
    public TimeSpan GetTimeUntilNextAvailableRace(List<int> races, int maxRaces, int mins)
    {
        DateTime windowStart = DateTime.Now.AddMinutes(-mins);
        int racesInWindow = 0;

        for (int i = races.Count - 1; i >= 0; i--)
        {
            // Each entry goes through FromUnixTimestamp and is then moved to local time so it can
            // be compared with DateTime.Now.
            DateTime raceTime = DateTimeExtensions.FromUnixTimestamp(races[i]).ToLocalTime();
            if (raceTime <= windowStart)
                break;

            racesInWindow++;
            if (racesInWindow == maxRaces)
                break;
        }

        // When the limit is reached, the oldest counted race leaves the window after mins minutes.
        // Example: limit 3, 60 minutes, races 50, 30 and 10 minutes ago gives about 10 minutes to
        // wait.
        if (racesInWindow == maxRaces)
        {
            DateTime oldestRace = DateTimeExtensions.FromUnixTimestamp(races[races.Count - racesInWindow]).ToLocalTime();
            return oldestRace.AddMinutes(mins) - DateTime.Now;
        }

        // Zero means a race is available now.
        return TimeSpan.Zero;
    }

    /// <summary>
    /// Pays overtake cash whether or not the race is won, then works out Won from the event's win
    /// condition and pays the win rewards to the current save.
    /// </summary>
    private void AwardPrizes(int pos, int overtakes, out int awardedCashPrize, out int awardedGoldPrize)
    {
        awardedCashPrize = 0;
        awardedGoldPrize = 0;

        // Without event data nothing is paid and Won keeps its earlier value.
        if (RaceEventData == null)
            return;

        RaceEventReward reward = RaceEventData.GetReward();
        RaceEventWinCondition winCondition = RaceEventData.GetWinCondition();

        int overtakeCash = overtakes * reward.m_cashPerOvertake;
        awardedCashPrize += overtakeCash;
        HutchSaveManager<Save>.Current.Cash += overtakeCash;

        // Position wins at or above the given place; the other conditions compare tracked drift or
        // draft distance, or jump time, with m_param. Any other type leaves Won unchanged.
        switch (winCondition.m_type)
        {
            case RaceEventWinConditionType.Position:
                Won = pos <= winCondition.m_param;
                break;
            case RaceEventWinConditionType.DriftingDistance:
                float driftDistance = PlayerCar.SkillActionTracking.TrackerTotalActionDistance(CarSkillActionTracking.TrackedAction.Drifting);
                Won = driftDistance >= winCondition.m_param;
                break;
            case RaceEventWinConditionType.DraftingDistance:
                float draftDistance = PlayerCar.SkillActionTracking.TrackerTotalActionDistance(CarSkillActionTracking.TrackedAction.Drafting);
                Won = draftDistance >= winCondition.m_param;
                break;
            case RaceEventWinConditionType.AirTime:
                float airTime = PlayerCar.SkillActionTracking.TrackerTotalActionTime(CarSkillActionTracking.TrackedAction.Jumping);
                Won = airTime >= winCondition.m_param;
                break;
        }

        if (Won && reward != null)
        {
            int winCash = reward.m_cashForWin;
            awardedCashPrize += winCash;
            HutchSaveManager<Save>.Current.Cash += winCash;

            int winGold = reward.m_goldForWin;
            awardedGoldPrize += winGold;
            HutchSaveManager<Save>.Current.Gold += winGold;

            // A positive unlock tier overwrites the save's unlocked tier rather than taking the
            // higher value.
            if (reward.m_unlockTier > 0)
                HutchSaveManager<Save>.Current.UnlockedTier = reward.m_unlockTier;

            if (reward.m_additionalRewardType == AdditionalRewardType.Car)
            {
                GUID carGuid = reward.m_additionalRewardId;
                // The car is unlocked only if the GUID is valid and found in the car database; a
                // missing car is logged.
                if (carGuid.IsValid)
                {
                    if (CarDatabase.GetByGuid(carGuid) != null)
                        HutchSaveManager<Save>.Current.UnlockedCar = carGuid;
                    else
                        Debug.LogError("Car with GUID " + carGuid.ToString() + " does not exist in the CarDatabase!");
                }
            }
        }
    }

    /// <summary>
    /// Starts at last place and moves up one for each opponent still racing with less spline
    /// distance than the player. Opponents in any other state count as ahead. Example: 9 opponents
    /// with 4 behind gives 10 - 4 = 6.
    /// </summary>
    public int GetRacePosition()
    {
        int position = OpponentCars.Length + 1;
        for (int i = 0; i < OpponentCars.Length; i++)
        {
            if (OpponentCars[i].RaceState == CarController.eRaceState.Racing && PlayerCar.CurrentSplineDist > OpponentCars[i].CurrentSplineDist)
                position--;
        }
        return position;
    }

    public bool EnableRestart()
    {
        // Restart is allowed unless one of the checks below blocks it.
        bool enable = true;

        if (RaceEventPayload != null)
        {
            RaceEventType eventType = RaceEventPayload.RaceEventType;

            // Won Ladder and Daily events cannot be replayed.
            if (Won)
            {
                if (eventType == RaceEventType.Ladder || eventType == RaceEventType.Daily)
                    enable = false;
            }

            // DoublePayout is blocked while the tier's per-period race limit is still in force.
            if (eventType == RaceEventType.DoublePayout)
            {
                List<int> completedRaces = HutchSaveManager<Save>.Current.GetCompletedRestrictionRacesForTier(RaceEventPayload.Tier, eventType.ToString());
                if (completedRaces != null)
                {
                    TimeSpan timeUntilNext = GetTimeUntilNextAvailableRace(completedRaces, RaceEventPayload.TierEvent.TimePeriodMaxRaces, RaceEventPayload.TierEvent.TimePeriodInMins);
                    if (timeUntilNext != TimeSpan.Zero)
                        enable = false;
                }
            }

            if (RaceEventPayload.IsAttemptingSuperBoostBossRace && !RaceEventPayload.SuperBoostBossRaceAvailable)
                enable = false;
        }

        // Every event type also needs enough fuel for the event's cost, which Restart then spends.
        if (!HutchSingleton<Game>.Get.Fuel.CanSpendFuel(RaceEvent.FuelCost))
            enable = false;

        return enable;
    }

    /// <summary>
    /// Stops the running Race, pays the fuel cost, resets all cars, their inputs and props, and
    /// starts Race again with the intro skipped.
    /// </summary>
    public void Restart()
    {
        RaceRestarting = true;
        StopCoroutine(RaceCoroutine);

        if (SendAnalyticsEvents)
        {
            Analytics.Tutorial.FirstRaceRestart();
            Analytics.Race.Restart(Time.time - RaceStartTime, GetRacePosition(), PlayerCar.RevCounterResult, PlayerCar.SkillActionTracking);
        }

        HutchSingleton<Game>.Get.Fuel.SpendFuel(RaceEvent.FuelCost);

        PlayerCar.Reset();
        if (PlayerInputsLocal != null)
            PlayerInputsLocal.Reset();
        else if (PlayerInputsAI != null)
            PlayerInputsAI.Reset();

        for (int i = 0; i < OpponentCars.Length; i++)
        {
            OpponentCars[i].Reset();
            // Relies on Start having added a CarInputsAI to every opponent.
            OpponentCars[i].GetComponent<CarInputsAI>().Reset();
        }

        foreach (PhysicalProp prop in Props)
            prop.ResetPos();

        // Always uses the full RaceCountdownTime, including for AI-driven test races, which count
        // down from 1 at first start.
        RaceStartCountdown = RaceCountdownTime;
        RaceWaitingForPlayer = UseRaceStartMechanic;
        RaceWaitingForIntro = false;
        m_race_cameras.OnRestart(PlayerCar, PlayerCar.transform.position);
        RaceCoroutine = StartCoroutine(Race());
    }

    /// <summary>
    /// Stops the race, turns saving back on, since Race will no longer do so, and reports time and
    /// position. Race time is 0 unless the player car is still racing.
    /// </summary>
    public void Quit()
    {
        float raceTime = 0f;
        SaveManager.AllowSave(true);
        StopCoroutine(RaceCoroutine);

        int position = GetRacePosition();
        if (PlayerCar.RaceState == CarController.eRaceState.Racing)
            raceTime = Time.time - RaceStartTime;

        if (SendAnalyticsEvents)
        {
            Analytics.Race.Quit(raceTime, position, PlayerCar.RevCounterResult, PlayerCar.SkillActionTracking);
            Analytics.Tutorial.FirstRaceQuit(raceTime, position, PlayerCar.RevCounterResult, PlayerCar.SkillActionTracking);
        }
    }

    public void OnCarCollisionEnter(CarController car, Collision collision)
    {
        m_race_cameras.OnCarCollisionEnter(car, collision);
    }
}
