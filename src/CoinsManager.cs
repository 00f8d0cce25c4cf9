using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the coin balance, and fills the shop button toward the price of a new character.
/// </summary>
public class CoinsManager : Singleton<CoinsManager>
{
    [SerializeField] private Image shopButtonFill;

    /// <summary>
    /// PrizeMachineHandle, FreePrizeMachineForAd and ShopArrowsTip write this price out as 100.
    /// </summary>
    public int NewCharacterCost { get { return 100; } }

    /// <summary>
    /// A negative value takes coins. Every caller passes false as the flag, and nothing shows what
    /// true would mean, so it changes nothing here.
    /// </summary>
    public void AddTotalCoins(int value, bool flag)
    {
        PlayerPrefsAdapter.TotalCoins += value;

        // In multiplayer the shop button shows rank points instead (RankPointsImageFill).
        if (!MultiplayerManager.GUIMultiplayerMode)
        {
            RefreshShopButton();
        }
    }

    /// <summary>
    /// 50 coins with a cost of 100 fill half the button.
    /// </summary>
    public void RefreshShopButton()
    {
        if (shopButtonFill != null)
        {
            shopButtonFill.fillAmount = Mathf.Clamp01((float)PlayerPrefsAdapter.TotalCoins / NewCharacterCost);
        }
    }
}
