// Stand-in for Prime31's EtceteraAndroid (third-party plug-in for the phone's native dialogs, not here):
// there is no phone UI, so it keeps what it is asked to show: the alerts and their buttons, the web pages,
// the images saved to the gallery, the local notifications scheduled and not cancelled (by id). A button
// press comes back through EtceteraAndroidManager; no notification ever opened this app.
using System.Collections.Generic;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public class Alert
        {
            public string title;
            public string message;
            public string[] buttons;
        }

        public static readonly List<Alert> alertsShown = new List<Alert>();
        public static readonly List<string> webPagesShown = new List<string>();
        public static readonly List<string> imagesSavedToGallery = new List<string>();
        public static readonly Dictionary<int, AndroidNotificationConfiguration> notificationsScheduled = new Dictionary<int, AndroidNotificationConfiguration>();

        static int s_lastNotificationId;

        public static void showAlert(string title, string message, string positiveButton)
        {
            alertsShown.Add(new Alert { title = title, message = message, buttons = new[] { positiveButton } });
        }

        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            alertsShown.Add(new Alert { title = title, message = message, buttons = new[] { positiveButton, negativeButton } });
        }

        public static void showWebView(string url)
        {
            webPagesShown.Add(url);
        }

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            notificationsScheduled[++s_lastNotificationId] = config;
            return s_lastNotificationId;
        }

        public static void cancelNotification(int notificationId)
        {
            notificationsScheduled.Remove(notificationId);
        }

        // Reports the notifications that opened the app: none did.
        public static void checkForNotifications()
        {
        }

        public static void saveImageToGallery(string pathToPhoto, string title)
        {
            imagesSavedToGallery.Add(pathToPhoto);
        }
    }
}
