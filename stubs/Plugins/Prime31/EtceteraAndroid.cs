// Stand-in for Prime31's EtceteraAndroid (third-party plug-in for the phone's native dialogs, not here):
// there is no phone UI, so it keeps what it is asked to show: the alerts and their buttons, the web pages,
// the e-mails opened in the composer, the images saved to the gallery, the local notifications scheduled
// and not cancelled (by id). A button press comes back through EtceteraAndroidManager. A notification is
// due when its seconds have passed on the phone's clock (the engine's unscaled clock, which the frames move
// on); checkForNotifications reports each due one once, with its extra data, as opened from the phone.
using System.Collections.Generic;
using UnityEngine;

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

        public class Email
        {
            public string toAddress;
            public string subject;
            public string text;
            public bool isHTML;
            public string attachmentFilePath;
        }

        public static readonly List<Alert> alertsShown = new List<Alert>();
        public static readonly List<string> webPagesShown = new List<string>();
        public static readonly List<Email> emailsComposed = new List<Email>();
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
            config.dueTime = Time.realtimeSinceStartup + config.secondsFromNow;
            notificationsScheduled[++s_lastNotificationId] = config;
            return s_lastNotificationId;
        }

        public static void cancelNotification(int notificationId)
        {
            notificationsScheduled.Remove(notificationId);
        }

        public static void checkForNotifications()
        {
            foreach (KeyValuePair<int, AndroidNotificationConfiguration> notification in new List<KeyValuePair<int, AndroidNotificationConfiguration>>(notificationsScheduled))
            {
                if (notification.Value.dueTime <= Time.realtimeSinceStartup)
                {
                    notificationsScheduled.Remove(notification.Key);
                    EtceteraAndroidManager.RaiseNotificationReceived(notification.Value.extraData);
                }
            }
        }

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath = null)
        {
            emailsComposed.Add(new Email { toAddress = toAddress, subject = subject, text = text, isHTML = isHTML, attachmentFilePath = attachmentFilePath });
        }

        public static void saveImageToGallery(string pathToPhoto, string title)
        {
            imagesSavedToGallery.Add(pathToPhoto);
        }
    }
}
