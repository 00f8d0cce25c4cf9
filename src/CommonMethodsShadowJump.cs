/*
 * Sets isBought on every avatar in the given data. This only changes memory, so the caller must
 * save afterwards.
 */
using UnityEngine;

public class CommonMethodsShadowJump : MonoBehaviour
{
    #region CHEATS
    public static void UnlockAllCharacters(PrefsData prefsData)
    {
        foreach (AvatarStoreInfo avatarStoreInfo in prefsData.storeInfo.GetAvatarStoreInfoList())
        {
            avatarStoreInfo.isBought = true;
        }
    }
    #endregion
}
