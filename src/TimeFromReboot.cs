using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wait ranges of one TimeFromReboot, in minutes: one for after the offer was taken, one for after
/// it was skipped.
/// </summary>
public struct TimeFromRebootSettings
{
    public float minTimeToCountWhenApply;
    public float maxTimeToCountWhenApply;
    public float minTimeToCountWhenSkipped;
    public float maxTimeToCountWhenSkipped;
}

/// <summary>
/// Countdown to the next offer, on the same object as the offer. It is measured on the device's
/// uptime clock, so moving the date does not shorten it, and its start and length are kept in
/// PlayerPrefs, so it goes on across runs. After a reboot the uptime starts again from zero and
/// only the time since the reboot counts. With nothing saved the offer is ready.
/// </summary>
public class TimeFromReboot : MonoBehaviour
{
    /// <summary>
    /// Names the remote-config settings and the saved timer, e.g. "VideoGift"; each timer needs
    /// its own.
    /// </summary>
    [SerializeField] private string key;

    private Text timeText;

    private string StartKey { get { return key + "-TimeFromRebootStart"; } }
    private string WaitKey { get { return key + "-TimeFromRebootWait"; } }

    public bool IsCountingDone
    {
        get { return GetSecondsLeft() <= 0f; }
    }

    public void SetTimeText(Text text)
    {
        timeText = text;
        RefreshText();
    }

    /// <summary>
    /// Also writes the time left into the label at once, so an offer that opens shows it without
    /// waiting for the next frame.
    /// </summary>
    public bool IsReady()
    {
        RefreshText();
        return IsCountingDone;
    }

    /// <summary>
    /// Starts a new wait from now, picked in the range for a taken (true) or skipped (false) offer.
    /// </summary>
    public void ChooseNewTime(bool applied)
    {
        TimeFromRebootSettings settings = GTMParameters.GetTimeFromRebootSettings(key);
        float minutes = applied
            ? UnityEngine.Random.Range(settings.minTimeToCountWhenApply, settings.maxTimeToCountWhenApply)
            : UnityEngine.Random.Range(settings.minTimeToCountWhenSkipped, settings.maxTimeToCountWhenSkipped);

        PlayerPrefs.SetString(StartKey, GetUptime().ToString());
        PlayerPrefs.SetFloat(WaitKey, minutes * 60f);
        RefreshText();
    }

    private void Update()
    {
        RefreshText();
    }

    /// <summary>
    /// Minutes and seconds left, rounded up: 90.2 s shows as 01:31.
    /// </summary>
    private void RefreshText()
    {
        if (timeText == null)
        {
            return;
        }

        int seconds = Mathf.CeilToInt(Mathf.Max(GetSecondsLeft(), 0f));
        timeText.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    private float GetSecondsLeft()
    {
        long start;
        if (!long.TryParse(PlayerPrefs.GetString(StartKey, string.Empty), out start))
        {
            return 0f;
        }

        long now = GetUptime();
        // A saved start later than the uptime means the device has restarted since.
        long elapsed = now >= start ? now - start : now;
        return PlayerPrefs.GetFloat(WaitKey, 0f) - elapsed / 1000f;
    }

    /// <summary>
    /// Milliseconds since the device started; stands in for Android's uptime clock.
    /// </summary>
    private static long GetUptime()
    {
        return Environment.TickCount64;
    }
}
