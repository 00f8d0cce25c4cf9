/*
 * Simulates a leaderboard and achievement service offline: requests go through the base command
 * queue, and the queued handlers fake results after short delays. Scores are kept per leaderboard
 * enum in m_leaderboards and also written to PlayerPrefs under "score"+id and "rank"+id, so
 * UpdateRank can reload them later. Init must run before any other call, because it builds the
 * mappings and the dictionary that every lookup uses. Results reach the rest of the game only
 * through SendMessage on this GameObject, such as PlayerScoreUpdated after a rankings refresh.
 * Achievement calls skip the queue and go straight to GooglePlayManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using SA.Android.GMS.Games;
using UnityEngine;

public class DummyRanking : PlayQueueCommand, IRanking {
    bool m_isAuthenticated;
    /// <summary>
    /// Counts reported scores whose queued submission has not run yet, so a burst of reports ends
    /// in a single rankings refresh.
    /// </summary>
    int m_reportScoreCounter;
    /// <summary>
    /// A null value means no score is known yet for that leaderboard; SubmitScore or UpdateRank
    /// fills it in.
    /// </summary>
    Dictionary<RCLeaderboard, RankingData?> m_leaderboards;
    List<LeaderboardCfg> m_leaderboardMapping;
    List<AchievementsCfg> m_achievementMapping;
    List<AchivementReveal> m_hiddenAchievements;

    public bool p_IsAuthenticated {
        get {
            return m_isAuthenticated;
        }
    }
    public bool p_WasLoggedIn {
        // Only the presence of the key counts, not its stored value.
        get { return PlayerPrefs.HasKey("__SocialLogged"); }
        set {
            if (value) {
                PlayerPrefs.SetInt("__SocialLogged", 1);
            } else {
                PlayerPrefs.DeleteKey("__SocialLogged");
            }
        }
    }

    public string p_playerId {
        get { return "playerid1";  }
    }

    public void Init(LeaderboardCfg[] leaderboardsCfg, AchievementsCfg[] achievementsCfg, AchivementReveal[] hiddenAchievements) {
        m_leaderboardMapping = leaderboardsCfg.ToList();
        m_achievementMapping = achievementsCfg.ToList();
        m_hiddenAchievements = hiddenAchievements.ToList();

        //rankingData
        m_leaderboards = new Dictionary<RCLeaderboard, RankingData?>();
        foreach (var cfg in leaderboardsCfg) {
            // Add throws if two configs share the same leaderboard enum.
            m_leaderboards.Add(cfg.leaderboardEnum, null);
        }
    }

    public void Login() {
        // LoginShow is sent up front only for a first-time login; returning players connect
        // without it.
        if (!p_WasLoggedIn) {
            base.SendMessage("LoginShow", SendMessageOptions.RequireReceiver);
        }
        QueueMethod(CommandType.Login, null, null, null);
    }

    public void ReportScore(RCLeaderboard leaderboard, long score) {
        if (p_IsAuthenticated) {
            ++m_reportScoreCounter;
            // Cancelling the pending refresh lets a burst of reports end in one update, which
            // QSubmitScore schedules when the counter drains to zero.
            if (this.IsInvoking("UpdateLeaderboardsScore")) {
                this.CancelInvoke("UpdateLeaderboardsScore");
            }
            // First throws if the enum has no entry in the mapping given to Init; the same holds
            // for the other mapping lookups below.
            QueueMethod(CommandType.ReportScore, m_leaderboardMapping.First(v => v.leaderboardEnum == leaderboard).leaderboardId, score.ToString(), null);
        }
    }

    public void ShowLeaderboards() {
        if (p_IsAuthenticated) {
            base.SendMessage("LeaderboardShown", SendMessageOptions.RequireReceiver);
            QueueMethod(CommandType.ShowLeaderboards, null, null, null);
        }
    }

    public void ShowLeaderboards(RCLeaderboard leaderboard) {
        if (p_IsAuthenticated) {
            base.SendMessage("LeaderboardShown", SendMessageOptions.RequireReceiver);
            QueueMethod(CommandType.ShowLeaderboards, m_leaderboardMapping.First(v => v.leaderboardEnum == leaderboard).leaderboardName, null, null);
        }
    }

    public void UpdateRankings() {
        if (p_IsAuthenticated) {
            QueueMethod(CommandType.UpdateRankings, null, null, null);
        }
    }

    public RankingData? GetRankingData(RCLeaderboard leaderboard) {
        // Returns null until a score for this leaderboard has been submitted or reloaded; throws
        // for an enum that was not given to Init.
        return m_leaderboards[leaderboard];
    }

    public void ShowAchievements() {
        if (p_IsAuthenticated) {
            // Only the message is sent; no command is queued for achievements.
            base.SendMessage("LeaderboardShown", SendMessageOptions.RequireReceiver);
        }
    }

    public void AchievementIncrement(RCAchievement achievement, int numsteps) {
        // Zero or negative step counts are ignored.
        if (p_IsAuthenticated && numsteps > 0) {
            var achievementId = m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementId, numsteps);
        }
    }

    public void AchievementUnlock(RCAchievement achievement) {
        if (p_IsAuthenticated) {
            var achievementId = m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementId);
        }
    }

    public void AchievementReveal(RCAchievement achievement) {
        if (p_IsAuthenticated) {
            var achievementId = m_achievementMapping.First(v => v.achievementEnum == achievement).achievementId;
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.RevealAchievementById(achievementId);
        }
    }

    public void CheckAchievementNeedReveal() {
    }

    #region Send To Queue
    //these methods are used to send code trough the queue and centralize it for all of plugins
    protected override void QConnect() {
        // A first login also asks receivers to synchronize scores and achievements; later logins
        // instead queue a rankings refresh to reload the stored values.
        if (!p_WasLoggedIn) {
            p_WasLoggedIn = true;
            m_isAuthenticated = true;
            base.SendMessage("LoginShow", SendMessageOptions.RequireReceiver);
            base.SendMessage("SynchronizeScore", true, SendMessageOptions.RequireReceiver);
            base.SendMessage("SynchronizeAchievement", true, SendMessageOptions.RequireReceiver);
            base.SendMessage("LoginStateChanged", true, SendMessageOptions.RequireReceiver);
        } else {
            p_WasLoggedIn = true;
            m_isAuthenticated = true;
            base.SendMessage("LoginStateChanged", true, SendMessageOptions.RequireReceiver);
            QueueMethod(CommandType.UpdateRankings, null, null, null);
        }
    }

    private void Bridge_OnApplicationPause(bool paused) {
    }

    protected override void QSubmitScore(string leaderboardId, long scores) {
        // Example: two ReportScore calls raise the counter to 2; the first submission drops it to
        // 1 and schedules nothing, the second drops it to 0 and refreshes after one second.
        --m_reportScoreCounter;
        StartCoroutine(SubmitScore(leaderboardId, scores));

        //Update rankings only on the last score submitted
        if (m_reportScoreCounter == 0) {
            this.Invoke("UpdateLeaderboardsScore", 1f);
        }
    }


    /// <summary>
    /// Records the better of the stored and new score after a 0.7 second delay, together with a
    /// random rank.
    /// </summary>
    System.Collections.IEnumerator SubmitScore(string leaderboardId, long score) {
        yield return new WaitForSeconds(0.7f);

        foreach (var cfg in m_leaderboardMapping) {
            if (leaderboardId.Equals(cfg.leaderboardId)) {
                var enumCfg = cfg.leaderboardEnum;
                // -1 stands for no score, so any non-negative score replaces it; with 50 stored, a
                // new 30 keeps 50 and a new 80 keeps 80.
                var currScore = m_leaderboards[enumCfg] == null ? -1 : m_leaderboards[enumCfg].Value.m_score;
                var targetScore = score > currScore ? score : currScore;
                // Range with int arguments excludes the upper bound, so the rank is 1 to 9.
                int rank = UnityEngine.Random.Range(1, 10);
                m_leaderboards[enumCfg] = new RankingData(targetScore, rank);
                // Persisted so that UpdateRank can restore these values in a later session.
                PlayerPrefs.SetInt("rank" + leaderboardId, rank);
                PlayerPrefs.SetInt("score" + leaderboardId, (int)targetScore);
            }
        }
    }

    private void UpdateLeaderboardsScore() {
        QueueMethod(CommandType.UpdateRankings, null, null, null);
    }

    protected override void QShowLeaderboard(string leaderboardId) {
        base.SendMessage("LoginShow", SendMessageOptions.RequireReceiver);
    }

    protected override void QShowLeaderboardsUI() {
        base.SendMessage("LoginShow", SendMessageOptions.RequireReceiver);
    }

    protected override void QUpdateRankings() {
        // Each call schedules another UpdateRank, unlike QUpdateRanking, which skips scheduling
        // while one is already pending.
        this.Invoke("UpdateRank", 1.5f);
    }

    private void UpdateRank() {
        foreach (var cfg in m_leaderboardMapping) {
            var leaderboardId = cfg.leaderboardId;
            // Leaderboards with no stored rank keep their current entry, which stays null if it
            // was never filled.
            if (PlayerPrefs.HasKey("rank" + leaderboardId)) {
                var leaderboardEnum = cfg.leaderboardEnum;
                m_leaderboards[leaderboardEnum] = new RankingData(PlayerPrefs.GetInt("score" + leaderboardId, 0), PlayerPrefs.GetInt("rank" + leaderboardId, 0));
            }
        }
        // Sent even when no leaderboard had stored values.
        base.SendMessage("PlayerScoreUpdated", SendMessageOptions.RequireReceiver);
    }

    protected override void QShowAchievements() {
        base.SendMessage("LoginShow", SendMessageOptions.RequireReceiver);
    }

    protected override void QUpdateRanking(string leaderboardId) {
        if (!this.IsInvoking("UpdateRank")) {
            this.Invoke("UpdateRank", 1.5f);
        }
    }

    protected override void QAchievementIncrement(string achievementId, int numSteps) {
        //nothing
    }

    protected override void QAchievementUnlock(string achievementId) {
        //nothing
    }

    protected override void QAchievementReveal(string achievementId) {
        //nothing
    }

    protected override void QLoadAchievements() {
        //nothing
    }
    #endregion
}
