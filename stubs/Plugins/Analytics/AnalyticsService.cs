// Stand-in for the analytics providers the game reports to (outside services, not here): nothing is
// sent anywhere. Each event the game logs is kept in Events, in order, with its attributes. The A/B-test
// attributes a provider would deliver are the plain dictionary ABTestAttributes, which a test or the
// host fills.
using System.Collections.Generic;

public static class AnalyticsService
{
    public class Event
    {
        public string Name;
        public Dictionary<string, object> Attributes;
    }

    public static readonly List<Event> Events = new List<Event>();
    public static readonly Dictionary<string, string> ABTestAttributes = new Dictionary<string, string>();

    public static void LogEvent(string name, Dictionary<string, object> attributes)
    {
        Events.Add(new Event { Name = name, Attributes = attributes });
    }
}
