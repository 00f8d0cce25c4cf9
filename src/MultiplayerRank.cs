/*
 * Tracks the player's multiplayer standing as a level plus a rank within that level, both
 * one-based, stored with the points in CustomPrefs. Each level matches a store bundle: rankInfos
 * needs one entry per bundle, with a shape sprite and one points threshold per item in that
 * bundle, and SelfCheck logs an error on Awake when these counts differ. AddPoints adds the points
 * and promotes the rank or level when a threshold is reached. It then raises the static events and
 * saves. The events are raised again when a new save is loaded.
 */
using System;
using UnityEngine;

public class MultiplayerRank : MonoBehaviour
{

    /// <summary>
    /// Both events start as empty delegates, so they can be invoked without a null check.
    /// </summary>
    public static Action OnRankChanged = () => {};

    public static Action OnRankPointsChanged = () => {};
    [Serializable]
    public class RankInfo
    {
        public Sprite shape;
        public int[] requiredPoints;
    }

    [SerializeField]
    private RankInfo[] rankInfos;

    void Awake()
    {
        SelfCheck();

        SaveLoadManager.OnNewSaveLoaded += Refresh;
    }

    void OnDestroy()
    {
        SaveLoadManager.OnNewSaveLoaded -= Refresh;
    }

    private void Refresh()
    {
        OnRankPointsChanged();
        OnRankChanged();
    }

    private void SelfCheck()
    {
        if (rankInfos.Length == Singleton<StoreDB>.Instance.GetBoundles().Length)
        {
            int i = 0;
            foreach(var rankInfo in rankInfos)
            {
                if(rankInfo.requiredPoints.Length != Singleton<StoreDB>.Instance.GetItemsCountInBoundles(i, true))
                {
                    Debug.LogError("MultiplayerRank - incorrect points table length in RankInfo " + i);
                }
                i++;
            }
        } else
        {
            Debug.LogError("MultiplayerRank - incorrect RankInfo length");
        }
    }

    int GetMaxRank()
    {
        // The number of ranks in the current level is the item count of the matching bundle;
        // RankLevel 1 reads bundle 0.
        return Singleton<StoreDB>.Instance.GetItemsCountInBoundles(CustomPrefs.RankLevel - 1, true);
    }

  

    int GetMaxRankLevel()
    {
        return Singleton<StoreDB>.Instance.GetBoundles().Length;
    }

    public void AddPoints(int value)
    {
        CustomPrefs.RankPoints += value;
        // Points are clamped at zero, so a loss never makes them negative, and no path here
        // demotes.
        CustomPrefs.RankPoints = Mathf.Max(CustomPrefs.RankPoints, 0);

        // Example: with a threshold of 100, 90 points plus 30 gives 120. Below the top rank this
        // becomes the next rank with 20 points left over.
        if (CustomPrefs.RankPoints >= GetRequiredRankPoints())
        {
            if (CustomPrefs.Rank + 1 <= GetMaxRank())
            {
                CustomPrefs.RankPoints -= GetRequiredRankPoints();
                CustomPrefs.Rank++;
            }
            else if (CustomPrefs.RankLevel + 1 <= GetMaxRankLevel())
            {
                // Level-up keeps the leftover points, as a rank-up does (keeping them all let a later loss rank up again).
                CustomPrefs.RankPoints -= GetRequiredRankPoints();
                CustomPrefs.Rank = 1;
                CustomPrefs.RankLevel++;
            }
            else {
                // At the top rank of the top level, points are held at the threshold instead of
                // growing further.
                CustomPrefs.RankPoints = GetRequiredRankPoints();
            }

            OnRankChanged();
        }

        OnRankPointsChanged();

        CustomPrefs.SaveData();
    }

    public int GetRequiredRankPoints()
    {
        // Both indices are one-based: level 2, rank 3 reads rankInfos[1].requiredPoints[2].
        return rankInfos[CustomPrefs.RankLevel - 1].requiredPoints[CustomPrefs.Rank - 1];
    }

    public Sprite GetRankShape()
    {
        return GetRankShape(CustomPrefs.RankLevel);
    }

    public Sprite GetRankShape(int rank)
    {
        return rankInfos[rank - 1].shape;
    }
}
