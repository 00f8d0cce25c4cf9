/*
 * Tracks whether a day has passed since a timestamp kept in PlayerPrefs, and runs the once-a-day
 * reports at Start when it has. Awakened checks the elapsed time, sets IsNextDay and moves the
 * timestamp forward; it also subscribes to the game's session summary event. The session and
 * retention helpers reset PlayerPrefsAdapter counters or format values, and debugMode only adds
 * log lines.
 */
using System;
using UnityEngine;

public class GAHelper : Singleton<GAHelper>
{
    const string LAST_TIME_ONCE_DAY_REPORTED_KEY = "GA_HELPER_LAST_TIME_ONCE_DAY_REPORTED";

    public bool IsNextDay { get; set; }
    public bool wasEverReported => PlayerPrefs.HasKey(LAST_TIME_ONCE_DAY_REPORTED_KEY);
    /// <summary>
    /// Stored with DateTime.ToString and read back with DateTime.Parse, both of which use the
    /// current culture. When no value exists yet, the getter first writes the present time, so a
    /// first read returns about now.
    /// </summary>
    DateTime lastTimeOnceDayReported
    {
        get
        {
            if (!PlayerPrefs.HasKey(LAST_TIME_ONCE_DAY_REPORTED_KEY))
            {
                lastTimeOnceDayReported = DateTime.Now;
            }
            return DateTime.Parse(PlayerPrefs.GetString(LAST_TIME_ONCE_DAY_REPORTED_KEY));
        }
        set
        {
            PlayerPrefs.SetString(LAST_TIME_ONCE_DAY_REPORTED_KEY, value.ToString());
        }
    }

    [SerializeField]
    private bool debugMode;

    protected override void Awakened()
    {
        base.Awakened();

        GameManager.OnSessionSummary += OnSessionSummaryAction;
        CheckIfNextDay();
    }

    void Start()
    {
        TryReportOnceADay();
    }

    public void ReportFirstRunPrizeMachine(int coins)
    {
    }

    /// <summary>
    /// Clears the per-session play time and coin counters after optionally logging them.
    /// </summary>
    public void ReportOnceASession()
    {
        if (debugMode)
        {
            Debug.Log("GAHelper - ReportOnceASession");
            Debug.Log("GAHelper - GamePlayCoins: " + PlayerPrefsAdapter.GamePlayCoins);
            Debug.Log("GAHelper - GamePlayVideoCoins: " + PlayerPrefsAdapter.GamePlayVideoCoins);
        }
        PlayerPrefsAdapter.GamePlayTime = 0;
        PlayerPrefsAdapter.GamePlayCoins = 0;
        PlayerPrefsAdapter.GamePlayVideoCoins = 0;
    }

    public void ReportRetention(int days)
    {
        if (debugMode)
        {
            Debug.Log("GAHelper - ReportRetention: " + days);
        }

        var message = CommonMethods.GetCrimsonAnalyticsOrder(days);

    }

    /// <summary>
    /// Compares full 24-hour spans, not calendar days. With a stamp at 10:00 one day, a launch at
    /// 09:00 the next gives 0.96 days and no report, while a launch at 10:30 gives 1.02 and sets
    /// IsNextDay.
    /// </summary>
    void CheckIfNextDay()
    {
        if ((DateTime.Now - lastTimeOnceDayReported).TotalDays >= 1)
        {
            IsNextDay = true;
            lastTimeOnceDayReported = DateTime.Now;
        }
    }

    void TryReportOnceADay()
    {
        if (!wasEverReported)
        {
            lastTimeOnceDayReported = DateTime.Now;
        }
        if (IsNextDay)
        {
            ReportOnceADay();
        }
    }

    void ReportOnceADay()
    {
        if (debugMode)
        {
            Debug.Log("GAHelper - ReportOnceADay");
        }

        ReportPlayerRecord();
        ReportWorldUnlocked();
    }

    void ReportWorldUnlocked()
    {
        var worldsUnlocked = GlobalSettings.WorldExpolored;

    }

    void ReportPlayerRecord()
    {
        var distanceRecord = PlayerPrefsAdapter.RecordDistance;

    }

    void ReportPlayerDistance()
    {
        var distance = Singleton<SessionInfo>.Instance.SessionDistance;

    }

    void OnSessionSummaryAction()
    {
        if (!MultiplayerManager.GUIMultiplayerMode)
        {
            ReportPlayerDistance();
        }
    }

    #region ANALYTICS_HELPER_METHODS

    class Interval
    {
        public float min;
        public float max;
        public string stringInterval;

        public Interval(float value)
        {
            min = value;
            max = value;
            stringInterval = min.ToString();
        }

        public Interval(float min, float max)
        {
            this.min = min;
            this.max = max;
            this.stringInterval = min.ToString() + "-" + max.ToString();
        }
    }

    /// <summary>
    /// Bounds are inclusive and intervals are checked in order, so a value on a shared edge goes to
    /// the first match: 10 with 0-10 and 10-20 gives '0-10'. No match returns 'INVALID'.
    /// </summary>
    string GetStringInterval(Interval[] intervals, float value)
    {
        foreach (Interval interval in intervals)
        {
            if (value >= interval.min && value <= interval.max)
            {
                return interval.stringInterval;
            }
        }

        return "INVALID";
    }
    #endregion
}
