/*
 * Pairs an RCLeaderboard value with a name and an id string, and is marked Serializable so Unity
 * can store it.
 */
using System;
using UnityEngine;

[Serializable]
public struct LeaderboardCfg {
	public RCLeaderboard leaderboardEnum;
	public string leaderboardName;
	public string leaderboardId;
}
