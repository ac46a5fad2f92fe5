// Stand-in for Prime31's EtceteraAndroid (third-party plug-in for the phone's native dialogs, not here):
// there is no phone UI, so it keeps what it is asked to show: the alerts and their buttons, the web pages,
// the e-mails opened in the composer, the images saved to the gallery, the local notifications scheduled
// and not cancelled (by id), which the phone keeps in a file under the persistent data folder while the app is
// closed. A button press comes back through EtceteraAndroidManager. A notification is due when its seconds
// have passed on the phone's clock (the wall clock); checkForNotifications reports each due one once, with its
// extra data, as opened from the phone.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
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

        static string NotificationsFile { get { return Path.Combine(Application.persistentDataPath, "Notifications.json"); } }

        // The notifications as the phone keeps them, read again at each call: the app may have been closed since.
        static Dictionary<int, AndroidNotificationConfiguration> Notifications
        {
            get
            {
                notificationsScheduled.Clear();
                if (File.Exists(NotificationsFile))
                {
                    JsonConvert.PopulateObject(File.ReadAllText(NotificationsFile), notificationsScheduled);
                }
                foreach (int id in notificationsScheduled.Keys)
                {
                    s_lastNotificationId = Math.Max(s_lastNotificationId, id);
                }
                return notificationsScheduled;
            }
        }

        static void KeepNotifications()
        {
            File.WriteAllText(NotificationsFile, JsonConvert.SerializeObject(notificationsScheduled));
        }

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
            config.dueTime = DateTime.UtcNow.AddSeconds(config.secondsFromNow);
            Notifications[++s_lastNotificationId] = config;
            KeepNotifications();
            return s_lastNotificationId;
        }

        public static void cancelNotification(int notificationId)
        {
            Notifications.Remove(notificationId);
            KeepNotifications();
        }

        public static void checkForNotifications()
        {
            foreach (KeyValuePair<int, AndroidNotificationConfiguration> notification in new List<KeyValuePair<int, AndroidNotificationConfiguration>>(Notifications))
            {
                if (notification.Value.dueTime <= DateTime.UtcNow)
                {
                    notificationsScheduled.Remove(notification.Key);
                    KeepNotifications();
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
