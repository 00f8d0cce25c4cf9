/*
 * Store catalogue contract: bundles addressed by int index, items by bundle and item index,
 * counts, and loading or unloading StoreItem data from resources per avatar or all together.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IStoreDB
{
    /// <summary>
    /// The inMultiPlayer flag lets the count depend on the game mode.
    /// </summary>
    int GetItemsCountInBoundles(int boundle, bool inMultiPlayer);

    BoundleInfo[] GetBoundles();

    AvatarDefinitions.AvatarEnum GetItem(int boundle, int item);

    int AllItemCount();

    IBoundleInfo GetBoundle(int boundle);

    StoreItem GetStoreItemFromResources(AvatarDefinitions.AvatarEnum avatarEnum);

    void UnloadStoreItemFromResources(AvatarDefinitions.AvatarEnum avatarEnum);

    void UnloadAllStoreItemFromResources();

    List<StoreDB.BundleList> GetBundlesList();

    bool HaveStoreItemInstantiate(AvatarDefinitions.AvatarEnum avatarEnum);
}
