// Stand-in for Prime31's AndroidNotificationConfiguration (third-party plug-in, not here): what a local
// notification shows, the extra data it hands back when opened, and when (dueTime, on the phone's clock),
// as EtceteraAndroid.scheduleNotification keeps it.
using System;
using Newtonsoft.Json;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string extraData;
        public string largeIcon;
        public string smallIcon;
        public int color;
        [JsonProperty]
        internal DateTime dueTime;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
