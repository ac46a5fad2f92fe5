// Stand-in for Prime31's AndroidNotificationConfiguration (third-party plug-in, not here): what a local
// notification shows and when, as EtceteraAndroid.scheduleNotification keeps it.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string largeIcon;
        public string smallIcon;
        public int color;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
