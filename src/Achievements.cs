/// <summary>
/// Turns game progress into achievements of the game-services account (RankingCloudAdapter's
/// IRanking). Unlocking one that is already unlocked does nothing there, so callers may repeat;
/// before the ranking service exists the calls are dropped.
/// </summary>
public static class Achievements
{
    /// <summary>
    /// Record distances, in distance markers, that unlock the champion tiers.
    /// </summary>
    private static readonly int[] recordThresholds = { 25, 50, 100, 200 };

    private static readonly RCAchievement[] recordAchievements =
    {
        RCAchievement.achievement_buddy_champion_1,
        RCAchievement.achievement_buddy_champion_2,
        RCAchievement.achievement_buddy_champion_3,
        RCAchievement.achievement_buddy_champion_4
    };

    private static readonly RCAchievement[] bundleAchievements =
    {
        RCAchievement.achievement_buddies_bundle_1,
        RCAchievement.achievement_buddies_bundle_2,
        RCAchievement.achievement_buddies_bundle_3
    };

    private static readonly RCAchievement[] freeGiftAchievements =
    {
        RCAchievement.achievement_freebie_collector_1,
        RCAchievement.achievement_freebie_collector_2,
        RCAchievement.achievement_freebie_collector_3
    };

    /// <summary>
    /// Unlocks every tier the saved record has reached; a record of 60 unlocks the first two.
    /// </summary>
    public static void UnlockRecordAchievement()
    {
        int record = PlayerPrefsAdapter.RecordDistance;
        for (int i = 0; i < recordThresholds.Length; i++)
        {
            if (record >= recordThresholds[i])
            {
                Unlock(recordAchievements[i]);
            }
        }
    }

    /// <summary>
    /// Bundle index 0 is the first bundle. Bundles past the last achievement have none.
    /// </summary>
    public static void UnlockBundleAchievement(int bundleIndex)
    {
        if (bundleIndex >= 0 && bundleIndex < bundleAchievements.Length)
        {
            Unlock(bundleAchievements[bundleIndex]);
        }
    }

    /// <summary>
    /// One step on each collector tier; each tier's step count is set on the service.
    /// </summary>
    public static void IncrementFreeGiftAchievement()
    {
        IRanking ranking = GetRanking();
        if (ranking == null)
        {
            return;
        }

        foreach (RCAchievement achievement in freeGiftAchievements)
        {
            ranking.AchievementIncrement(achievement, 1);
        }
    }

    private static void Unlock(RCAchievement achievement)
    {
        IRanking ranking = GetRanking();
        if (ranking != null)
        {
            ranking.AchievementUnlock(achievement);
        }
    }

    private static IRanking GetRanking()
    {
        RankingCloudAdapter adapter = Singleton<RankingCloudAdapter>.Instance;
        return adapter == null ? null : adapter.p_rankingInstance;
    }
}
