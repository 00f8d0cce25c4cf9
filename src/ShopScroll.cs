/*
 * Runs a vertical store carousel. BuildShopScroll gathers the tagged items under the ScrollRect
 * content once and fills their sprites from StoreDB. Each Update then snaps the content toward
 * snapPoint, scales items by their vertical distance from it, enables buttons only on the closest
 * item, fades buy icons, and plays a click when the closest item changes. SnapTo sets a snap
 * target: outside pad navigation it is reached in one frame, while ScrollToNextItem and
 * ScrollToPreviousItem ease toward it. GetClosestItem overwrites currentSelectedIndex, whereas
 * scrollToIndex holds the navigation target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MenuNavigation;

public class ShopScroll : MonoBehaviour, ScrollAdapter
{
    public StoreBuilder storeBuilder;

    public RectTransform snapPoint;
    public bool snap = true;
    public bool zoom = true;
    public bool changeSelected = true;
    public bool showSelectedStuff = true;

    public float zoomScale = 1.5f;
    public float zoomDistance = 50;
    /// <summary>
    /// Extra multiplier for the closest item, eased toward 1.1 while its select button is held.
    /// </summary>
    private float pressedScale = 1;

    private ScrollRect scrollRect;
    private List<RectTransform> itemList;
    private RectTransform holder;
    private RectTransform snapOverrideTarget;
    /// <summary>
    /// The previous frame's closest item, compared each frame to detect a change for the scroll
    /// sound.
    /// </summary>
    private RectTransform lastClosestItem;

    private bool ignoreNextClickSound = false;

    public bool isBuilded = false;
    private RectTransform lastItem;
    /// <summary>
    /// zoomDistance multiplied by the canvas scale factor, because distances are measured on
    /// transform positions rather than in canvas units.
    /// </summary>
    private float zoomDistanceForDevice;
    private Canvas canvas;
    
    public StoreDB storeDB;
    private List<ScrollItemScope> scrollItemScopeList;

    /// <summary>
    /// Overwritten whenever GetClosestItem runs, so between navigation calls it tracks the item
    /// nearest snapPoint.
    /// </summary>
    private int currentSelectedIndex = 0;
    /// <summary>
    /// Index that navigation scrolls to; SnapTo updates it only when the move is not driven by pad
    /// navigation.
    /// </summary>
    private int scrollToIndex = 0;
    private ScrollItemScope currentItem;
    /// <summary>
    /// True while navigation calls drive the scroll. It makes Snap ease toward snapOverrideTarget
    /// instead of jumping, and keeps SnapTo from resetting scrollToIndex.
    /// </summary>
    private bool isScrollMovingByPad = false;

    public void BuildShopScroll()
    {
        // Building happens once; later calls return immediately.
        if (isBuilded)
        {
            return;
        }

        scrollRect = GetComponent<ScrollRect>();
        itemList = new List<RectTransform>();
        scrollItemScopeList = new List<ScrollItemScope>();
        holder = scrollRect.content;

        // Suppresses the click sound for the first change of closest item, which the initial snap
        // causes.
        ignoreNextClickSound = true;

        int itemIndex = 0;
        // GetComponentsInChildren walks the hierarchy depth first, so list order and indices
        // follow the content's child order. Only objects tagged ScrollItem count, and each needs
        // StoreItemVisual, ScrollItemScope and StoreItemInteraction components.
        foreach (RectTransform item in holder.GetComponentsInChildren<RectTransform>())
        {
            if (item.tag == "ScrollItem")
            {
                itemList.Add(item);

                scrollItemScopeList.Add(item.GetComponent<ScrollItemScope>());

                if (item.GetComponent<StoreItemVisual>().avatarEnum == PlayerPrefsAdapter.SelectedAvatar)
                {
                    currentSelectedIndex = itemIndex;
                    scrollToIndex = itemIndex;
                }

                itemIndex++;
            }
        }

        // Needs at least one tagged item; with none, the index is -1 and this throws.
        lastItem = itemList[itemList.Count - 1];

        canvas = GetComponentInParent<Canvas>();
        // Example: zoomDistance 50 on a canvas scaled by 2 gives 100.
        zoomDistanceForDevice = zoomDistance * canvas.scaleFactor;

        isBuilded = true;
        isScrollMovingByPad = false;
        // isScrollMovingByPad was just cleared, so this snaps straight to the selected avatar in
        // the next Snap.
        SnapTo(PlayerPrefsAdapter.SelectedAvatar);

        AssignCharacters();
    }

    private void Update()
    {
        // Snap moves the content first, so the steps after it measure distances from this frame's
        // positions.
        Snap();
        Zoom();
        ChangeSelected();
        ShowSelectedStuff();
        PlaySoundIfNeeded();
    }

    private void PlaySoundIfNeeded()
    {
        // GetClosestItem also updates currentSelectedIndex as a side effect.
        if (lastClosestItem != GetClosestItem())
        {
            if (ignoreNextClickSound)
            {
                ignoreNextClickSound = false;
            }
            else
            {
                Singleton<SoundManager>.Instance.PlayOther(OtherSounds.ShopScrolling);
            }
        }

        lastClosestItem = GetClosestItem();
    }

    private void AssignCharacters()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            var avatarEnum = itemList[i].GetComponent<StoreItemVisual>().avatarEnum;
            var storeItemInteraction = itemList[i].GetComponent<StoreItemInteraction>();
            var storeItem = Singleton<StoreDB>.Instance.GetStoreItem(avatarEnum);
            storeItemInteraction.lockedIconImage.sprite = storeItem.GetLockedIcon();
            storeItemInteraction.shadowImage.sprite = storeItem.GetShadow();
            storeItemInteraction.iconImage.sprite = storeItem.GetIcon();
            storeItemInteraction.particleImage.sprite = storeItem.GetParticleSprite();
            storeItemInteraction.bgNameImage.sprite = storeItem.GetBgNameSprite();
            storeItemInteraction.audioClip = storeItem.GetAudioClip();
            storeItemInteraction.buyIconImage.sprite = storeBuilder.storeItemImage.GetBuyButton;
            storeItemInteraction.priceImage.sprite = storeBuilder.storeItemImage.GetPrice;
            storeItemInteraction.lockCharacter.sprite = storeBuilder.storeItemImage.GetPadLock;
            storeItemInteraction.iconImage.gameObject.SetActive(true);
            storeItemInteraction.shadowImage.gameObject.SetActive(true);

            // Bought avatars get their bundle's unlocked background color; the rest show the lock
            // icon.
            if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatarEnum).isBought)
            {
                storeItemInteraction.bgActive.color = Singleton<StoreDB>.Instance.GetBundleFromAvatar(avatarEnum).BgUnLock;
            }
            else
            {
                storeItemInteraction.lockedIconImage.gameObject.SetActive(true);
            }

            storeItemInteraction.avatarStuff.alpha = 1f;
        }
    }

    private void ShowSelectedStuff()
    {
        foreach (var itemTransform in itemList)
        {
            var item = itemTransform.GetComponent<StoreItemInteraction>();
            var distanceFromCenter = Mathf.Abs(itemTransform.position.y - snapPoint.position.y);
            // Lerp clamps its factor, so the icon is fully opaque at snapPoint and invisible at
            // zoomDistanceForDevice or farther; at half that distance, alpha is 0.5.
            var buyIconAlpha = Mathf.Lerp(0, 1, 1 - distanceFromCenter / zoomDistanceForDevice);

            // Price images stay hidden on every item.
            item.priceImage.GetComponent<CanvasGroup>().alpha = 0;
            item.buyIconImage.GetComponent<CanvasGroup>().alpha = buyIconAlpha;
        }
    }

    private void OnEnable()
    {
        isScrollMovingByPad = false;
        // Re-centers on the selected avatar each time the object is enabled, jumping rather than
        // easing.
        SnapTo(PlayerPrefsAdapter.SelectedAvatar);
    }

    public void Disable()
    {
        // Clears the cached scroll rect and item references.
        scrollRect = null;
        snapOverrideTarget = null;
        lastClosestItem = null;
        lastItem = null;
        currentItem = null;
    }

    public void SnapTo(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        int itemIndex = 0;
        // An avatar that matches no item leaves the target and indices unchanged, but snapping is
        // still switched on.
        foreach (RectTransform item in itemList)
        {
            if (item.GetComponent<StoreItemVisual>().avatarEnum == avatarEnum)
            {
                snapOverrideTarget = item;
                currentSelectedIndex = itemIndex;
                if (!isScrollMovingByPad)
                {
                    scrollToIndex = itemIndex;
                }

                break;
            }

            itemIndex++;
        }

        snap = true;
    }

    private void ChangeSelected()
    {
        if (!changeSelected)
        {
            return;
        }

        // Only the closest item is selected and has its buttons enabled; every other item is
        // deselected and disabled.
        RectTransform selectedItem = GetClosestItem();
        selectedItem.GetComponentInParent<StoreItemVisual>().SetIsSelected(true);
        selectedItem.GetComponent<StoreItemInteraction>().selectButton.isEnabled = true;
        selectedItem.GetComponent<StoreItemInteraction>().buyButton.enabled = true;

        foreach (RectTransform item in itemList)
        {
            if (item != selectedItem)
            {
                item.GetComponentInParent<StoreItemVisual>().SetIsSelected(false);
                item.GetComponent<StoreItemInteraction>().selectButton.isEnabled = false;
                item.GetComponent<StoreItemInteraction>().buyButton.enabled = false;
            }
        }
    }

    private void Snap()
    {
        if (!snap)
        {
            return;
        }

        // A target set by SnapTo takes priority over the nearest item.
        RectTransform closestItem = snapOverrideTarget == null ? GetClosestItem() : snapOverrideTarget;

        float snapSpeed = 5;
        // Moving 5 * deltaTime of the gap per frame, about 8% at 60 fps, eases the item toward
        // snapPoint.
        Vector3 resultPos = Vector3.Lerp(closestItem.position, snapPoint.position, snapSpeed * Time.deltaTime);

        // Outside pad navigation, the target is reached in this step and then cleared, so later
        // frames go back to easing the nearest item.
        if (snapOverrideTarget != null && !isScrollMovingByPad)
        {
            resultPos = snapPoint.position;
            snapOverrideTarget = null;
        }

        Vector3 diff = resultPos - closestItem.position;
        // The content is shifted rather than the item, so all items move together.
        holder.position += diff;
    }

    private void Zoom()
    {
        if (!zoom)
        {
            return;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            float dist = Mathf.Abs(itemList[i].position.y - snapPoint.position.y);
            // Example: with zoomScale 1.5 and zoomDistanceForDevice 100, an item 50 away gets
            // factor 0.5 and scale 1.25, and an item 100 or more away stays at 1.
            float scaleFactor = Mathf.Lerp(1, zoomScale, 1 - dist / zoomDistanceForDevice);
            itemList[i].localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            itemList[i].GetComponent<StoreItemInteraction>().bgNameImage.transform.parent.localScale =
                Vector3.one * Mathf.Lerp(1, 1.2f, 1 - dist / zoomDistanceForDevice);
        }

        RectTransform closestItem = GetClosestItem();
        // Moving it to the last sibling draws the enlarged item above its neighbours.
        closestItem.transform.SetAsLastSibling();

        bool isItemPressed = closestItem.GetComponent<StoreItemInteraction>().selectButton.isPressed;
        pressedScale = Mathf.Lerp(pressedScale, isItemPressed ? 1.1f : 1f, Time.deltaTime * 20);
        // The multiplier applies on top of the distance scale, which is rewritten above every
        // frame, so it does not build up across frames.
        closestItem.localScale *= pressedScale;
    }

    public void SetSnap(bool value)
    {
        // Clearing isScrollMovingByPad means the next SnapTo target is jumped to rather than eased
        // toward.
        snap = value;
        isScrollMovingByPad = false;
    }

    public RectTransform GetClosestItem()
    {
        float dist = Mathf.Infinity;
        int closestItemIndex = 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            float newDist = Mathf.Abs(itemList[i].position.y - snapPoint.position.y);
            // The strict comparison keeps the earlier item when two are equally close.
            if (newDist < dist)
            {
                dist = newDist;
                closestItemIndex = i;
                currentSelectedIndex = i;
            }
        }

        return itemList[closestItemIndex];
    }

    public List<RectTransform> GetItemList()
    {
        return itemList;
    }

    private RectTransform GetIdleStuff(RectTransform parent)
    {
        // GetComponentsInChildren includes the parent itself and skips inactive objects; the first
        // match in hierarchy order is returned, or null if there is none.
        foreach (RectTransform item in parent.GetComponentsInChildren<RectTransform>())
        {
            if (item.tag == "ScrollIdleStuff")
            {
                return item;
            }
        }

        return null;
    }

    private void SetAllImagesAlpha(Transform parent, float newAlpha)
    {
        // Only alpha changes; each image keeps its RGB.
        foreach (Image image in parent.GetComponentsInChildren<Image>())
        {
            Color color = image.color;
            color.a = newAlpha;
            image.color = color;
        }
    }

    public void IgnoreNextClickSound()
    {
        ignoreNextClickSound = true;
    }
    
    public MenuNavigation.ScrollItemScope SetDefault()
    {
        // Builds the store first when this scroll has not been built yet.
        if (!isBuilded)
        {
            storeBuilder.BuildStore(true);
        }

        // Snaps to and returns the item at scrollToIndex, so navigation lands where the index
        // points even if another item is nearer.
        SnapTo(scrollItemScopeList[scrollToIndex].GetComponent<StoreItemVisual>().avatarEnum);
        return scrollItemScopeList[scrollToIndex];
    }

    public MenuNavigation.ScrollItemScope ScrollToCurrent()
    {
        // Marks the move as pad navigation, so Snap eases toward the target and SnapTo keeps
        // scrollToIndex.
        isScrollMovingByPad = true;
        return SetDefault();
    }

    public MenuNavigation.ScrollItemScope ScrollToNextItem()
    {
        if (scrollItemScopeList[currentSelectedIndex] != lastItem)
        {
            currentSelectedIndex += 1;
            scrollToIndex += 1;
            // Clamping keeps both indices within 0 to itemList.Count - 1.
            currentSelectedIndex = Mathf.Clamp(currentSelectedIndex, 0, itemList.Count - 1);
            scrollToIndex = Mathf.Clamp(scrollToIndex, 0, itemList.Count - 1);
        }

        return ScrollToCurrent();
    }

    public MenuNavigation.ScrollItemScope ScrollToPreviousItem()
    {
        currentSelectedIndex -= 1;
        scrollToIndex -= 1;
        // Example: stepping back from index 0 gives -1, which is clamped to 0, so the first item
        // stays the target.
        currentSelectedIndex = Mathf.Clamp(currentSelectedIndex, 0, itemList.Count - 1);
        scrollToIndex = Mathf.Clamp(scrollToIndex, 0, itemList.Count - 1);

        return ScrollToCurrent();
    }
}
