/*
 * Holds the store catalogue as a serialized list of bundles, each an ordered list of avatars. Its
 * lookups turn an avatar into its bundle index, its position across all bundles or its
 * BoundleInfo. BoundleInfo components are found among this object's children by index, so the
 * children must be in the same order as the list. It also caches StoreItem instances loaded
 * synchronously from Resources until they are unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreDB : Singleton<StoreDB>, IStoreDB
{
    [SerializeField]
    private List<BundleList> Bundles;
    public List<BundleList> GetBundlesList()
    {
        return Bundles;
    }

    [Serializable]
    public class BundleList
    {
        public List<AvatarDefinitions.AvatarEnum> Bundle;
    }

    public BoundleInfo[] GetBoundles()
    {
        return gameObject.GetComponentsInChildren<BoundleInfo>();
    }
    /// <summary>
    /// True only when every bundle before bundleID is unlocked: bundleID 2 checks bundles 0 and 1,
    /// while bundleID 0 checks none and returns true.
    /// </summary>
    public bool IsBundleAvailable(int bundleID)
    {
        BoundleInfo[] bundles = GetBoundles();
        bool allBundlesUnlocked = true;

        for (int i = 0; i < bundleID; i++)
        {
            allBundlesUnlocked &= bundles[i].IsUnLocked;
        }
        return allBundlesUnlocked;
    }

    public bool IsAllItem()
    {
        List<StoreItem> storeItems = GetComponentsInChildren<StoreItem>().ToList();

        foreach (var item in Bundles)
        {
            foreach (AvatarDefinitions.AvatarEnum avatarEnum in item.Bundle)
            {
                // A missing match is a null StoreItem, which compares equal to false. One
                // catalogue avatar without an instantiated StoreItem therefore makes the result
                // false.
                if (storeItems.Find(x => x.avatarEnum == avatarEnum) == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int GetItemsCountInBoundles(int bundle, bool inMultiPlayer)
    {
        int characters = Bundles[bundle].Bundle.Count();
        if (!inMultiPlayer)
        {
            // Outside multiplayer the first bundle counts one avatar fewer, so 5 avatars give 4;
            // other bundles, and every bundle in multiplayer, give the full count.
            return characters - (bundle == 0 ? 1 : 0);
        }
        return characters;
    }

    public int AllItemCount()
    {
        int itemCount = 0;
        foreach (var item in Bundles)
        {
            itemCount += item.Bundle.Count();
        }
        return itemCount;
    }
    /// <summary>
    /// Reads a direct child by index and returns null outside 0 to childCount - 1.
    /// GetBundleObjectAt differs: it indexes all BoundleInfo descendants without a check.
    /// </summary>
    public IBoundleInfo GetBoundle(int bundleID)
    {
        if (bundleID >= 0 && bundleID < this.transform.childCount)
        {
            return this.transform.GetChild(bundleID).GetComponent<BoundleInfo>();
        }
        else
        {
            return null;
        }
    }

    public bool HaveStoreItemInstantiate(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        foreach (var item in GetComponentsInChildren<BoundleInfo>())
        {
            foreach (StoreItem storeItem in item.GetComponentsInChildren<StoreItem>())
            {
                if (avatarEnum == storeItem.avatarEnum)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public AvatarDefinitions.AvatarEnum GetItem(int bundle, int item)
    {
        return Bundles.ElementAt(bundle).Bundle.ElementAt(item);
    }

    /// <summary>
    /// Maps the avatar's index in Bundles to the BoundleInfo at the same index, or returns null if
    /// the avatar is in no bundle.
    /// </summary>
    public BoundleInfo GetBundleFromAvatar(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        int nBundle = 0;
        foreach (var item in Bundles)
        {
            foreach (var character in item.Bundle)
            {
                if (character == avatarEnum)
                {
                    return GetBundleObjectAt(nBundle);
                }
            }
            nBundle++;
        }
        return null;
    }

    public int GetBundleNumber(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        int nBundle = 0;
        foreach (var item in Bundles)
        {
            foreach (var character in item.Bundle)
            {
                if (character == avatarEnum)
                {
                    return nBundle;
                }
            }
            nBundle++;
        }
        return -1;
    }

    public bool IsAvatarInGame (AvatarDefinitions.AvatarEnum avatar)
    {
        return GetCharacterIndexInBundle(avatar) != -1;
    }

    /// <summary>
    /// Counts across all bundles rather than within one. With bundles of 3 and 4 avatars, the
    /// second avatar of the second bundle returns 4; an absent avatar returns -1.
    /// </summary>
    public int GetCharacterIndexInBundle(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        int nCharacter = 0;
        foreach (var item in Bundles)
        {
            foreach (var character in item.Bundle)
            {
                if (character == avatarEnum)
                {
                    return nCharacter;
                }
                nCharacter++;
            }
        }
        return -1;
    }

    private List<GameObject> storeItemList = new List<GameObject>();
    public StoreItem GetStoreItem(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        foreach (var item in GetComponentsInChildren<BoundleInfo>())
        {
            foreach (var storeItem in item.GetComponentsInChildren<StoreItem>())
            {
                if (storeItem.GetAvatarEnum() == avatarEnum)
                {
                    return storeItem;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the cached instance for the avatar if there is one. Otherwise it loads and
    /// instantiates Resources/Bundles/&lt;avatar&gt; synchronously and caches it, so each avatar is
    /// instantiated at most once while cached.
    /// </summary>
    public StoreItem GetStoreItemFromResources(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        if (storeItemList.Exists(item => item.GetComponent<StoreItem>().avatarEnum == avatarEnum))
        {
            return storeItemList.Find(item => item.GetComponent<StoreItem>().avatarEnum == avatarEnum).GetComponent<StoreItem>();
        }
        else
        {
            var instance = Instantiate(Resources.Load("Bundles/" + avatarEnum)) as GameObject;
            storeItemList.Add(instance);
            return instance.GetComponent<StoreItem>();
        }
    }

    /// <summary>
    /// Unloading unused assets runs even when nothing was cached for this avatar.
    /// </summary>
    public void UnloadStoreItemFromResources(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        var itemFind = storeItemList.Find(item => item.GetComponent<StoreItem>().avatarEnum == avatarEnum);
        if (itemFind != null)
        {
            storeItemList.Remove(itemFind);
            DestroyImmediate(itemFind);
            itemFind = null;
        }
        Resources.UnloadUnusedAssets();
    }

    public void UnloadAllStoreItemFromResources()
    {
        // Iterates a copy because removing from the list while enumerating it would throw.
        foreach(var item in storeItemList.ToArray())
        {
            storeItemList.Remove(item);
            DestroyImmediate(item);
        }
        Resources.UnloadUnusedAssets();
    }

    public BoundleInfo GetBundleObjectAt(int bundle)
    {
        return gameObject.GetComponentsInChildren<BoundleInfo>()[bundle];
    }
}
