/*
 * Holds one leaderboard score together with the player's rank on it.
 */
using UnityEngine;



public struct RankingData
{
	public long m_score;
	public int m_rank;
	public RankingData(long score, int rank)
	{
		m_score = score;
		m_rank = rank;
	}
}
