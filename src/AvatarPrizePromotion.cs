/*
 * Each frame shows the first promo object only when the ad prize machine is ready with variation
 * 1, and the second only when it is ready with variation 2. It also writes the total coin count
 * into every amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarPrizePromotion : MonoBehaviour
{
    public FreePrizeMachineForAd freePrizeMachineForAd;
    public Text[] ammountTexts;

    public GameObject promoObjectv1;
    public GameObject promoObjectv2;

    private void Update()
    {
        promoObjectv1.SetActive(freePrizeMachineForAd.variation == 1 && freePrizeMachineForAd.IsReady());
        promoObjectv2.SetActive(freePrizeMachineForAd.variation == 2 && freePrizeMachineForAd.IsReady());

        foreach (var item in ammountTexts)
        {
            item.text = PlayerPrefsAdapter.TotalCoins.ToString();
        }
    }
}
