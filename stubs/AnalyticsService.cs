// Stand-in for outside code: the analytics service is not part of this project, and this is not
// the real thing. It prints each event as `analytics: NAME key=value` and keeps the last ones.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsService
{
    private const int MaxKeptEvents = 100;

    /// <summary>
    /// The last logged events as printed (without the "analytics: " prefix), oldest first.
    /// </summary>
    public static readonly List<string> LastEvents = new List<string>();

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
        LastEvents.Add(line);
        if (LastEvents.Count > MaxKeptEvents)
        {
            LastEvents.RemoveAt(0);
        }
        Debug.Log("analytics: " + line);
    }
}
