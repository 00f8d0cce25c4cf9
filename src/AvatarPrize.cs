/*
 * Grants an avatar prize. If the avatar isn't owned yet, it becomes the selected avatar, is marked
 * bought, plays the store's win animation and saves. If it is already owned, the store's gifting
 * manager is asked for a code.
 */
using UnityEngine;

public class AvatarPrize : Prize
{
  public AvatarDefinitions.AvatarEnum avatarEnum;

  public override void ApplyPrize()
  {
    var storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;
    var avatarStoreInfo = storeInfo.GetAvatarStoreInfo(avatarEnum);

    var storeManager = FindObjectOfType<StoreManager>();
    // This runs before either branch, so the next shop-scroll click sound is skipped whether the
    // avatar is new or a duplicate.
    storeManager.shopScroll.IgnoreNextClickSound();
    if (avatarStoreInfo.isBought == false)
    {
      PlayerPrefsAdapter.SelectedAvatar = avatarEnum;
      avatarStoreInfo.isBought = true;

      Debug.Log("You Won Monster ! : " + GetName());

      storeManager.RunWonAnimation(avatarEnum);
      // This saves only after isBought is set, so the saved data includes the new purchase.
      Singleton<SaveLoadManager>.Instance.Save();
    }
    else
    {
      Debug.Log("You already had :" + GetName());
      storeManager.characterGiftingManager.SendRequestForCode(avatarEnum);
    }
  }
}
