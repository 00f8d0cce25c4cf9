/*
 * Serializable pair naming a trigger RCAchievement and the RCAchievement to reveal with it.
 */
using System;
using UnityEngine;

[Serializable]
public struct AchivementReveal
{
    public RCAchievement achivementTrigger;
    public RCAchievement achivementToReveal;
}
