using UnityEngine;
using Xunit;

public class RankingTests : EngineTest
{
    private static IRanking StartServices()
    {
        var leaderboards = new[]
        {
            new LeaderboardCfg { leaderboardEnum = RCLeaderboard.BEST, leaderboardName = "Best", leaderboardId = "board_best" },
            new LeaderboardCfg { leaderboardEnum = RCLeaderboard.TOTAL, leaderboardName = "Total", leaderboardId = "board_total" }
        };
        return Add<RankingCloudAdapter>("RankingCloudAdapter", ("m_ANDROIDLeaderboardCfg", leaderboards),
            ("m_ANDROIDAchievementsCfg", new AchievementsCfg[0]), ("m_hiddenAchievements", new AchivementReveal[0])).p_rankingInstance;
    }

    [Fact]
    public void SubmittedScoreComesBackWithItsRankInThisRunAndTheNext()
    {
        IRanking ranking = StartServices();
        Headless.Frames(50);
        Assert.True(ranking.p_IsAuthenticated);
        Assert.Null(ranking.GetRankingData(RCLeaderboard.BEST));

        ranking.ReportScore(RCLeaderboard.BEST, 150);
        Headless.Frames(200);
        Assert.Equal(new RankingData(150, 1), ranking.GetRankingData(RCLeaderboard.BEST));

        Restart();
        ranking = StartServices();
        Headless.Frames(200);
        Assert.Equal(new RankingData(150, 1), ranking.GetRankingData(RCLeaderboard.BEST));
        Assert.Null(ranking.GetRankingData(RCLeaderboard.TOTAL));
    }
}
