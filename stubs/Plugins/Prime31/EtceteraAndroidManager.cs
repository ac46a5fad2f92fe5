// Stand-in for Prime31's EtceteraAndroidManager (third-party plug-in, not here): the events by which the
// phone's alerts and notifications answer. There is no phone UI to press an alert's buttons; a due
// notification is received when EtceteraAndroid checks for notifications.
using System;

namespace Prime31
{
    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;
        public static event Action alertCancelledEvent;
        public static event Action<string> notificationReceivedEvent;

        internal static void RaiseNotificationReceived(string extraData) { notificationReceivedEvent?.Invoke(extraData); }
    }
}
