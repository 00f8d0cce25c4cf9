/*
 * Drives one store tile: it holds the tile's UI parts, buys its avatar, closes the store when a
 * usable bought avatar is chosen, and toggles its lock overlay. Start caches the StoreManager and
 * the tile's StoreItemVisual, and the handlers depend on both.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manejador de la interacción del jugador dentro del Store Item
/// </summary>
public class StoreItemInteraction : MonoBehaviour
{
    public Image bgActive;
    public Image iconImage;
    public Image lockedIconImage;
    public Image shadowImage;
    public Image bgNameImage;
    public Image priceImage;
    public Image buyIconImage;
    public Image particleImage;
    public Image lockCharacter;
    public AudioClip audioClip;

    public ButtonWithCustomOffset selectButton;
    public Button buyButton;
    public CanvasGroup avatarStuff;

    private StoreItemVisual storeItemVisual;
    private StoreManager storeManager;

    private void Start()
    {
        storeManager = Singleton<PrefabReferences>.Instance.StoreManager;
        storeItemVisual = GetComponent<StoreItemVisual>();
    }

    public void BuyAvatar()
    {

        Debug.Log("====>广告7");
        // With GAMETYPE "AD", the purchase goes through a static call on an Android Java class.
        // The call passes this object's name, the callback name and the avatar joined by commas,
        // and Video7Reward then completes the purchase. With "ONLINE" the avatar is granted
        // directly.
        if (PlayerPrefs.GetString("GAMETYPE")=="AD")
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.kdivs.KdTool");
            jc.CallStatic("showKds","video",7, name + ",Video7Reward,"+storeItemVisual.avatarEnum);
        }

        if (PlayerPrefs.GetString("GAMETYPE")=="ONLINE")
        {
            storeManager.OnBoughtAvatar(storeItemVisual.avatarEnum);
        }

    }

    public void CloseStore()
    {
        bool characterHasPreviousAvailable = false;
        if (Singleton<StoreDB>.Instance != null)
        {
            int bundle = Singleton<StoreDB>.Instance.GetBundleNumber(storeItemVisual.avatarEnum);
            // The avatar counts as reachable if it is in the first bundle or the bundle before its
            // own is unlocked.
            characterHasPreviousAvailable = (bundle == 0) || (Singleton<StoreDB>.Instance.GetBoundle(bundle - 1).IsUnLocked);
        }

        if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(storeItemVisual.avatarEnum).isBought)
        {

            Debug.Log("====>广告11");
            if (PlayerPrefs.GetString("GAMETYPE")=="AD")
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.kdivs.KdTool");
                jc.CallStatic("showKds","interstitial",11);
            }

            // Outside multiplayer a reachable avatar closes the store; otherwise the tile's own
            // IsAvailable decides. & evaluates both operands but gives the same result as && here.
            if (!MultiplayerManager.GUIMultiplayerMode & characterHasPreviousAvailable)
            {
                storeManager.CloseStore();
            }
            else if (storeItemVisual.IsAvailable)
            {
                storeManager.CloseStore();
            }
        }
    }

    /// <summary>
    /// Enables a tile once its bundle becomes usable: it shows the name and select button and hides
    /// the padlock and price.
    /// </summary>
    public void StoreItemActive()
    {
        bgNameImage.gameObject.SetActive(true);
       
        lockCharacter.gameObject.SetActive(false);
        priceImage.gameObject.SetActive(false);
        selectButton.enabled = true;
        buyIconImage.enabled = true;
        // The builder turned the buy button off while the bundle was locked.
        if (!Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(GetComponent<StoreItemVisual>().avatarEnum).isBought)
        {
            buyButton.gameObject.SetActive(true);
        }
    }

    public void Unlock()
    {
        lockCharacter.gameObject.SetActive(false);
    }

    public void Lock()
    {
        lockCharacter.gameObject.SetActive(true);
    }

    public void Video7Reward(string par)
    {
        Debug.Log ("====>Video7Reward.par:"+par);
        // The argument must be an exact AvatarEnum member name; Enum.Parse throws for anything
        // else.
        AvatarDefinitions.AvatarEnum avatar= (AvatarDefinitions.AvatarEnum)System.Enum.Parse (typeof(AvatarDefinitions.AvatarEnum),par);
        storeManager.OnBoughtAvatar(avatar);
    }
}
