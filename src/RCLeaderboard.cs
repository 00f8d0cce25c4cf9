/// <summary>
/// Chooses between two leaderboards, and LeaderboardCfg holds one of these values.
/// </summary>
public enum RCLeaderboard {
	BEST, TOTAL
}
