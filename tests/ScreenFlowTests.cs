using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The screen flow from the Player's start: screens, popups and overlays through the screen manager, the back
// button, the shared popups, the splash transition and the tooltip; and the widgets the screens are built from.
public class ScreenFlowTests : GameTest
{
    // Stands for the world map (WorldMapScreen), which waits for its own part: a screen whose overlay is the
    // tooltip, placed beside one of its buttons.
    public class TestMapScreen : HutchScreenBase
    {
        protected override void Awake()
        {
            DoesSetOverlays = true;
            Overlays = new[] { new OverlayNamesClass(OverlayNames.UITooltipOverlay) };
            base.Awake();
        }

        protected override object CreateOverlayPayload(OverlayNames target, GameObject source)
        {
            return new object[] { new Rect(900f, 500f, 120f, 40f), "RACE", "Tap to race", false, 60f };
        }
    }

    // A screen that counts the actions its held buttons send.
    public class TestHudScreen : HutchScreenBase
    {
        public int m_boosts;

        public override void RapidAction(RapidActionType action, string custom, GameObject source)
        {
            m_boosts++;
        }
    }

    // The Player's start, up to the Frontend showing the garage, with the tutorial done (until then the back
    // button does nothing); the world map's place in the screen manager's list goes to the test map.
    static HutchScreenManager StartFrontend()
    {
        Program.Start();
        PlayerLoop.RunFrames(30);
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialGoToMap);
        HutchScreenManager manager = Object.FindObjectOfType<HutchScreenManager>();
        string settings = File.ReadAllText(Path.Combine(Resources.Folder, "ScreenManager.json"));
        JsonUtility.FromJsonOverwrite(settings.Replace("UI/Screens/WorldMapScreen", "TestMapScreen"), manager);
        return manager;
    }

    static void Route(WelnoDexEventCode code, object parameter)
    {
        EventRouter.Global.RouteEvent(code, parameter);
        PlayerLoop.RunFrames(10);
    }

    static void Execute(string command)
    {
        Assert.True(Commands.Execute(command, TextWriter.Null));
        PlayerLoop.RunFrames(2);
    }

    [Fact]
    public void GoingToAScreenOpensItsOverlayAndTheBackButtonReturnsToTheScreenBefore()
    {
        HutchScreenManager manager = StartFrontend();
        Assert.Equal("Frontend", SceneManager.GetActiveScene().name);
        Assert.Contains("screen CarScreen", Show());

        Route(WelnoDexEventCode.GoToScreen, ScreenNames.WorldMapScreen);
        Assert.IsType<TestMapScreen>(manager.CurrentScreen);
        Assert.Equal(ScreenNames.CarScreen, manager.CurrentScreen.Source);
        Assert.False(manager.IsScreenOpen(ScreenNames.CarScreen));
        Assert.True(manager.IsOverlayOpen(OverlayNames.UITooltipOverlay));

        Execute("key Escape");
        Assert.IsType<CarScreen>(manager.CurrentScreen);
        Assert.False(manager.IsScreenOpen(ScreenNames.WorldMapScreen));
        Assert.False(manager.IsOverlayOpen(OverlayNames.UITooltipOverlay));
        Assert.Contains("screen CarScreen (Game/ScreenManager/CarScreen)", Show());
        Assert.DoesNotContain("TestMapScreen", Show());
    }

    [Fact]
    public void APopupOpensOverTheScreenWithItsDataAndItsButtonClosesIt()
    {
        HutchScreenManager manager = StartFrontend();
        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, new MessagePopup.Data("CAR INVENTORY", "You need a hero car!") });
        string shown = Show();
        Assert.Contains("popup MessagePopup", shown);
        Assert.Contains("\"CAR INVENTORY\"", shown);
        Assert.Contains("\"You need a hero car!\"", shown);
        Assert.IsType<CarScreen>(manager.CurrentScreen);

        Execute("tap MessagePopup/CloseButton");
        Assert.False(manager.IsPopupOpen(PopupNames.MessagePopup));
        Assert.DoesNotContain("MessagePopup", Show());
        Assert.True(manager.IsScreenOpen(ScreenNames.CarScreen));

        // With an animation of its own, shown to its end, the popup's canvas stays until its out state has played.
        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, new MessagePopup.Data("SHOP", "Not enough cash.") });
        MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
        RuntimeAnimatorController controller = ScriptableObject.CreateInstance<RuntimeAnimatorController>();
        controller.m_States = new[]
        {
            new RuntimeAnimatorController.State { m_Name = "Shown", m_Transitions = new[] { new RuntimeAnimatorController.Transition { m_To = "Hidden", m_When = "TransitionOut" } } },
            new RuntimeAnimatorController.State { m_Name = "Hidden" },
        };
        popup.GetComponent<Animator>().runtimeAnimatorController = controller;
        popup.GetComponent<HutchAnimatedUI>().FastForward("Shown");
        Execute("tap MessagePopup/CloseButton");
        Assert.True(popup.GetComponentInChildren<Canvas>().enabled);
        PlayerLoop.RunFrames(70);
        Assert.False(popup.GetComponentInChildren<Canvas>().enabled);
    }

    [Fact]
    public void TheBackButtonClosesTheTopPopupOnly()
    {
        HutchScreenManager manager = StartFrontend();
        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, new MessagePopup.Data("SHOP", "Not enough cash.") });
        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.ConfirmationPopup, new ConfirmationPopup.Data("SHOP", "Buy it?", () => { }) });

        Execute("key Escape");
        Assert.False(manager.IsPopupOpen(PopupNames.ConfirmationPopup));
        Assert.True(manager.IsPopupOpen(PopupNames.MessagePopup));
        Assert.True(manager.IsScreenOpen(ScreenNames.CarScreen));
    }

    [Fact]
    public void TheConfirmationPopupRunsItsConfirmCallbackOnConfirmAndItsCancelCallbackOnClose()
    {
        HutchScreenManager manager = StartFrontend();
        int quits = 0, declinedRefills = 0, refills = 0;
        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.ConfirmationPopup, new ConfirmationPopup.Data("REBEL RACING", "Quit the game?", () => quits++) });
        Execute("tap ConfirmationPopup/ConfirmButton");
        Assert.Equal(1, quits);
        Assert.False(manager.IsPopupOpen(PopupNames.ConfirmationPopup));

        Route(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.ConfirmationPopup, new ConfirmationPopup.Data("FUEL", "Notify you?", () => refills++, () => declinedRefills++) });
        Assert.Contains("\"Notify you?\"", Show());
        Execute("tap ConfirmationPopup/CloseButton");
        Assert.Equal(1, declinedRefills);
        Assert.Equal(0, refills);
        Assert.False(manager.IsPopupOpen(PopupNames.ConfirmationPopup));
    }

    [Fact]
    public void TheSplashScreenFadesInThenOpensTheScreenThatFollows()
    {
        HutchScreenManager manager = StartFrontend();

        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, ScreenNames.WorldMapScreen) });
        PlayerLoop.RunFrames(5);
        SplashScreen splash = Assert.IsType<SplashScreen>(manager.CurrentScreen);
        Assert.InRange(splash.m_splashImage.color.a, 0.01f, 0.99f);

        PlayerLoop.RunFrames(30);
        Assert.Equal(1f, splash.m_splashImage.color.a);
        Assert.IsType<TestMapScreen>(manager.CurrentScreen);
        Assert.False(manager.IsScreenOpen(ScreenNames.SplashScreen));
    }

    [Fact]
    public void TheTooltipBesideARectAtTheScreensCornerFlipsAndMovesOnScreenThenHides()
    {
        HutchScreenManager manager = StartFrontend();
        Rect button = new Rect(0f, 20f, 120f, 40f);
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenOverlay, new object[] { OverlayNames.UITooltipOverlay, new object[] { button, "BOOST", "Hold to boost", false, 1f } });
        PlayerLoop.RunFrames(3);
        Assert.Contains("\"BOOST\"", Show());

        Vector3[] corners = new Vector3[4];
        ((RectTransform)Object.FindObjectOfType<UITooltipOverlay>().transform.Find("TipAnchor/Frame")).GetWorldCorners(corners);
        float left = Mathf.Min(corners[0].x, corners[2].x), bottom = Mathf.Min(corners[0].y, corners[2].y);
        Assert.True(bottom >= button.yMax, "the bubble goes above the rect, as below it is off screen: " + bottom);
        Assert.True(left >= 10f, "the bubble moves in from the screen's left edge: " + left);

        PlayerLoop.RunFrames(60);
        Assert.True(manager.IsOverlayOpen(OverlayNames.UITooltipOverlay));
        PlayerLoop.RunFrames(60);
        Assert.False(manager.IsOverlayOpen(OverlayNames.UITooltipOverlay));
    }

    // A screen built as a prefab holds them: its components are all there before the first Awake.
    [Fact]
    public void ATabShowsItsPanelWhenTappedAndAHeldButtonRepeatsItsAction()
    {
        GameObject screen = new GameObject("Hud", typeof(RectTransform));
        screen.SetActive(false);
        TestHudScreen hud = screen.AddComponent<TestHudScreen>();
        HutchTab tab = new GameObject("Tab", typeof(RectTransform)).AddComponent<HutchTab>();
        tab.transform.SetParent(screen.transform);
        tab.m_panel = new GameObject("Panel");
        tab.m_panel.SetActive(false);
        screen.SetActive(true);
        GameObject boost = new GameObject("Boost", typeof(RectTransform));
        boost.SetActive(false);
        boost.transform.SetParent(screen.transform);
        ZalnoviaRapidActionButton button = boost.AddComponent<ZalnoviaRapidActionButton>();
        button.ActionType = RapidActionType.Primary;
        button.FindParentScreen();
        boost.SetActive(true);
        PlayerLoop.RunFrames(30);

        Execute("tap Hud/Tab");
        Assert.True(tab.isOn);
        Assert.True(tab.m_panel.activeSelf);
        PlayerLoop.RunFrames(15);

        Input.PressKey(KeyCode.Mouse0);
        ExecuteEvents.Execute(boost, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        PlayerLoop.RunFrames(50);
        Assert.Equal(2, hud.m_boosts);
        Input.ReleaseKey(KeyCode.Mouse0);
        PlayerLoop.RunFrames(60);
        Assert.Equal(2, hud.m_boosts);
    }
}
