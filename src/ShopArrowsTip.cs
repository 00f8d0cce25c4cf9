/*
 * Shows a shop hint while the player owns exactly one character and has at least 100 coins,
 * outside multiplayer GUI mode. The hint is destroyed once more characters are bought and it has
 * been dismissed. Start destroys it at once if more than one character is already owned.
 */
using UnityEngine;

public class ShopArrowsTip : MonoBehaviour
{
    [SerializeField] private GameObject holder;
    [SerializeField] private GameObject button;

    private bool deactivating;

    // Use this for initialization
    void Start()
    {
        if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount() > 1)
            Destroy(gameObject);



    }

    void Update()
    {
        var boughtCharacter = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount();



        // Checked every frame; deactivating stops the hint from reappearing after Deactivate.
        if (PlayerPrefsAdapter.TotalCoins >= 100 && !holder.activeSelf && !deactivating 
            && !MultiplayerManager.GUIMultiplayerMode
            && boughtCharacter == 1)
        {
            holder.SetActive(true);
            transform.SetAsLastSibling();
            button.transform.SetAsLastSibling();
        }

        if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount() > 1 && deactivating)
        {
            // Destruction waits for Deactivate, so a hint that is open when a second character is
            // bought stays until it is dismissed.
            Destroy(gameObject);
        }
    }

    public void Deactivate()
    {
        deactivating = true;
        // Sending both objects to the first sibling draws them beneath the other UI children,
        // reversing the order used when the hint was shown.
        transform.SetAsFirstSibling();
        button.transform.SetAsFirstSibling();

        if (holder != null) 
        {
            holder.SetActive(false);
        }

    }

}
