/*
 * Lays out the store's scroll list: BuildStore sizes storeHolder, then walks StoreDB's bundles in
 * order and places bundle separators, rank separators and character tiles from the top down. Every
 * placement shares the nextPositionY cursor. ResetItemPosition must restart that cursor before a
 * pass, and SetScrollItemPosition turns it into a local position inside the holder. When
 * StoreManager already lists tiles, they are restyled and moved rather than duplicated. LoadAvatar
 * is a separate coroutine that loads one avatar's prefab and fills a tile with its sprites.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreBuilder : MonoBehaviour
{
    public Transform prefabItem;
    public RectTransform storeHolder;
    public RectTransform scrollRect;
    private List<GameObject> avatarBodyList;

    public float itemSpacing;
    public float edgeSpacing;
    public float boundleSpacing;
    public Transform prefabSeparator;

    /// <summary>
    /// Layout cursor measured down from the top for the next item; it only decreases, by
    /// itemSpacing after each separator or tile.
    /// </summary>
    private float nextPositionY;
    private IStoreDB store;
    public ShopScroll shopScroll;
    [SerializeField] private StoreManager storeManager;

    /// <summary>
    /// Loads Resources/Bundles/&lt;avatar&gt; asynchronously at the given priority and parents the
    /// instance under the child of this object whose index is the avatar's bundle number, so those
    /// children are expected in StoreDB's bundle order. It then copies the prefab's sprites and
    /// clip, plus the shared StoreItemImage sprites, onto the tile.
    /// </summary>
    public IEnumerator LoadAvatar(AvatarDefinitions.AvatarEnum avatar, StoreItemInteraction storeItemInteraction, int priority)
    {
        var resourceRequest = Resources.LoadAsync("Bundles/" + avatar);
        resourceRequest.priority = priority;
        yield return resourceRequest;
        var newStoreItem = Instantiate(resourceRequest.asset) as GameObject;
        newStoreItem.transform.SetParent(transform.GetChild(Singleton<StoreDB>.Instance.GetBundleNumber(avatar)));

        var storeItem = newStoreItem.GetComponent<StoreItem>();
        storeManager.Refresh();
        storeItemInteraction.lockedIconImage.sprite = storeItem.GetLockedIcon();
        storeItemInteraction.shadowImage.sprite = storeItem.GetShadow();
        storeItemInteraction.iconImage.sprite = storeItem.GetIcon();
        storeItemInteraction.particleImage.sprite = storeItem.GetParticleSprite();
        storeItemInteraction.bgNameImage.sprite = storeItem.GetBgNameSprite();
        storeItemInteraction.audioClip = storeItem.GetAudioClip();
        storeItemInteraction.buyIconImage.sprite = storeItemImage.GetBuyButton;
        storeItemInteraction.priceImage.sprite = storeItemImage.GetPrice;
        storeItemInteraction.lockCharacter.sprite = storeItemImage.GetPadLock;

        storeItemInteraction.iconImage.gameObject.SetActive(true);
        storeItemInteraction.shadowImage.gameObject.SetActive(true);
        // A bought avatar gets its bundle's unlocked background; any other avatar shows the lock
        // icon instead.
        if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatar).isBought)
        {
            storeItemInteraction.bgActive.color = Singleton<StoreDB>.Instance.GetBundleFromAvatar(avatar).BgUnLock;
        }
        else
        {
            storeItemInteraction.lockedIconImage.gameObject.SetActive(true);
        }
        storeItemInteraction.avatarStuff.alpha = 1f;
        yield return true;
    }

    /// <summary>
    /// Without onlyRefresh, a second call returns at once after ShopScroll reports it was built.
    /// </summary>
    public void BuildStore(bool onlyRefresh = false)
    {
        if (shopScroll.isBuilded && !onlyRefresh)
        {
            return;
        }
        store = Singleton<StoreDB>.Instance;

        // Height = items × itemSpacing + 2 × edgeSpacing + bundles × boundleSpacing. For example,
        // 10 items at 200, edges of 50 and 3 bundles at 100 give 2000 + 100 + 300 = 2400.
        storeHolder.sizeDelta = new Vector2(100, store.AllItemCount() * itemSpacing + 2 * edgeSpacing + store.GetBundlesList().Count * boundleSpacing);
        // Restarting the cursor keeps a refresh from laying out below the previous pass.
        ResetItemPosition();
        int bundle = 0;
        bool unLocked = true;
        int rankLevel = CustomPrefs.RankLevel;
        bool isRankBundle = false;
        int bundleCount = 0;
        // A bundle's active state comes from the bundle before it. unLocked starts true for bundle
        // 0, then takes IsUnLocked of the bundle just placed, so bundle 1 is active only when
        // bundle 0 is unlocked.
        foreach (StoreDB.BundleList bundleList in store.GetBundlesList())
        {
            if (MultiplayerManager.GUIMultiplayerMode)
            {
                // Only in multiplayer is a bundle flagged for the rank separator: the one whose
                // 1-based number equals RankLevel. Elsewhere the flag stays false.
                isRankBundle = CustomPrefs.RankLevel == bundle + 1;
            }
            if (bundle == 0)
            {
                SetCharacters(true, bundleList, isRankBundle, bundle + 1);
            }
            else
            {
                // Bundle separators appear only outside multiplayer, and never above the first
                // bundle.
                if (!MultiplayerManager.GUIMultiplayerMode)
                {
                    SetSeparator(unLocked, bundle + 1);
                }
                SetCharacters(unLocked, bundleList, isRankBundle, bundle + 1);
            }
            bundle++;
            unLocked = Singleton<StoreDB>.Instance.GetBoundle(bundleCount).IsUnLocked;
            bundleCount++;
        }

        storeHolder.SetParent(scrollRect);
        storeHolder.localScale = new Vector3(1, 1, 1);
        storeHolder.localPosition = new Vector3(0, 0, 0);
        shopScroll.BuildShopScroll();
    }

    /// <summary>
    /// The first item sits half an item plus the edge margin down; for example, itemSpacing 200 and
    /// edgeSpacing 50 give -150.
    /// </summary>
    public void ResetItemPosition()
    {
        nextPositionY = 0;
        nextPositionY -= itemSpacing / 2 + edgeSpacing;
    }

    private void SetSeparator(bool isActive, int boundleNumber)
    {
        // A separator this bundle already has is laid out again, as the tiles are, not doubled.
        SeparatorItemInteraction builtSeparator = storeHolder.GetComponentsInChildren<SeparatorItemInteraction>(true).FirstOrDefault(x => x.separatorName == boundleNumber.ToString());
        RectTransform newSeparator = builtSeparator != null ? builtSeparator.GetComponent<RectTransform>() : Instantiate(prefabSeparator) as RectTransform;
        SetScrollItemPosition(newSeparator);
        SeparatorItemInteraction separatorItemInteraction = newSeparator.GetComponent<SeparatorItemInteraction>();
        separatorItemInteraction.SetParameters(boundleNumber);
        separatorItemInteraction.Activity(isActive);
        nextPositionY -= itemSpacing;
    }

    public StoreItemImage storeItemImage;
    public Material material;

    /// <summary>
    /// Places a bundle's avatars in order, styled from the BoundleInfo of the bundle's first
    /// avatar. isActive sets the locked or usable look, and bought state then overrides the buy
    /// controls.
    /// </summary>
    private void SetCharacters(bool isActive, StoreDB.BundleList bundleList, bool spawnRankSeparator, int bundleNumber)
    {
        int rank = CustomPrefs.Rank;
        int characterLevel = 1;
        BoundleInfo boundleInfo = Singleton<StoreDB>.Instance.GetBundleFromAvatar(bundleList.Bundle.First());
        foreach (AvatarDefinitions.AvatarEnum item in bundleList.Bundle)
        {
            // In the flagged bundle, the rank separator goes before the avatar whose 0-based
            // position equals Rank. For example, Rank 3 puts it between the third and fourth
            // avatars.
            if ((characterLevel - 1) == rank)
            {
                if (spawnRankSeparator)
                {
                    SpawnRankSeparator();
                }
            }
            RectTransform newScrollItem = null;
            // The first build instantiates a tile per avatar; once StoreManager lists tiles, the
            // existing tile for each avatar is reused.
            if (storeManager.storeItemVisualList == null || storeManager.storeItemVisualList.Count == 0)
            {
                newScrollItem = Instantiate(prefabItem) as RectTransform;
                newScrollItem.GetComponent<StoreItemVisual>().avatarEnum = item;
            }
            else
            {
                newScrollItem = storeManager.storeItemVisualList.Find(x => x.avatarEnum == item).GetComponent<RectTransform>();
            }
            SetScrollItemPosition(newScrollItem);

            nextPositionY -= itemSpacing;
            StoreItemInteraction storeItemInteraction = newScrollItem.GetComponent<StoreItemInteraction>();
            storeItemInteraction.bgNameImage.color = boundleInfo.BgNameColor;
            storeItemInteraction.lockedIconImage.color = boundleInfo.CharacterLock;
            var characterIsBought = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(item).isBought;
            if (isActive)
            {
                storeItemInteraction.bgNameImage.gameObject.SetActive(true);
                storeItemInteraction.lockCharacter.gameObject.SetActive(false);
                if (!characterIsBought)
                {
                    storeItemInteraction.buyButton.gameObject.SetActive(true);
                }
            }
            else
            {
                storeItemInteraction.lockCharacter.gameObject.SetActive(true);
                storeItemInteraction.buyButton.gameObject.SetActive(false);
                storeItemInteraction.priceImage.gameObject.SetActive(false);
                storeItemInteraction.buyIconImage.gameObject.SetActive(false);
            }
            // A bought avatar hides every buy control and the lock icon regardless of bundle
            // state; the shadow uses the unlocked colour either way.
            if (characterIsBought)
            {
                storeItemInteraction.buyButton.gameObject.SetActive(false);
                storeItemInteraction.priceImage.gameObject.SetActive(false);
                storeItemInteraction.buyIconImage.gameObject.SetActive(false);
                storeItemInteraction.shadowImage.color = boundleInfo.ShadowUnLock;
                storeItemInteraction.bgActive.color = boundleInfo.BgUnLock;
                storeItemInteraction.lockedIconImage.gameObject.SetActive(false);
            }
            else
            {
                storeItemInteraction.bgActive.color = boundleInfo.BgLock;
                storeItemInteraction.shadowImage.color = boundleInfo.ShadowUnLock;
            }
            if (MultiplayerManager.GUIMultiplayerMode)
            {
                var multiRankObjectVisuals = newScrollItem.GetComponentInChildren<MultiRankObjectVisuals>(true);
                multiRankObjectVisuals.gameObject.SetActive(true);
                multiRankObjectVisuals.SetSpecifiedValues(multiplayerRank, characterLevel, bundleNumber);
            }
            else
            {
                var multiRankObjectVisuals = newScrollItem.GetComponentInChildren<MultiRankObjectVisuals>(true);
                multiRankObjectVisuals.gameObject.SetActive(false);
            }
            characterLevel++;
        }
    }

    public MultiplayerRank multiplayerRank;

    /// <summary>
    /// A rank separator is always newly instantiated, unlike a bundle separator, and shows the
    /// points MultiplayerRank requires.
    /// </summary>
    private void SpawnRankSeparator()
    {
        RectTransform newSeparator = Instantiate(rankSeparatorPrefab) as RectTransform;
        SetScrollItemPosition(newSeparator);
        RankSeparator rankSeparator = newSeparator.GetComponent<RankSeparator>();
        rankSeparator.SetNextRankPoints(multiplayerRank.GetRequiredRankPoints());
        nextPositionY -= itemSpacing;
    }

    public Transform rankSeparatorPrefab;

    /// <summary>
    /// Local y is half the holder height plus the cursor, e.g. 2400 / 2 + (-150) = 1050; x is 0 and
    /// scale is reset to 1.
    /// </summary>
    private void SetScrollItemPosition(RectTransform newItem)
    {
        newItem.transform.SetParent(storeHolder);
        Vector3 newPosition = Vector3.zero;
        newPosition.y += storeHolder.sizeDelta.y / 2 + nextPositionY;
        newItem.transform.localPosition = newPosition;
        newItem.transform.localScale = new Vector3(1, 1, 1);
    }
}
