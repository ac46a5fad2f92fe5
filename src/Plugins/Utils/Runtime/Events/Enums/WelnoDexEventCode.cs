/// <summary>
/// The UI framework's events: screen flow, popups and overlays (HutchScreenManager handles them).
/// </summary>
public enum WelnoDexEventCode
{
    GoToScreen,
    Back,
    RaycastAndBack,
    OpenPopup,
    ClosePopup,
    PopupOpened,
    PopupClosed,
    OpenOverlay,
    CloseOverlay,
    CloseUnusedOverlays,
    ScreenCreated,
    ScreenOpened,
    ScreenClosed,
    Prewarm,
    RefreshContent,
    FindUITag
}
