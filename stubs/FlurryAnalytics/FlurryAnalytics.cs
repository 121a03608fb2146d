// Stand-in for the Flurry Analytics plugin for Unity (FlurryAnalytics.Instance() and its event calls): each
// event is printed to standard output as "Analytics: <event> <params>"; a timed event's end also gives how
// long it ran (in game time). No network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAnalytics
{
    private static FlurryAnalytics s_Instance;

    private readonly Dictionary<string, float> _TimedEventStarts = new Dictionary<string, float>();

    public static FlurryAnalytics Instance()
    {
        return s_Instance = s_Instance ?? new FlurryAnalytics();
    }

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, null, false);
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        if (isTimed)
        {
            _TimedEventStarts[eventName] = Time.time;
        }
        Print(eventName, parameters);
    }

    public void LogTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        LogEvent(eventName, parameters, true);
    }

    public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
        float start;
        if (_TimedEventStarts.TryGetValue(eventName, out start))
        {
            _TimedEventStarts.Remove(eventName);
            parameters["duration"] = (Time.time - start).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        }
        Print(eventName + " ended", parameters);
    }

    private static void Print(string eventName, Dictionary<string, string> parameters)
    {
        string text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray());
        Console.WriteLine(("Analytics: " + eventName + " " + text).TrimEnd());
    }
}
