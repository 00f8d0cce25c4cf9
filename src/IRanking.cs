/// <summary>
/// Leaderboards, achievements and sign-in of the game-services account. Results come back by
/// SendMessage to the implementation's own GameObject (RankingCloudAdapter's).
/// </summary>
public interface IRanking
{
    bool p_IsAuthenticated { get; }
    bool p_WasLoggedIn { get; }
    string p_playerId { get; }

    void Init(LeaderboardCfg[] leaderboardsCfg, AchievementsCfg[] achievementsCfg, AchivementReveal[] hiddenAchievements);
    RankingData? GetRankingData(RCLeaderboard leaderboard);
    void Login();
    void ReportScore(RCLeaderboard leaderboard, long score);
    void ShowLeaderboards();
    void ShowLeaderboards(RCLeaderboard leaderboard);
    void UpdateRankings();
    void ShowAchievements();
    void AchievementIncrement(RCAchievement achievement, int numsteps);
    void AchievementUnlock(RCAchievement achievement);
    void AchievementReveal(RCAchievement achievement);
    void CheckAchievementNeedReveal();
}
