/*
 * Connects the game to Google Play leaderboards and achievements through the GooglePlayConnection
 * and GooglePlayManager singletons. Public calls map game enums to service ids from the lists
 * given to Init and add commands to the rate-limited base queue, which later calls the Q*
 * overrides that make the service requests. Handlers subscribed in OnEnable track authentication
 * and cache ranking data, and SendMessage passes results to other components on the same
 * GameObject. Init must run before any leaderboard or achievement call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Animation;
using SA.Common.Pattern;
using UnityEngine;
    
public class GooglePlay : PlayQueueCommand, IRanking
{  

    /// <summary>
    /// Last loaded score and rank per leaderboard; the value stays null until a ranked score has
    /// been loaded for that board.
    /// </summary>
    private Dictionary<RCLeaderboard, RankingData?> m_leaderboards;
    /// <summary>
    /// Looked up with First, so a leaderboard enum missing here throws InvalidOperationException;
    /// the achievement mapping behaves the same way.
    /// </summary>
    private List<LeaderboardCfg> m_leaderboardMapping;
    private List<AchievementsCfg> m_achievementMapping;
    private List<AchivementReveal> m_hiddenAchievements;
    private bool m_isAuthenticated;
    /// <summary>
    /// Score reports still waiting for their submit callback; rankings are refreshed only when
    /// OnScoreSubmitted counts this back to zero.
    /// </summary>
    private int m_reportScoreCounter;
    /// <summary>
    /// While true, the next successful login refreshes all leaderboards. It starts true so that a
    /// returning player's first login in each session refreshes, and a failed authentication sets
    /// it again.
    /// </summary>
    private bool m_mustUpdateGooglePlayServicesAfterLogin = true;

    public bool p_IsAuthenticated  {
        get
        {
            return m_isAuthenticated && SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsAPIConnectedTelreNex;
        }
    }

    /// <summary>
    /// Only the presence of the PlayerPrefs key counts, so the value survives restarts; setting
    /// false deletes the key.
    /// </summary>
    public bool p_WasLoggedIn {
        get{
            return PlayerPrefs.HasKey("__SocialLogged");
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("__SocialLogged",1);
            else
                PlayerPrefs.DeleteKey("__SocialLogged");
        }
    }
    public string p_playerId {
        get {return SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.playerId;}
    }

    /// <summary>
    /// Each leaderboardEnum must be unique, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void Init(LeaderboardCfg[] leaderboardsCfg, AchievementsCfg[] achievementsCfg, AchivementReveal[] hiddenAchievements)
    {
        m_leaderboardMapping = leaderboardsCfg.ToList();
        m_achievementMapping = achievementsCfg.ToList();
        m_hiddenAchievements = hiddenAchievements.ToList();
        m_leaderboards = new Dictionary<RCLeaderboard, RankingData?>();
        foreach (var cfg in leaderboardsCfg)
        {
            m_leaderboards.Add(cfg.leaderboardEnum, null);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a board that was not given to Init.
    /// </summary>
    public RankingData? GetRankingData(RCLeaderboard leaderboard)
    {
        return m_leaderboards [leaderboard];
    }


    public void Login()
    {
        QueueMethod(CommandType.Login);
    }

    /// <summary>
    /// Reports made while not authenticated are dropped, not queued.
    /// </summary>
    public void ReportScore(RCLeaderboard leaderboard, long score)
    {
        if(p_IsAuthenticated)
        {
            m_reportScoreCounter++;
            // A burst of reports leads to one refresh after the last report is acknowledged: two
            // reports raise the counter to 2, the first callback lowers it to 1 with no refresh,
            // and the second lowers it to 0, which schedules the refresh 0.8 s later.
            if (IsInvoking("UpdateLeaderboardsScore"))
            {
                CancelInvoke("UpdateLeaderboardsScore");
                
            }
            LeaderboardCfg mapEntry =  m_leaderboardMapping.First(v => v.leaderboardEnum == leaderboard);
            QueueMethod(CommandType.ReportScore, mapEntry.leaderboardId, score.ToString());
        }
    }

    /// <summary>
    /// The null first parameter makes the dispatcher call QShowLeaderboardsUI instead of
    /// QShowLeaderboard.
    /// </summary>
    public void ShowLeaderboards()
    {
        QueueMethod(CommandType.ShowLeaderboards);
    }

    public void ShowLeaderboards(RCLeaderboard leaderboard)
    {
        LeaderboardCfg mapEntry =  m_leaderboardMapping.First(v => v.leaderboardEnum == leaderboard);
        QueueMethod(CommandType.ShowLeaderboards, mapEntry.leaderboardId);
    }

    /// <summary>
    /// Refreshes go through one UpdateRanking command per board; this class never queues the
    /// UpdateRankings command type.
    /// </summary>
    public void UpdateRankings()
    {
        if(p_IsAuthenticated)
            UpdateLeaderboardsScore();
    }

    public void ShowAchievements()
    {
        QueueMethod(CommandType.ShowAchievements);
    }

    /// <summary>
    /// The login prompt message is sent only when PlayerPrefs records no earlier login.
    /// </summary>
    protected override void QConnect()
    {
        if (!p_WasLoggedIn)
            SendMessage("LoginShow");
        SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
    }

    protected override void QSubmitScore(string leaderboardId, long scores)
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderboardId, scores, string.Empty);
    }

    protected override void QShowLeaderboard(string leaderboardId)
    {
        SendMessage("LeaderboardShown");
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(leaderboardId);
    }

    protected override void QShowLeaderboardsUI()
    {
        SendMessage("LeaderboardShown");
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
    }

    protected override void QUpdateRankings()
    {
        Debug.LogError("Shouldn be called");
    }
    protected override void QUpdateRanking(string leaderboardId)
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadPlayerCenteredScores(leaderboardId, GPBoardTimeSpan.TIME_SPAN_ALL_TIME, GPCollectionType.GLOBAL, 1);
    }

    protected override void QShowAchievements()
    {
        SendMessage("LeaderboardShown");
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    protected override void QAchievementIncrement(string achievementId, int numSteps)
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementId, numSteps);
    }

    protected override void QAchievementUnlock(string achievementId)
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementId);
    }

    protected override void QAchievementReveal(string achievementId)
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.RevealAchievementById(achievementId);
    }

    protected override void QLoadAchievements()
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadAchievements();
    }

    /// <summary>
    /// Queued only while authenticated, for a positive step count, on an achievement the manager
    /// knows and holds in the revealed state, so hidden and unlocked achievements are skipped.
    /// </summary>
    public void AchievementIncrement(RCAchievement achievement, int numsteps)
    {
        if (p_IsAuthenticated && numsteps > 0)
        {
            string achievementId =  m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            GPAchievement achiev = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
            if(achiev != null && achiev.State == GPAchievementState.STATE_REVEALED)
                QueueMethod(CommandType.AchievementIncrement,achievementId, numsteps.ToString());
        }
    }

    public void AchievementUnlock(RCAchievement achievement)
    {
        if (p_IsAuthenticated)
        {
            string achievementId =  m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            GPAchievement achiev = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
            if(achiev != null && !isUnlocked(achievement) && achiev.State == GPAchievementState.STATE_REVEALED)
                QueueMethod(CommandType.AchievementUnlock,achievementId);
        }
    }

    public void AchievementReveal(RCAchievement achievement)
    {
        if (p_IsAuthenticated)
        {
            string achievementId =  m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            GPAchievement achiev = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
            if(achiev != null && achiev.State == GPAchievementState.STATE_HIDDEN)
                QueueMethod(CommandType.AchievementReveal, achievementId);

        }
    }

    /// <summary>
    /// Runs only once the manager holds achievements. A target whose trigger is unlocked goes to
    /// AchievementReveal, which still requires authentication and a hidden state.
    /// </summary>
    public void CheckAchievementNeedReveal()
    {
        if(SA.Common.Pattern.Singleton<GooglePlayManager>.Instance == null)
            return;
            else if(SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.Achievements.Count <=0)
                return;

        foreach(var achievement in m_hiddenAchievements)
        {

            if( isUnlocked(achievement.achivementTrigger) && !isUnlocked(achievement.achivementToReveal) )
                
                AchievementReveal(achievement.achivementToReveal);
        }
    }



    private bool isUnlocked (RCAchievement achievement)
    {
        string achievementId =  m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
        GPAchievement achiev = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
        return achiev.State == GPAchievementState.STATE_UNLOCKED;
    }
    
    /// <summary>
    /// Unity calls this instead of the base method, hence the explicit base call. The events are
    /// static, so every subscription must be removed in OnDisable or handlers would pile up across
    /// re-enables.
    /// </summary>
    void OnEnable() {
        base.OnEnable();
        GooglePlayConnection.ActionPlayerConnected += PlayAuthenticationSuccess;
        GooglePlayConnection.ActionPlayerDisconnected += AuthenticationFailedEvent;
        GooglePlayConnection.ActionConnectionStateChanged += OnConnectionStateChanged;
        GooglePlayManager.ActionScoreSubmited += OnScoreSubmitted;
        GooglePlayManager.ActionLeaderboardsLoaded += OnPlayerScoreUpdated;
        GooglePlayManager.ActionAchievementsLoaded += OnAchievementLoaded;
        GooglePlayManager.ActionScoresListLoaded += OnPlayerScoreUpdated;

    }

    void OnDisable() {
        base.OnDisable();
        GooglePlayConnection.ActionPlayerConnected -= PlayAuthenticationSuccess;
        GooglePlayConnection.ActionPlayerDisconnected -= AuthenticationFailedEvent;
        GooglePlayConnection.ActionConnectionStateChanged -= OnConnectionStateChanged;
        GooglePlayManager.ActionScoreSubmited -= OnScoreSubmitted;
        GooglePlayManager.ActionLeaderboardsLoaded -= OnPlayerScoreUpdated;
        GooglePlayManager.ActionAchievementsLoaded -= OnAchievementLoaded;
        GooglePlayManager.ActionScoresListLoaded -= OnPlayerScoreUpdated;
    }

    private void OnConnectionStateChanged(GPConnectionState gpGameState) {
        Debug.Log("connection changed " + gpGameState);
        if(gpGameState == GPConnectionState.STATE_DISCONNECTED) {
            m_isAuthenticated = false;
        }
    }
    
    /// <summary>
    /// The first login recorded on this device synchronizes scores and achievements by message and
    /// skips the refresh. Later logins refresh only while m_mustUpdateGooglePlayServicesAfterLogin
    /// is set, and clearing it stops a reconnect after a plain disconnect from refreshing again.
    /// Achievements load after every login, and their load event drives the reveal check.
    /// </summary>
    private void PlayAuthenticationSuccess() {
        m_isAuthenticated = true;
        Debug.Log("AUTHENTICATION SUCCESS");

        if(!p_WasLoggedIn)
        {
            p_WasLoggedIn = true;
            SendMessage("SynchronizeScore", true);
            SendMessage("SynchronizeAchievement", true);
            //If the first time, don't need to update after login
            m_mustUpdateGooglePlayServicesAfterLogin = false;
        }
        SendMessage("LoginStateChanged", true);
        if(m_mustUpdateGooglePlayServicesAfterLogin)
            UpdateLeaderboardsScore();
        QueueMethod(CommandType.LoadAchievements);
        m_mustUpdateGooglePlayServicesAfterLogin = false;
    }


    /// <summary>
    /// Also called by name through Invoke, IsInvoking and CancelInvoke, so renaming it breaks those
    /// calls.
    /// </summary>
    private void UpdateLeaderboardsScore()
    {
        foreach (var leaderInfo in m_leaderboardMapping) 
        {
            QueueMethod(CommandType.UpdateRanking, leaderInfo.leaderboardId);
        }
    }
    
    /// <summary>
    /// Deleting the login record makes the next connect show the login prompt and makes the next
    /// success take the first-login path.
    /// </summary>
    private void AuthenticationFailedEvent() {
        m_mustUpdateGooglePlayServicesAfterLogin = true;
        m_isAuthenticated = false;
        p_WasLoggedIn = false;
        Debug.Log("AUTHENTICATION FAILED");
        SendMessage("LoginStateChanged",false);
        SendMessage("PlayerScoreUpdated");
    }
    
    /// <summary>
    /// Both leaderboard loads and score-list loads arrive here. Data is cached only when the rank
    /// is not -1, so an unranked result keeps the earlier data.
    /// </summary>
    private void OnPlayerScoreUpdated(GooglePlayResult gpResult) {
        Debug.Log("VVVV OnPlayerScoreUpdated");
        GPScore score = null ;
        foreach (var leaderInfo in m_leaderboardMapping)
        {
            string leaderboardId = leaderInfo.leaderboardId;
            RCLeaderboard leaderEnum = leaderInfo.leaderboardEnum;
            if(SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetLeaderBoard(leaderboardId) != null)
            {          
                if((score = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetLeaderBoard(leaderboardId).GetCurrentPlayerScore(GPBoardTimeSpan.TIME_SPAN_ALL_TIME, GPCollectionType.GLOBAL)) !=null)
                {
                    Debug.Log("VVVV" + score + " : " + leaderboardId);
                    if( score.Rank != -1)
                    {
                        m_leaderboards[leaderEnum] = new RankingData(score.LongScore, score.Rank);
                    }

                    // Callbacks within 1.5 s of the first one share a single PlayerScoreUpdated
                    // message; for example, three board loads in quick succession produce one
                    // notification.
                    if(!IsInvoking("ScoreUpdatedNotify"))
                    {
                        Invoke ("ScoreUpdatedNotify",1.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts down on every submit callback, whatever its result.
    /// </summary>
    private void OnScoreSubmitted(GP_LeaderboardResult gpResult)
    {
        m_reportScoreCounter--;
        if(m_reportScoreCounter == 0)
        {
            Invoke("UpdateLeaderboardsScore", 0.8f);
        }
    }

    private void ScoreUpdatedNotify()
    {
        SendMessage("PlayerScoreUpdated");
    }

    private void OnAchievementUpdated(GP_AchievementResult gpResult)
    {
        SendMessage("OnAchievementsUpdated");
    }

    /// <summary>
    /// Because this goes through SendMessage, this class's own CheckAchievementNeedReveal runs,
    /// along with any method of the same name on other components of the GameObject.
    /// </summary>
    private void OnAchievementLoaded(GooglePlayResult googlePlayResult)
    {
        SendMessage("CheckAchievementNeedReveal");
    }

}
