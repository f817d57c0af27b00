// Stand-in for outside code: the analytics service is not part of this project, and this is not
// the real thing. It prints each event as `analytics: NAME key=value`.
using UnityEngine;

public static class AnalyticsService
{
    public static void LogEvent(string name)
    {
        Record(name);
    }

    public static void LogEvent(string name, string key, object value)
    {
        Record(name + " " + key + "=" + value);
    }

    private static void Record(string line)
    {
        Debug.Log("analytics: " + line);
    }
}
