/*
 * Shows a debug overlay that writes a snapshot of Google Tag Manager state into a UI Text once per
 * second. Start makes the text visible and starts RefreshText, an endless coroutine. On each pass
 * it rebuilds the whole string from the plugin singleton, PlayerPrefs and GTMParameters. Update
 * quits the application when Escape is pressed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GTMTest : MonoBehaviour
{
    /// <summary>
    /// Script for tests proporses only
    /// </summary>
    public Text text;

    void Start()
    {
        // Both the Text component and its GameObject are switched on, so the overlay shows even if
        // either one was left disabled in the scene.
        text.enabled = true;
        text.gameObject.SetActive(true);
        StartCoroutine(RefreshText());
    }

    IEnumerator RefreshText()
    {
        while (true)
        {
            // The singleton is fetched again on each pass rather than stored in a field.
            GoogleTagManagerPlugin gtm = Singleton<GoogleTagManagerPlugin>.Instance;

            // The text is reset and rebuilt on each pass, so lines never pile up. The online flag
            // is shown as the negation of IsDefault.
            text.text = string.Empty;
            text.text += "\n isOnline: " + !gtm.IsDefault();
            text.text += "\n ContainerVersion: " + gtm.GetString("ContainerVersion", false);
            text.text += "\n GTM_EXP_ID: " + PlayerPrefs.GetString("GTM_EXP_ID");
            text.text += "\n dataLayer - expID: " + gtm.GetValueFromDataLayer("expID");
            text.text += "\n dataLayer - newPlayer: " + gtm.GetValueFromDataLayer("IsNewPlayer");
            text.text += "\n dataLayer - neverHadExp: " + gtm.GetValueFromDataLayer("NeverHadExp");
            text.text += "\n ----------";
            text.text += "\n killPill: " + gtm.GetString("killPill", false);
            text.text += "\n StoreAvatarPromotionMinValue: " + gtm.GetString("StoreAvatarPromotionMinValue", false);
            text.text += "\n MinVideoGiftReward: " + gtm.GetString("MinVideoGiftReward", false);
            text.text += "\n MaxVideoGiftReward: " + gtm.GetString("MaxVideoGiftReward", false);
            text.text += "\n PowerVideoGiftReward: " + gtm.GetString("PowerVideoGiftReward", false);
            text.text += "\n VideoGift-minTimeWhenApply: " + gtm.GetString("VideoGift-minTimeWhenApply", false);
            text.text += "\n VideoGift-maxTimeWhenApply: " + gtm.GetString("VideoGift-maxTimeWhenApply", false);
            text.text += "\n ContinueCostInCoins: " + gtm.GetString("ContinueCostInCoins", false);
            text.text += "\n ContinueMinDistance: " + gtm.GetString("ContinueMinDistance", false);
            text.text += "\n SectionDifficulty-section_08b: " + gtm.GetString("SectionDifficulty-section_08b", false);
            text.text += "\n SectionDifficulty-section_03b: " + gtm.GetString("SectionDifficulty-section_03b", false);
            // These two lines repeat the section keys above, but through GetSectionDifficulty, so
            // a stored 0 appears here as 0.5 next to the raw value.
            text.text += "\n SectionDifficulty-section_08b: " + GTMParameters.GetSectionDifficulty("section_08b").ToString();
            text.text += "\n SectionDifficulty-section_03b: " + GTMParameters.GetSectionDifficulty("section_03b").ToString();

            // The loop ends only when Unity stops the coroutine, for example when this object is
            // disabled or destroyed.
            yield return new WaitForSeconds(1f);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
