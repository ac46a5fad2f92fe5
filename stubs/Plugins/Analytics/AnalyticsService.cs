// Stand-in for the analytics providers the game reports to (outside services, not here): nothing is
// sent anywhere, and nothing reads the events back, so they are not kept. The A/B-test attributes a
// provider would deliver are the plain dictionary ABTestAttributes, which a test or the host fills.
using System.Collections.Generic;

public static class AnalyticsService
{
    public static readonly Dictionary<string, string> ABTestAttributes = new Dictionary<string, string>();

    public static void LogEvent(string name, Dictionary<string, object> attributes) { }
}
