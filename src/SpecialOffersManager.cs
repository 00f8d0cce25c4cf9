/*
 * Shows one offer each time the offers screen is enabled: it refreshes the GUI, hides every offer,
 * turns on the first one that applies, and hides the HUD menu. Rate-me wins when it is due, then
 * the change-character offer when it is ready; otherwise lastState makes the watch-gift offer and
 * the free gift take turns. Continue closes the screen and passes the death flow on to GameManager
 * and the fader.
 */
using UnityEngine;

public class SpecialOffersManager : MonoBehaviour {

    [SerializeField]
    private GUIManager guiManager;
    [SerializeField]
    private IsReadyAble freeGift;
    [SerializeField]
    private IsReadyAble giftForWaching;
    [SerializeField]
    private IsReadyAble changeCharacterOffer;
    [SerializeField]
    private IsReadyAble vipOffer;
    [SerializeField]
    private RateMe rateMe;
    [SerializeField]
    private Fader fader;

    /// <summary>
    /// Starts at 1, so the first showing gives the free gift; 0 means the free gift was shown last.
    /// </summary>
    private int lastState = 1;

    private void OnEnable() {
        guiManager.Refresh();

        setstate(false);
        chooseButton();
        Singleton<GameManager>.Instance.menus.Find(menu => menu.ScreenEnum == MenuScreen.ScreenType.HUD).gameObject.SetActive(false);
    }

    private void OnDisable() {
        setstate(false);
    }

    private void setstate(bool state) {
        rateMe.gameObject.SetActive(state);
        freeGift.gameObject.SetActive(state);
        giftForWaching.gameObject.SetActive(state);
        changeCharacterOffer.gameObject.SetActive(state);
        vipOffer.gameObject.SetActive(state);
    }

    private void chooseButton() {
        if (rateMe.IsRateMeTime()) {
            rateMe.gameObject.SetActive(true);
            PlayerPrefsAdapter.RateMeShowTimes++;
            return;
        }

        if (changeCharacterOffer.IsReady()) {
            changeCharacterOffer.gameObject.SetActive(true);
            return;
        }

        // Example: the free gift sets 0, the next showing offers the watch gift if it can be shown
        // and sets 1, and the one after falls through to the free gift again. If the watch gift
        // cannot be shown, the free gift repeats.
        if (lastState == 0) {
            if (giftForWaching.CouldBeShow()) {
                giftForWaching.gameObject.SetActive(true);
                lastState++;
                return;
            }
        }

        freeGift.gameObject.SetActive(true);
        lastState = 0;
    }

    public void Continue() {
        // Disabling the object first runs OnDisable, which hides all offers before the death flow
        // continues.
        gameObject.SetActive(false);

        Singleton<GameManager>.Instance.OnPlayerDiedAction();

        GameManager.OnSessionSummary();

        fader.OnPlayerDiedAction();
    }
}
