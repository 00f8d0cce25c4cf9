/*
 * Tracks play time and reports session and retention events through GAHelper. A coroutine runs
 * every second, stamping LastTimeOnline and adding one to both gameplay-second counters. Regaining
 * focus at least TIMEOUT_SESSION minutes after that stamp counts as a new session. At startup it
 * stores the install time once, then reports each retention day crossed since the last report.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// For reporting and counting session length and retention length
/// </summary>
public class TimeCounterAndReporter : MonoBehaviour {

    private DateTime LastTimeOnline
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString(TIME_COUNTER_LAST_TIME_ONLINE, DateTime.Now.ToString()));
        }
        set
        {
            PlayerPrefs.SetString(TIME_COUNTER_LAST_TIME_ONLINE, value.ToString());
        }
    }
    // Can be a little longer than in reality. We report retention only online
    private DateTime LastTimeReportedRetention
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString(TIME_COUNTER_LAST_TIME_REPORTED_RETENTION, new DateTime(2016,1,1).ToString()));
        }
        set
        {
            PlayerPrefs.SetString(TIME_COUNTER_LAST_TIME_REPORTED_RETENTION, value.ToString());
        }
    }
    
    private const string TIME_COUNTER_LAST_TIME_ONLINE = "TIME_COUNTER_LAST_TIME_ONLINE";
    private const string TIME_COUNTER_LAST_TIME_REPORTED_RETENTION = "TIME_COUNTER_LAST_TIME_REPORTED_RETENTION";
    /// <summary>
    /// Measured in minutes, compared against TotalMinutes.
    /// </summary>
    private const int TIMEOUT_SESSION = 5;

    void Start()
    {
        // This must run before ReportRetention, which reads InstallTime.
        PlayerPrefsAdapter.InstallTime = DateTime.Now;
        StartCoroutine(CounterCoroutine());
        ReportRetention();
    }

    void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            if ( (DateTime.Now - LastTimeOnline).TotalMinutes >= TIMEOUT_SESSION )
            {
                LastTimeOnline = DateTime.Now;
                Singleton<GAHelper>.Instance.ReportOnceASession();
            }
        }
    }

    private void ReportRetention()
    {
        // Example: installed three days ago and last reported one day after install, so the last
        // gap is 1 and the current gap is 3, which reports days 2 and 3. On the first run the
        // stored default date lies before the install, the last gap is negative, and day 0 is
        // reported.
        TimeSpan lastTimeFromInstall = LastTimeReportedRetention - PlayerPrefsAdapter.InstallTime;
        TimeSpan timeFromInstall = DateTime.Now - PlayerPrefsAdapter.InstallTime;
        int[] retentionDays = new int[] { 0, 1, 2, 3, 5, 7, 10, 14 };

        foreach (int day in retentionDays)
        {
            // 'Day' has to be greater than LastTimeReportedRetention, but less than current time
            if (lastTimeFromInstall.Days < day && timeFromInstall.Days >= day)
            {
                Singleton<GAHelper>.Instance.ReportRetention(day);
            }
        }

        LastTimeReportedRetention = DateTime.Now;
    }

    IEnumerator CounterCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            LastTimeOnline = DateTime.Now;
            PlayerPrefsAdapter.GamePlayTime++;
            PlayerPrefsAdapter.TotalGamePlayTime++;
        }
    }

}
