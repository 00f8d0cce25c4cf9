/*
 * Serializable pair, shown in the Inspector, linking an RCAchievement value to its achievement id
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public struct AchievementsCfg
{
    public RCAchievement achievementEnum;
    public string achievementId;
}
