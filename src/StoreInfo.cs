/*
 * Serializable save data for the store: one record of unlocked, bought and seen flags per avatar,
 * looked up by avatar in a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

[Serializable]
public class AvatarStoreInfo
{
    public AvatarDefinitions.AvatarEnum avatarEnum;

    public bool isUnlocked;
    public bool isBought;
    public bool wasSeen;
}

[Serializable]
public class StoreInfo
{
    public List<AvatarStoreInfo> avatarStoreInfoList;

    public StoreInfo()
    {
        avatarStoreInfoList = new List<AvatarStoreInfo>();
    }

    public AvatarStoreInfo GetAvatarStoreInfo(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        // List.Find returns null when the avatar has no record.
        AvatarStoreInfo storeInfo = avatarStoreInfoList.Find(x => x.avatarEnum == avatarEnum);
        return storeInfo;
    }

    public List<AvatarStoreInfo> GetAvatarStoreInfoList()
    {
        // Recreates the list if it is null, so callers always get a list to iterate.
        if (avatarStoreInfoList == null)
        {
            avatarStoreInfoList = new List<AvatarStoreInfo>();
        }
        return avatarStoreInfoList;
    }

    public int GetBoughtCharacterCount()
    {
        int boughtCharacters = 0;
        foreach (var avatar in GetAvatarStoreInfoList())
        {
            // Duplicate records for one avatar each count.
            boughtCharacters += avatar.isBought ? 1 : 0;
        }
        return boughtCharacters;
    }
}
