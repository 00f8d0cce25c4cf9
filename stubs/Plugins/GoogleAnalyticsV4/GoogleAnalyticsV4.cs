// Stand-in for the GoogleAnalyticsV4 plug-in: an inert tracker component that sets its static instance on Awake.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    public string bundleVersion;

    private void Awake()
    {
        instance = this;
    }

    public void StartSession() { }
    public void StopSession() { }
    public void LogScreen(string title) { }
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { }
    public void SetAppLevelOptOut(bool optOut) { }
}
