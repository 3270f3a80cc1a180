// Stand-in for the Google Analytics v3 plug-in (an analytics service, a MonoBehaviour in the boot scene):
// each hit is kept, as its text, in Hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>The hits sent, oldest first.</summary>
    public readonly List<string> Hits = new List<string>();

    public void StartSession() { Hits.Add("session start"); }
    public void LogScreen(string title) { Hits.Add("screen " + title); }
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hits.Add("event " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
