/*
 * Schedules local reminder notifications from the current save state whenever the app loses focus,
 * and processes received ones when it regains focus. Nothing happens unless the save's
 * LocalNotificationsEnabled flag is set. Every backgrounding first removes all pending
 * notifications, so each schedule replaces the last. The debug panel only sets m_testPending,
 * which the next backgrounding consumes.
 */
using System;
using UnityEngine;

[DebuggableClass(DebugPanelFlags.None)]
public class NotificationsManager : HutchSingleton<NotificationsManager>
{
    [SerializeField]
    int m_upgradeReminderTimeSecs = 1 * 60 * 60;

    [SerializeField]
    int m_buyCarReminderTimeSecs = 2 * 60 * 60;

    [SerializeField]
    int m_bossUndefeatedReminderTimeSecs = 3 * 60 * 60;

    [SerializeField] 
    int m_inactivityReminderTimeSecs = 2 * 24 * 60 * 60;

    bool m_testPending;


    void Awake()
    {
        if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.LocalNotificationsEnabled))
        {
            ZalnoviaNotifications.RegisterForLocalNotifications();
        }
    }

    void OnApplicationFocus(bool isFocused)
    {
        if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.LocalNotificationsEnabled))
        {
            if (!isFocused)
            {
                // app background - set up notifications
                ZalnoviaNotifications.RemoveAllLocalNotifications();

                if (m_testPending)
                {
                    AddLocalNotification("LN_Test", "This is a test.  Do not adjust your TV sets.", 10);
                    m_testPending = false;
                }

                {
                    var fuel = Game.Get.Fuel;
                    if (fuel.GetFuel() < fuel.MaxFuel())
                    {
                        // The delay is the wait for the next unit plus one full replenish period
                        // for each further missing unit. For example, with fuel 3 of 5, a
                        // replenish time of 600 and 120 s until the next unit, the delay is
                        // (5-3-1)*600+120 = 720 s.
                        var fullFuelDelay = (fuel.MaxFuel() - fuel.GetFuel() - 1) * fuel.FuelReplenishTime() +
                            (int)fuel.TimeUntilFuelAdded().TotalSeconds;
                        AddLocalNotification("LN_FuelRefill", "You’re refuelled and ready to go. Let’s race!",
                            fullFuelDelay);
                    }
                }

                var carData = HutchSaveManager<Save>.Current.GetCurrentCar();
                if (HutchSaveManager<Save>.Current.CanUpgrade(carData))
                {
                    AddLocalNotification("LN_Upgrade", "You've got an upgrade waiting...", m_upgradeReminderTimeSecs);
                }

                if (HutchSaveManager<Save>.Current.Cash >= CarDatabase.GetCheapestCarCost())
                {
                    AddLocalNotification("LN_BuyCar", "You've got enough cash for a new ride!", m_buyCarReminderTimeSecs);
                }

                var currentCarPP = HutchSaveManager<Save>.Current.GetCurrentCarPP();
                var currentTierData = HutchSaveManager<Save>.Current.GetTier(HutchSaveManager<Save>.Current.GetCurrentTier());
                var tierDb = TierDatabase.Get(HutchSaveManager<Save>.Current.GetCurrentTier());

                // An unlocked count of 0 is treated as 1, so the first boss event's MinPP is
                // checked. The reminder fires only when bossEventNum is below the event count and
                // the current car meets the MinPP of event bossEventNum-1.
                int bossEventNum = Math.Max(currentTierData.BossesUnlocked, 1);
                if (bossEventNum < tierDb.BossEvents.Length &&
                    currentCarPP >= tierDb.BossEvents[bossEventNum - 1].MinPP)
                {
                    AddLocalNotification("LN_BossUnbeaten", "Still haven’t beaten me, afraid you’ll lose?",
                        m_bossUndefeatedReminderTimeSecs);
                }

                // Scheduled unconditionally whenever notifications are enabled and the app goes to
                // the background.
                AddLocalNotification("LN_Inactivity48", "Up for a race?", m_inactivityReminderTimeSecs);
            }
            else
            {
                // app foreground
                ZalnoviaNotifications.ProcessReceivedNotifications();
            }
        }
    }

    public void SetupLocalNotifications()
    {
        ZalnoviaNotifications.RegisterForLocalNotifications();
    }

    void AddLocalNotification(string tag, string body, int remaining)
    {
        var title = "Rebel Racing";
        ZalnoviaNotifications.AddLocalNotification(tag, ConvertSpecialCharacters(title), ConvertSpecialCharacters(body),
            remaining);

        // The UTC time is computed only for the log line. The scheduler receives the relative
        // delay.
        var dt = DateTimeExtensions.UnixUtcNow() + remaining;
        var when = dt.FromUnixTimestamp();
        Debug.Log(Topic.Notifications, "Set local notification: {0} = {1} in {2} secs at {3} utc", tag, body, remaining, when.ToString("dd MMM HH:mm:ss"));
    }

    void CancelLocalNotification(string tag)
    {
        ZalnoviaNotifications.RemoveLocalNotification(tag);
        Debug.Log(Topic.Notifications, "Cancel local notification: {0}", tag);
    }

    string ConvertSpecialCharacters(string instr)
    {
        if (instr == null) return instr;
        // Strips this exact size tag and maps the two symbols to plain text before the strings
        // reach the notification system. A null input returns null.
        instr = instr.Replace("<size=\"1\"> </size>", string.Empty);
        return instr?.Replace("¤", "$")
                   .Replace("¦", "G");
    }

    [DebugPanelRender()]
    void RenderDebugPanel()
    {
        if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.LocalNotificationsEnabled))
        {
            if (m_testPending)
            {
                GUILayout.Label("Test notification is pending when the game is closed or put into the background.");
            }
            else
            {
                if (GUILayout.Button("Send test notification in 10 seconds time"))
                {
                    m_testPending = true;
                }
            }
        }
        else
        {
            GUILayout.Label("Please set LocalNotificationsEnabled in SaveManager/Flags first!");
        }
    }
}
