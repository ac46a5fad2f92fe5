/*
 * Drives a test race setup screen where a car, a track, six upgrade levels and player or AI
 * control are chosen before a race. On the first refresh it fills the car and track dropdowns and
 * the upgrade sliders, restoring earlier choices saved in PlayerPrefs. Every later change writes
 * back to PlayerPrefs and to one TestRacePayload, and the payload's CSV save name is rebuilt from
 * the current choices after each change. Starting a race hands that payload to RaceController and
 * goes to the splash screen, which then loads the chosen track scene.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestRaceScreen : HutchScreenBase
{
    /// <summary>
    /// Format for a per-upgrade key, where {0} takes the upgrade type's name.
    /// </summary>
    private const string kTestRaceUpgradesLevelKey = "TestRaceUpgrade{0}Level";
    private const string kTestRaceTrackIndexKey = "TestRaceTrackIndex";
    private const string kTestRaceCarIndexKey = "TestRaceCarIndex";
    /// <summary>
    /// Build scenes whose path contains this text are listed as tracks.
    /// </summary>
    private const string kTrackSceneFolder = @"Assets/Tracks/";

    [SerializeField] private HutchDropdown m_carDropDown = null;
    [SerializeField] private HutchDropdown m_trackDropDown = null;
    [SerializeField] private HutchSlider m_intakeSlider = null;
    [SerializeField] private HutchSlider m_exhaustSlider = null;
    [SerializeField] private HutchSlider m_engineSlider = null;
    [SerializeField] private HutchSlider m_boostSlider = null;
    [SerializeField] private HutchSlider m_gearboxSlider = null;
    [SerializeField] private HutchSlider m_tyresSlider = null;
    [SerializeField] private HutchText m_saveNameLabel = null;
    [SerializeField] private HutchText m_saveFolderLabel = null;
    [SerializeField] private HutchText m_lastResultLabel = null;
    [SerializeField] private HutchToggle m_playerControlledToggle = null;

    private bool m_setup;
    private List<string> m_carNames;
    private List<string> m_trackNames;

    /// <summary>
    /// Shared state that every handler writes to and that OnRaceClicked hands on. It lasts across
    /// refreshes.
    /// </summary>
    private TestRacePayload m_testRacePayload = new TestRacePayload();

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        // Setup runs once per screen instance, while the save path and last result are refreshed
        // on every visit.
        if (!m_setup)
        {
            // Order matters here: the sliders read the car chosen during the car dropdown setup.
            SetupCarDropdown();
            SetupTrackDropdown();
            SetupUpgradeSliders();

            if (m_playerControlledToggle != null)
            {
                m_playerControlledToggle.onValueChanged.AddListener(OnPlayerControlledToggleChanged);
            }

            m_setup = true;
        }

        UpdateSavePath();
        UpdateLastResult();
    }

    private void SetupCarDropdown()
    {
        if (m_carDropDown != null && m_carNames == null)
        {
            int startingIndex = 0;
            m_carNames = CarDatabase.DisplayNames();

            // The names check above lets this block run only once, so the listener is added a
            // single time. The int argument is ignored and the value is read from the dropdown
            // itself.
            m_carDropDown.onValueChanged.AddListener((int a) => { OnCarDropdownValueChanged(m_carDropDown); });
            m_carDropDown.ClearOptions();
            m_carDropDown.AddOptions(m_carNames);

            if (PlayerPrefs.HasKey(kTestRaceCarIndexKey))
            {
                int savedCarIndex = PlayerPrefs.GetInt(kTestRaceCarIndexKey);
                // Only the upper bound is checked. An index past the list is logged, its key is
                // deleted, and the first car is used instead.
                if (savedCarIndex < m_carNames.Count)
                {
                    startingIndex = savedCarIndex;
                }
                else // Can only get here if the data has changed or someone has messed with Player Prefs
                {
                    Debug.LogError("Saved car index is out of range!");
                    PlayerPrefs.DeleteKey(kTestRaceCarIndexKey);
                }
            }

            m_carDropDown.value = startingIndex;
            // The payload takes the car by the same index, so dropdown order and CarDatabase order
            // must match.
            m_testRacePayload.CarData = CarDatabase.Get(startingIndex);
        }
    }

    private void SetupTrackDropdown()
    {
        if (m_trackDropDown != null && m_trackNames == null)
        {
            int startingIndex = 0;
            m_trackNames = CollectTrackNames();

            m_trackDropDown.onValueChanged.AddListener((int a) => { OnTrackDropdownValueChanged(m_trackDropDown); });
            m_trackDropDown.ClearOptions();
            m_trackDropDown.AddOptions(m_trackNames);

            if (PlayerPrefs.HasKey(kTestRaceTrackIndexKey))
            {
                int savedTrackIndex = PlayerPrefs.GetInt(kTestRaceTrackIndexKey);
                if (savedTrackIndex < m_trackNames.Count)
                {
                    startingIndex = savedTrackIndex;
                }
                else // Can only get here if the data has changed or someone has messed with Player Prefs
                {
                    Debug.LogError("Saved track index is out of range!");
                    PlayerPrefs.DeleteKey(kTestRaceTrackIndexKey);
                }
            }

            m_trackDropDown.value = startingIndex;
            // Indexes into the sorted name list, so a saved index means whichever track now sorts
            // to that place.
            m_testRacePayload.TrackName = m_trackNames[startingIndex];
        }
    }

    private void SetupUpgradeSliders()
    {
        // Upgrade stages come from the currently chosen car's model.
        CarUpgrades upgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(m_testRacePayload.CarData.ModelName);
        SetupUpgradeSlider(m_intakeSlider, upgrades, CarUpgradeType.Intake);
        SetupUpgradeSlider(m_exhaustSlider, upgrades, CarUpgradeType.Exhaust);
        SetupUpgradeSlider(m_engineSlider, upgrades, CarUpgradeType.Engine);
        SetupUpgradeSlider(m_boostSlider, upgrades, CarUpgradeType.Boost);
        SetupUpgradeSlider(m_gearboxSlider, upgrades, CarUpgradeType.Gearbox);
        SetupUpgradeSlider(m_tyresSlider, upgrades, CarUpgradeType.Tyres);
    }

    private void SetupUpgradeSlider(HutchSlider slider, CarUpgrades upgrades, CarUpgradeType upgradeType)
    {
        if (slider != null)
        {
            int savedUpgradeIndex = 0;
            CarUpgradeStage[] stages = upgrades == null ? null : upgrades.GetUpgradeStages(upgradeType);

            if (stages != null)
            {
                // The slider shows levels from 1 but saves 0-based stage indices. With four stages
                // it spans 1 to 4, and a saved index of 2 shows as 3.
                slider.minValue = 1;
                slider.maxValue = stages.Length;

                string saveKey = string.Format(kTestRaceUpgradesLevelKey, upgradeType.ToString());
                if (PlayerPrefs.HasKey(saveKey))
                {
                    int savedUpgradeLevelIndex = PlayerPrefs.GetInt(saveKey);
                    if (savedUpgradeLevelIndex < stages.Length)
                    {
                        savedUpgradeIndex = savedUpgradeLevelIndex;
                    }
                    else // Can only get here if the data has changed or someone has messed with Player Prefs
                    {
                        Debug.LogError("Saved " + upgradeType.ToString() + " upgrade level is out of range!");
                        PlayerPrefs.DeleteKey(saveKey);
                    }
                }

                slider.value = savedUpgradeIndex + 1;
            }
            else
            {
                // Without stages the slider is pinned at 0, and the payload level stays 0.
                slider.minValue = 0;
                slider.maxValue = 0;
                slider.value = 0;
            }

            slider.RefreshShownValue();
            // This method runs again every time the car changes, so old listeners are cleared
            // before the new one is added.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener((float a) => { OnSliderValueChanged(slider, upgradeType); });

            // Indexed by the enum's integer value, so the payload array must be at least as long
            // as the enum.
            m_testRacePayload.CarUpgradeLevelsPerType[(int)upgradeType] = savedUpgradeIndex;
        }
    }

    private void DeleteSavedUpgradeLevels()
    {
        // Deletes the saved level key for every upgrade type, whether or not it was ever stored.
        CarUpgradeType[] allUpgradeTypes = (CarUpgradeType[])System.Enum.GetValues(typeof(CarUpgradeType));
        foreach (CarUpgradeType upgradeType in allUpgradeTypes)
        {
            string saveKey = string.Format(kTestRaceUpgradesLevelKey, upgradeType.ToString());
            PlayerPrefs.DeleteKey(saveKey);
        }
    }

    private List<string> CollectTrackNames()
    {
        List<string> trackNames = new List<string>();

        // Search the build settings for scenes in the 'Tracks' folder
        // Assumes that the tracks scenes will be in a folder available as 'Assets/Tracks/'
        int sceneCount = SceneManager.sceneCountInBuildSettings;
        for (int i = 0; i < sceneCount; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            // This is a substring test, so the folder may appear anywhere in the path. For
            // example, 'Assets/Tracks/Docks.unity' becomes 'Docks'.
            if (path.Contains(kTrackSceneFolder))
            {
                trackNames.Add(Path.GetFileNameWithoutExtension(path));
            }
        }
        
        // Sorting makes the dropdown order, and the saved index that refers to it, independent of
        // build order.
        trackNames.Sort();
        return trackNames;
    }

    private void UpdateSavePath()
    {
        // The name joins car, track, upgrades, control mode and a UTC timestamp with underscores,
        // day first in the timestamp. The timestamp is taken when the name is rebuilt, so it
        // reflects the most recent change.
        m_testRacePayload.SavePath = string.Format("{0}_{1}_{2}_{3}_{4}.csv",
            m_testRacePayload.CarModelName,
            m_testRacePayload.TrackName,
            m_testRacePayload.GetUpgradesString(),
            m_testRacePayload.PlayerControlled ? "PLAYER_CONTROLLED" : "AI_DRIVER",
            TimeUtils.UtcNow.ToString("dd-MM-yyyy-HH-mm-ss"));

        if (m_saveNameLabel != null)
        {
            m_saveNameLabel.text = "CSV save name: " + m_testRacePayload.SavePath;
        }

        if (m_saveFolderLabel != null)
        {
            m_saveFolderLabel.text = "CSV save folder: " + Application.persistentDataPath;
        }
    }

    private void UpdateLastResult()
    {
        if (m_lastResultLabel != null)
        {
            // The result line appears only once the payload holds a last car model. Times and
            // speed are shown to two decimals.
            if (!string.IsNullOrEmpty(m_testRacePayload.LastCarModel))
            {
                m_lastResultLabel.text = string.Format("Last result: {0}, {1}, {2}, {3:F2}s, 0-60 in {4:F2}s, 0-100 in {5:F2}s, top speed {6:F2}MPH",
                m_testRacePayload.CarModelName,
                m_testRacePayload.GetUpgradesString(),
                m_testRacePayload.TrackName,
                m_testRacePayload.LastTime,
                m_testRacePayload.LastTimeToSixty,
                m_testRacePayload.LastTimeToHundred,
                m_testRacePayload.LastTopSpeed);
            }
            else
            {
                m_lastResultLabel.text = "Last result: N/A";
            }
        }
    }

    private void OnCarDropdownValueChanged(Dropdown dropdown)
    {
        int index = dropdown.value;
        // A new car has its own upgrade stages, so the sliders are rebuilt for it.
        m_testRacePayload.CarData = CarDatabase.Get(index);

        PlayerPrefs.SetInt(kTestRaceCarIndexKey, index);

        SetupUpgradeSliders();
        UpdateSavePath();
    }

    private void OnTrackDropdownValueChanged(Dropdown dropdown)
    {
        int index = dropdown.value;
        m_testRacePayload.TrackName = m_trackNames[index];

        PlayerPrefs.SetInt(kTestRaceTrackIndexKey, index);

        UpdateSavePath();
    }

    private void OnSliderValueChanged(HutchSlider slider, CarUpgradeType upgradeType)
    {
        // Converts the 1-based slider value back to a 0-based stage. The max with zero covers the
        // pinned 0 slider of a type with no stages, where 0 - 1 would give -1.
        int value = Mathf.Max((int)slider.value - 1, 0);
        m_testRacePayload.CarUpgradeLevelsPerType[(int)upgradeType] = value;

        string saveKey = string.Format(kTestRaceUpgradesLevelKey, upgradeType.ToString());
        PlayerPrefs.SetInt(saveKey, value);

        slider.RefreshShownValue();
        UpdateSavePath();
    }

    private void OnPlayerControlledToggleChanged(bool isOn)
    {
        m_testRacePayload.PlayerControlled = isOn;

        UpdateSavePath();
    }

    public void OnRaceClicked()
    {
        RaceController.RaceEventPayload = null;
        RaceController.TestRacePayload = m_testRacePayload;

        // The splash fades in and then loads the scene named by the track, which is the build
        // scene's file name from CollectTrackNames.
        SplashScreen.Data SSdata = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, m_testRacePayload.TrackName);
        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, SSdata });
    }

    public void OnResetUpgradesClicked()
    {
        // Unity sliders raise onValueChanged when their value changes, so moving a slider to its
        // minimum also resets the payload and saved level through the handler. A slider already at
        // its minimum raises nothing.
        if (m_intakeSlider != null)
        {
            m_intakeSlider.value = m_intakeSlider.minValue;
        }

        if (m_exhaustSlider != null)
        {
            m_exhaustSlider.value = m_exhaustSlider.minValue;
        }

        if (m_engineSlider != null)
        {
            m_engineSlider.value = m_engineSlider.minValue;
        }

        if (m_boostSlider != null)
        {
            m_boostSlider.value = m_boostSlider.minValue;
        }

        if (m_gearboxSlider != null)
        {
            m_gearboxSlider.value = m_gearboxSlider.minValue;
        }

        if (m_tyresSlider != null)
        {
            m_tyresSlider.value = m_tyresSlider.minValue;
        }
    }
}
