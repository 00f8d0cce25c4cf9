/*
 * Drives the menu's leaderboard panel. It switches between the logged-in and not-logged-in
 * templates, keeps the locally saved total and best distances in step with the cloud leaderboards,
 * and routes button clicks to the ranking service. It listens to the static events of
 * RankingCloudAdapter from Start until OnDestroy. Scores flow both ways. OnSynchronizeScore pushes
 * local values up when they beat the cloud, or always when forced. UpdateRanking pulls higher
 * cloud scores and valid ranks down into PlayerPrefsAdapter and then refreshes the templates.
 */
using UnityEngine;

public class RankingChoosedInMenu : MonoBehaviour, RefreshAble
{


    #region members

    [SerializeField]
    private GameObject notLogged;

    [SerializeField]
    private GameObject logged;

    /// <summary>
    /// Both are cached in Awake through the RefreshAble interface, and each is null if its object
    /// lacks the component.
    /// </summary>
    private RefreshAble notLoggedTemplate;
    private RefreshAble loggedTemplate;

    #endregion





    #region MonoBehaviour

    private void Awake()
    {
        notLoggedTemplate = notLogged.GetComponent<NotLoggedTemplate>();
        loggedTemplate = logged.GetComponent<LoggedTemplate>();
    }


    private void Start()
    {
        // Subscribed in Start, so the RankingCloudAdapter singleton's Awake has already run; these
        // handlers are removed when the menu is destroyed.
        RankingCloudAdapter.OnPlayerScoreUpdated += OnPlayerScoreUpdated;
        RankingCloudAdapter.OnAuthenticationChanged += OnAuthenticationChanged;
        RankingCloudAdapter.OnGCActivityWillShow += OnGCActivityWillShow;
        RankingCloudAdapter.OnScoreNeedSync += OnSynchronizeScore;
    }

    private void OnDestroy()
    {
        RankingCloudAdapter.OnPlayerScoreUpdated -= OnPlayerScoreUpdated;
        RankingCloudAdapter.OnAuthenticationChanged -= OnAuthenticationChanged;
        RankingCloudAdapter.OnGCActivityWillShow -= OnGCActivityWillShow;
        RankingCloudAdapter.OnScoreNeedSync -= OnSynchronizeScore;
    }

    #endregion


    #region RefreshAble implementation

    public void Refresh()
    {
        // The not-logged template refreshes on every call, but the logged one only after the
        // player has been logged in.
        if(Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_WasLoggedIn)
        {
            loggedTemplate.Refresh();
        }
        notLoggedTemplate.Refresh();
    }


    #endregion



    #region observers implementation

    private void OnPlayerScoreUpdated()
    {
        UpdateRanking();
    }


    private void OnAuthenticationChanged(bool isAuthenticated)
    {
        // Shows the template that matches the current authentication state before refreshing it.
        showRankingTemplate();
        Refresh();
    }


    private void OnGCActivityWillShow()
    {
        
    }


    public void OnSynchronizeScore(bool forceUpdate)
    {
        //nepouzivat priamo cez PlayerPrefs, ukladat na zariadenie + do cloudu, ktory  je zdrojom pravdy


        string previous = PlayerPrefsAdapter.PlayerAccount;
        // The stored account id is compared with the service's current player id to detect that
        // the account has changed.
        string current = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_playerId;

        // An empty stored account never counts as a change. A different non-empty one wipes the
        // local distances and ranks and uploads nothing. UpdateRanking then replaces the zeros
        // with any positive cloud scores of the new account.
        if(!previous.Equals(string.Empty) && current != previous)
        {
            //reset local data
            PlayerPrefsAdapter.TotalDistance = 0;
            PlayerPrefsAdapter.RecordDistance = 0;
            PlayerPrefsAdapter.RecordDistanceRank = 0;
            PlayerPrefsAdapter.TotalDistanceRank = 0;

            //prepisat pozici v rankingu a vykreslit
            UpdateRanking();
            return;
        }



        // Both values are read once, so the two forced reports use the same snapshot.
        int totalDist = PlayerPrefsAdapter.TotalDistance;
        int recordDist = PlayerPrefsAdapter.RecordDistance;
        IRanking ranking = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance;



        //force update values in cloud
        if (forceUpdate)
        {
            // A forced sync reports the total and the best without comparing them to the cloud values.
            ranking.ReportScore(RCLeaderboard.TOTAL, totalDist);
            ranking.ReportScore(RCLeaderboard.BEST, recordDist);

            return;
        }


        // An unforced sync uploads each value only when it beats the cloud score.
        SynchronizeTotal();
        SynchronizeBest();
    } 


    private void SynchronizeBest()
    {
        IRanking ranking = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance;
        int recordDistance = PlayerPrefsAdapter.RecordDistance;

        // GetRankingData returns a nullable value. When it is null nothing is reported, so in this
        // class a first score reaches the cloud only through a forced sync.
        if (ranking.GetRankingData(RCLeaderboard.BEST) != null)
        {
            // Example: with a cloud score of 500, a local 650 is reported, while a local 400
            // leaves the cloud unchanged, so this path never lowers the cloud best.
            if (ranking.GetRankingData(RCLeaderboard.BEST).Value.m_score < recordDistance)
            {
                ranking.ReportScore(RCLeaderboard.BEST, recordDistance);
            }
        }
    }


    /// <summary>
    /// Same rule as SynchronizeBest for the total distance.
    /// </summary>
    private void SynchronizeTotal()
    {
        IRanking ranking = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance;
        int totalDistance = PlayerPrefsAdapter.TotalDistance;

        if (ranking.GetRankingData(RCLeaderboard.TOTAL) != null)
        {
            if (ranking.GetRankingData(RCLeaderboard.TOTAL).Value.m_score < totalDistance)
            {
                ranking.ReportScore(RCLeaderboard.TOTAL, totalDistance);
            }
        }
    }

    private void UpdateRanking()
    {
        // The values are held as long so they can be compared with the cloud scores.
        // Convert.ToInt32 throws OverflowException when a cloud score above int.MaxValue is
        // written back.
        long recordDistance = PlayerPrefsAdapter.RecordDistance;
        long totalDistance = PlayerPrefsAdapter.TotalDistance;
        IRanking ranking = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance;

        if (ranking.GetRankingData(RCLeaderboard.TOTAL) != null)
        {
            // Only a higher cloud score replaces the local one: a cloud 1200 over a local 900
            // stores 1200, while a lower cloud score keeps 900.
            if (ranking.GetRankingData(RCLeaderboard.TOTAL).Value.m_score > totalDistance)
            {
                totalDistance = ranking.GetRankingData(RCLeaderboard.TOTAL).Value.m_score;
                PlayerPrefsAdapter.TotalDistance = System.Convert.ToInt32(totalDistance);
            }

            // A rank of -1 is skipped, so the last stored rank is kept.
            if (ranking.GetRankingData(RCLeaderboard.TOTAL).Value.m_rank != -1)
            {
                PlayerPrefsAdapter.TotalDistanceRank = ranking.GetRankingData(RCLeaderboard.TOTAL).Value.m_rank;
            }
        }

        if (ranking.GetRankingData(RCLeaderboard.BEST) != null)
        {
            if (ranking.GetRankingData(RCLeaderboard.BEST).Value.m_score > recordDistance)
            {
                recordDistance = ranking.GetRankingData(RCLeaderboard.BEST).Value.m_score;
                PlayerPrefsAdapter.RecordDistance = System.Convert.ToInt32(recordDistance);
            }

            if (ranking.GetRankingData(RCLeaderboard.BEST).Value.m_rank != -1)
            {
                PlayerPrefsAdapter.RecordDistanceRank = ranking.GetRankingData(RCLeaderboard.BEST).Value.m_rank;
            }
        }

        // Refresh runs even when neither leaderboard has data, and then redraws from the local
        // values.
        Refresh();
    }
    #endregion




    #region internal methods

    private void showRankingTemplate()
    {
        // Exactly one of the two templates is active, chosen by p_IsAuthenticated, whereas Refresh
        // and the buttons test p_WasLoggedIn.
        logged.SetActive(Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_IsAuthenticated);
        notLogged.SetActive(!Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_IsAuthenticated);
    }


    public void OnGameCenterButtonClick()
    {
        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.Login();
    }


    public void OnRankingButtonClick()
    {
        // Without an earlier login the click starts a login instead of opening the leaderboards,
        // and the user must click again afterwards. The three other buttons below follow the same
        // rule.
        if (!Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_WasLoggedIn)
        {
            Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.Login();
            return;
        }

        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.ShowLeaderboards();
    }


    public void OnAchievementsButtonClick()
    {
        if (!Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_WasLoggedIn)
        {
            Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.Login();
            return;
        }

        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.ShowAchievements();
    }

    public void OnTotalDistanceRankingClick()
    {
        if (!Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_WasLoggedIn)
        {
            Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.Login();
            return;
        }

        // Opens one leaderboard directly instead of the full list.
        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.ShowLeaderboards(RCLeaderboard.TOTAL);
    }

    public void OnRecordRankingDistanceClick()
    {
        if (!Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_WasLoggedIn)
        {
            Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.Login();
            return;
        }

        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.ShowLeaderboards(RCLeaderboard.BEST);
    }


    #endregion
}
