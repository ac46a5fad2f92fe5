/*
 * Pauses the race while shown by setting Time.timeScale to 0 on refresh and back to 1 on close,
 * and offers quit, resume and restart. Quit and restart both route a splash screen transition
 * before closing.
 */
using UnityEngine;


public class PauseRacePopup : ZalnoviaPopupBase<ZalnoviaPopupData>
{
    [SerializeField]
    private HutchButton m_quitButton;

    [SerializeField]
    private HutchButton m_restartButton;

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        Time.timeScale = 0.0f;

        if (m_quitButton != null)
        {
            // Quit stays locked until the tutorial's race step is done.
            if (TutorialManager.Get.IsRaceStepCompleted())
            {
                m_quitButton.interactable = true;
            }
            else
            {
                m_quitButton.interactable = false;
            }
        }

        if (m_restartButton != null)
        {
            if(RaceController.RaceEventPayload != null)
            {
                bool isStillRacing = RaceController.Get.PlayerCar.RaceState == CarController.eRaceState.Racing;
                bool hasEnoughFuel = HutchSingleton<Game>.Get.Fuel.CanSpendFuel(RaceController.RaceEventPayload.RaceEvent.FuelCost);
                // True unless this is a super boost boss race attempt with no such race available.
                bool allowedForRace = !RaceController.RaceEventPayload.IsAttemptingSuperBoostBossRace || RaceController.RaceEventPayload.SuperBoostBossRaceAvailable;

                // Restart needs the player still racing, enough fuel for the race's fuel cost, and
                // the boss race check to pass.
                bool interactable = isStillRacing && (RaceController.RaceEventPayload == null || (hasEnoughFuel && allowedForRace));
                m_restartButton.interactable = interactable;
            }
            else
            {
                m_restartButton.interactable = true;
            }
        }
    }

    public override void Close()
    {
        base.Close();

        Time.timeScale = 1.0f;
    }

    public void Quit()
    {
        RaceController.Get.Quit();

        SplashScreen.Data splashScreenData = null;
        // A test race returns to the test race screen through the splash screen; otherwise the
        // splash screen goes to "Frontend".
        if(RaceController.TestRacePayload != null)
        {
            splashScreenData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "TestRace", ScreenNames.TestRaceScreen);
        }
        else
        {
            splashScreenData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "Frontend");
        }

        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[]{ScreenNames.SplashScreen, splashScreenData });

        // Close runs last, so the time scale goes back to 1 after the screen change is routed.
        Close();
    }

    public void Resume()
    {
        Close();
    }

    public void Restart()
    {
        RaceController.Get.Restart();

        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.SplashScreen);

        Close();
    }
}
