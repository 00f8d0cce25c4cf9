/*
 * Exposes a store bundle's lock state and a set of display colours set in the Inspector. The
 * bundle's avatars come from the StoreDB on a parent object, looked up with the one-based
 * bundleNumber. Each avatar's bought flag is read from the saved store info in PrefsDataAdapter.
 * IsUnLocked is true only when every avatar in the bundle is bought, HowManyUnlocked counts the
 * bought ones, and isCharacterBought checks one avatar. Nothing is cached, so each call walks the
 * bundle again.
 */
using static AvatarDefinitions;
using UnityEngine;

public class BoundleInfo : MonoBehaviour, IBoundleInfo
{
    public Color bgLock;
    public Color bgUnLock;
    public Color shadowLock;
    public Color shadowUnLock;
    public Color characterLock;
    public Color bgName;
    public Color textName;
    public Color shadowBigTextName;
    public Color shadowSmallTextName;

    public bool IsUnLocked
    {
        get { return IsBoundleUnlocked(); }
    }

    public Color BgLock
    {
        get { return bgLock; }
    }

    public Color BgUnLock
    {
        get { return bgUnLock; }
    }

    public Color ShadowLock
    {
        get { return shadowLock; }
    }

    public Color ShadowUnLock
    {
        get { return shadowUnLock; }
    }

    public Color CharacterLock
    {
        get { return characterLock; }
    }

    public Color BgNameColor
    {
        get { return bgName; }
    }

    public Color TextNameColor
    {
        get { return textName; }
    }

    public Color ShadowBigTextName
    {
        get { return shadowBigTextName; }
    }

    public Color ShadowSmallTextName
    {
        get { return shadowSmallTextName; }
    }

    /// <summary>
    /// One-based: bundle 1 reads element 0 of the StoreDB list, so a value of 0 would index -1.
    /// </summary>
    [SerializeField] private int bundleNumber;

    #region Internal methods

    private bool IsBoundleUnlocked()
    {
        // Returns false at the first avatar that is not bought, so an empty bundle counts as
        // unlocked.
        foreach (AvatarEnum avatar in transform.GetComponentInParent<StoreDB>().GetBundlesList()[bundleNumber-1].Bundle)
        {
            if (!Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatar).isBought)
                return false;
        }

        return true;
    }

    #endregion
    int IBoundleInfo.HowManyUnlocked()
    {
        var count = 0;

        // Uses the same bundle lookup as IsBoundleUnlocked; a bundle of 4 avatars with 3 bought
        // returns 3.
        foreach (AvatarEnum avatar in transform.GetComponentInParent<StoreDB>().GetBundlesList()[bundleNumber - 1].Bundle)
        {
            if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatar).isBought)
            {
                count++;
            }
        }

        return count;
    }

    bool IBoundleInfo.isCharacterBought(AvatarEnum avatarEnum)
    {
        return Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatarEnum).isBought;
    }
}
