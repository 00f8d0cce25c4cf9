/*
 * Drives the character store screen. On enable it subscribes to save reloads, builds the store,
 * switches off the avatar light and particle cameras, and runs Refresh to apply bought flags,
 * bundle activation and multiplayer rank locks to each item's StoreItemVisual and
 * StoreItemInteraction. On disable it may select the avatar closest in the scroll, restores the
 * cameras, destroys the separators and saves. OnBoughtAvatar records a purchase, starts that
 * item's unlock animation and refreshes. Build must have filled storeItemVisualList before Refresh
 * looks up items in it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class StoreManager : MonoBehaviour
{
    public RectTransform itemHolder;
    public ShopScroll shopScroll;
    public GameObject startScreen;
    public CharacterGiftingManager characterGiftingManager;

    private StoreInfo storeInfo;
    [HideInInspector]
    public List<StoreItemVisual> storeItemVisualList;
    private bool initialized = false;
    private AvatarDefinitions.AvatarEnum lastAvatarEnum;
    public StoreBuilder storeBuilder;
    public RectTransform scrollRect;
    public GiftingTutorial giftingTutorial;
    public GameObject particleCamera;
    public GameObject cameraBG;

    /// <summary>
    /// Runs only while the store is enabled, since OnEnable subscribes and OnDisable unsubscribes.
    /// The store is rebuilt only if it is active in the hierarchy.
    /// </summary>
    private void OnNewSaveLoaded() {
        Refresh();
        if (gameObject.activeInHierarchy) storeBuilder.BuildStore(true);
    }

    public void Build() {
        storeBuilder.BuildStore(false);
        // Collects every StoreItemVisual under itemHolder, inactive ones included. All lookups by
        // avatarEnum go through this list.
        storeItemVisualList = new List<StoreItemVisual>(itemHolder.GetComponentsInChildren<StoreItemVisual>(true));
    }

    void OnEnable()
    {
        SaveLoadManager.OnNewSaveLoaded += OnNewSaveLoaded;
        storeBuilder.BuildStore(true);

        storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;
        initialized = true;

        // The avatar's 2D light, the particle camera and the camera background are switched off
        // while the store is open, and back on in OnDisable.
        Singleton<PrefabReferences>.Instance.AvatarBody.light2D.enabled = false;
        particleCamera.SetActive(false);
        cameraBG.SetActive(false);

        Refresh();

        // hack 
        if (transform.Find("TEXT_Characters") )
        {
            var labelTransform = transform.Find("TEXT_Characters");
            Debug.Log("====>trans.localPosition.x:" + labelTransform.localPosition.x);
            Debug.Log("====>trans.localPosition.y:" + labelTransform.localPosition.y);
            labelTransform.localPosition = new Vector2(30.0f, labelTransform.localPosition.y);
        }
    }

    void OnDisable()
    {
        SaveLoadManager.OnNewSaveLoaded -= OnNewSaveLoaded;
        StoreItemVisual storeItem = shopScroll.GetClosestItem().GetComponent<StoreItemVisual>();
        AvatarDefinitions.AvatarEnum avatarEnum = storeItem.avatarEnum;

        AvatarStoreInfo avatarStoreInfo = storeInfo.GetAvatarStoreInfo(avatarEnum);

        bool IsCharacterUnlocked = false;
        if (Singleton<StoreDB>.Instance != null)
        {
            int bundleIndex = Singleton<StoreDB>.Instance.GetBundleNumber(avatarEnum);
            // Bundle 0 always counts as unlocked. Any later bundle depends on the one before it:
            // for example, an avatar in bundle 2 passes only if bundle 1 reports IsUnLocked. The
            // result stays false when StoreDB has no instance.
            IsCharacterUnlocked = bundleIndex == 0 ? true : Singleton<StoreDB>.Instance.GetBoundle(bundleIndex - 1).IsUnLocked;
        }

        // In single player, the closest avatar becomes selected only if it is unlocked, bought and
        // passes the bundle check. In multiplayer it must be available by rank and bought.
        // Otherwise the previous selection stays.
        if (!MultiplayerManager.GUIMultiplayerMode)
        {
            if (avatarStoreInfo.isUnlocked && avatarStoreInfo.isBought)
            {
                if (IsCharacterUnlocked)
                {
                    PlayerPrefsAdapter.SelectedAvatar = avatarEnum;
                }
            }
        }
        else
        {
            if (storeItem.IsAvailable && avatarStoreInfo.isBought)           
            {
                PlayerPrefsAdapter.SelectedAvatar = avatarEnum;
            }
        }
        
        if (Singleton<PrefabReferences>.Instance != null) {
            Singleton<PrefabReferences>.Instance.AvatarBody.light2D.enabled = true;
        }
        particleCamera.SetActive(true);
        cameraBG.SetActive(true);
        
        shopScroll.Disable();
        // Separators are destroyed on every close, so OnEnable rebuilds the store from scratch.
        ClearStore();
        if (Singleton<SaveLoadManager>.Instance != null) {
            Singleton<SaveLoadManager>.Instance.Save();
        }
        Resources.UnloadUnusedAssets();
    }

    public void Refresh()
    {
        // The single-player pass always runs; in multiplayer GUI mode the rank pass then applies
        // its own locks.
        SinglePlayerRefresh();
        if (MultiplayerManager.GUIMultiplayerMode) MultiplayerRefresh();
    }

    private void SinglePlayerRefresh() {
        storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;

        for (int i = 0; i < storeInfo.GetAvatarStoreInfoList().Count; i++) {
            AvatarStoreInfo avatarStoreInfo = storeInfo.GetAvatarStoreInfoList()[i];
            StoreItemVisual storeItemVisual = storeItemVisualList.Find(x => x.avatarEnum == avatarStoreInfo.avatarEnum);
            StoreItem storeItem = Singleton<StoreDB>.Instance.GetStoreItem(avatarStoreInfo.avatarEnum);

            if (storeItem != null) {
                // Items priced under 1 are marked bought and saved on every Refresh, so free
                // avatars always show as bought.
                if (storeItem.GetPrice() < 1) {
                    storeInfo.GetAvatarStoreInfoList()[i].isBought = true;
                    Singleton<PrefsDataAdapter>.Instance.SaveInfo();
                }

                storeItemVisual.SetIsBought(avatarStoreInfo.isBought);
            }
        }

        int index = 0;
        bool makeLocked = false;

        // Walks the bundles in order, and a bundle right after an unlocked one has its items
        // activated. With bundles unlocked, locked, locked, the second is activated and the third
        // is not. Each unlocked bundle at index n also unlocks achievement n and activates the
        // separator named n + 2.
        foreach (BoundleInfo boundle in Singleton<StoreDB>.Instance.GetBoundles()) {
            if (makeLocked) {
                BoundleItemActive(boundle);
            }

            if (boundle.IsUnLocked) {
                Achievements.UnlockBundleAchievement(index);
                SeparatorActive(index);
                makeLocked = true;
            } else {
                makeLocked = false;
            }
            index++;
        }
    }

    private void MultiplayerRefresh() {
        int playerRank = CustomPrefs.Rank;
        int levelRank = CustomPrefs.RankLevel;
        List<StoreDB.BundleList> bundleList = Singleton<StoreDB>.Instance.GetBundlesList();

        // Bundle numbers start at 1 so they can be compared with RankLevel. Bundles below it are
        // fully unlocked, bundles above it are fully locked, and in the bundle equal to it the
        // first Rank characters are unlocked. For example, RankLevel 2 and Rank 3 with three
        // bundles of five unlock five, three and zero characters.
        for (int i=1; i<bundleList.Count+1;++i)
        {
            if (i<levelRank) Lock_UnlockCharacters(bundleList[i-1].Bundle,bundleList[i-1].Bundle.Count);
            else if (i>levelRank) Lock_UnlockCharacters(bundleList[i-1].Bundle,0);
            else Lock_UnlockCharacters(bundleList[i-1].Bundle,playerRank);
        }
    }

    /// <summary>
    /// Characters unlock in list order. An amount at or above the bundle size unlocks all of them,
    /// and 0 or less locks all of them.
    /// </summary>
    private void Lock_UnlockCharacters(List<AvatarDefinitions.AvatarEnum> elementsInBundle, int amountToUnlock) {
        for (int i=0; i<elementsInBundle.Count; ++i) {
            if (i<amountToUnlock) UnlockCharacter(elementsInBundle[i]);
            else LockCharacter(elementsInBundle[i]);
        }
    }

    private void UnlockCharacter(AvatarDefinitions.AvatarEnum avatarEnum) {
        StoreItemVisual storeItemVisual = storeItemVisualList.Find(x => x.avatarEnum == avatarEnum);
        StoreItemInteraction storeItemInteraction = storeItemVisual.GetComponent<StoreItemInteraction>();
        // IsAvailable is what OnDisable checks in multiplayer before selecting this avatar.
        storeItemVisual.IsAvailable = true;
        storeItemInteraction.Unlock();
    }

    private void LockCharacter(AvatarDefinitions.AvatarEnum avatarEnum) {
        StoreItemVisual storeItemVisual = storeItemVisualList.Find(x => x.avatarEnum == avatarEnum);
        StoreItemInteraction storeItemInteraction = storeItemVisual.GetComponent<StoreItemInteraction>();
        storeItemVisual.IsAvailable = false;
        storeItemInteraction.Lock();
    }

    void SeparatorActive(int bundle)
    {
        foreach (var element in itemHolder.GetComponentsInChildren<SeparatorItemInteraction>())
        {
            // Matches the separator named with the bundle index plus 2, searching only active
            // children, and activates it only if it is not yet unlocked.
            if (element.separatorName.Equals((bundle + 2).ToString()))
            {
                if (element.isUnLock == false) element.SeparatorMakeActive();
            }
        }
    }

    void ClearStore()
    {
        // Inactive separators are included so that they are destroyed too; Destroy takes effect at
        // the end of the frame.
        List<SeparatorItemInteraction> separators = itemHolder.GetComponentsInChildren<SeparatorItemInteraction>(true).ToList();
        foreach (var separator in separators)
        {
            Destroy(separator.gameObject);
        }

        storeBuilder.ResetItemPosition();
    }

    void BoundleItemActive(BoundleInfo bundle)
    {
        StoreItem[] characterList = bundle.GetComponentsInChildren<StoreItem>();

        for (int i=0; i<characterList.Length;i++)
        {
            StoreItem item = characterList[i];

            // Searches every visual under itemHolder, inactive ones included, for the one whose
            // avatarEnum matches the StoreItem found under the bundle object.
            StoreItemVisual visual = itemHolder.GetComponentsInChildren<StoreItemVisual>(true).FirstOrDefault(x => x.avatarEnum == item.avatarEnum);
            StoreItemInteraction interaction = visual.GetComponent<StoreItemInteraction>();

            interaction.StoreItemActive();
        }
    }

    void LockBundle(BoundleInfo bundle, bool state)
    {
        StoreItem[] characterList = bundle.GetComponentsInChildren<StoreItem>();

        for (int i = 0; i < characterList.Length; i++)
        {
            StoreItem item = characterList[i];

            StoreItemVisual visual = itemHolder.GetComponentsInChildren<StoreItemVisual>(true).FirstOrDefault(x => x.avatarEnum == item.avatarEnum);
            StoreItemInteraction interaction = visual.GetComponent<StoreItemInteraction>();
            // A state of true locks every character in the bundle, and false unlocks them.
            if (state)
            {
                interaction.Lock();
            } else
            {
                interaction.Unlock();
            }
        }
    }

    public bool OnBoughtAvatar(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        AvatarStoreInfo avatarStoreInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatarEnum);
        // An avatar that is already bought returns false with no changes; otherwise the method
        // animates, saves, refreshes and returns true.
        if (avatarStoreInfo.isBought) return false;

        SetVisualBought(avatarEnum);

        avatarStoreInfo.isBought = true;
        Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        Refresh();

        return true;
    }

    private void SetVisualBought(AvatarDefinitions.AvatarEnum avatarEnum) {
        // Does nothing before Build has filled the list. The animation plays at once if the item
        // is active, otherwise on its next enable.
        if (storeItemVisualList != null && storeItemVisualList.Count > 0) {
            storeItemVisualList.Where(v => v.avatarEnum == avatarEnum).First().GetComponent<StoreItemUnlockedAnimation>().RunAnimationWithDelayIfNeeded();
        }
    }

    private bool IsAffordable(AvatarDefinitions.AvatarEnum avatarEnum) {
        StoreItem storeItem = Singleton<StoreDB>.Instance.GetStoreItem(avatarEnum);
        // Equal coins and price count as affordable.
        return PlayerPrefsAdapter.TotalCoins >= storeItem.GetPrice();
    }

    public void CloseStore()
    {
        // Deactivating this object runs OnDisable immediately, so selection and saving finish
        // before the start screen shows.
        gameObject.SetActive(false);
        startScreen.SetActive(true);
    }

    public void RunWonAnimation(AvatarDefinitions.AvatarEnum avatarEnumArg)
    {
        // Only items in the scroll's list are checked, and the matching item's animation waits
        // until that item is next enabled.
        foreach (RectTransform element in shopScroll.GetItemList())
        {
            AvatarDefinitions.AvatarEnum avatarEnum = element.GetComponent<StoreItemVisual>().avatarEnum;
            StoreItemUnlockedAnimation storeItemUnlockedAnimation = element.GetComponent<StoreItemUnlockedAnimation>();

            if (avatarEnum == avatarEnumArg)
            {
                storeItemUnlockedAnimation.RunAnimationWithDelay();
            }
        }
    }
}
