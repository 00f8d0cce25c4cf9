/*
 * Paints an avatar's background, shadow and icon images from store data each time the object is
 * enabled. The flags choose which avatar: the player's selected avatar, the avatar for the current
 * rank, or both in that order, in which case the rank avatar is drawn last and wins.
 * AdjustAvatarVisuals is the shared path: it looks up the store item and its bundle, tints the
 * background and shadow with the bundle's unlocked colours, and shows either the normal icon or a
 * locked icon tinted with the bundle's lock colour. On disable, selected and rank avatars clear
 * their icon and shadow sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarDynamicAdjuster : MonoBehaviour
{
    /// <summary>
    /// When set, the real icon is shown even if the avatar has not been bought.
    /// </summary>
    [SerializeField] private bool showAlwaysAvatar;
    [SerializeField] private bool isSelectedAvatar;
    [SerializeField] private bool isRankAvatar;
    [SerializeField] private Image avatarBG, avatarShadow, avatarIcon;

    private void OnEnable()
    {
        Refresh();
    }

    private void OnDisable() 
    {
        // Only the selected and rank variants clear their sprites; an adjuster with neither flag
        // keeps whatever was assigned.
        if (isSelectedAvatar || isRankAvatar)
        {
            UnloadSprites();
        }
    }

    public void UnloadSprites()
    {
        if (avatarIcon != null)
        {
            avatarIcon.sprite = null;
        }
        if (avatarShadow != null)
        {
            avatarShadow.sprite = null;
        }
    }

    private void Refresh()
    {
        if (isSelectedAvatar)
        {
            AdjustToSelectedAvatar();
        }
        if (isRankAvatar)
        {
            AdjustToRankAvatar();
        }
    }

    private void AdjustToRankAvatar()
    {
		// Both prefs values are treated as one-based and shifted to zero-based indices for the
		// store lookup; rank level 1 with rank 1 reads item (0, 0).
		AvatarDefinitions.AvatarEnum avatar = StoreDB.Instance.GetItem(CustomPrefs.RankLevel - 1, CustomPrefs.Rank - 1);
		AdjustAvatarVisuals(avatar);

    }


    private void AdjustToSelectedAvatar()
    {
        AdjustAvatarVisuals(PlayerPrefsAdapter.SelectedAvatar);
    }

    public void AdjustAvatarVisuals(AvatarDefinitions.AvatarEnum avatar)
    {
        StoreItem item = StoreDB.Instance.GetStoreItem(avatar);
        BoundleInfo boundleInfo = StoreDB.Instance.GetBundleFromAvatar(avatar);

        if (avatarBG != null)
        {
            avatarBG.color = boundleInfo.bgUnLock;
        }
        if (avatarShadow != null)
        {
            avatarShadow.color = boundleInfo.ShadowUnLock;
        }

        if (avatarIcon != null)
        {
            // Bought state comes from the saved store info for this avatar; showAlwaysAvatar skips
            // that check.
            if (showAlwaysAvatar || PrefsDataAdapter.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatar).isBought)
            {
                avatarIcon.sprite = item.icon;
                avatarIcon.color = Color.white;
            }
            else
            {
                avatarIcon.sprite = item.lockedIcon;
                avatarIcon.color = boundleInfo.characterLock;
            }
        }

        // The shadow sprite is set whether or not the avatar is locked, after its colour was set
        // above.
        if (avatarShadow != null)
        {
            avatarShadow.sprite = item.shadow;
        }
    }
}
