/*
 * Shows the end-of-match screen. On enable it ends the game session, shows the winner or loser
 * art, the ranking reward for each side and both avatars, and a few frames later gives navigation
 * focus to rematch or cancel. The rematch button stays visible only while more than one player is
 * in the room. Rematch first tries to show an ad. The flow continues only when the static OnExitAd
 * is invoked, which opens the waiting popup and hides the game GUI. Cancel disconnects and hides
 * all popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MenuNavigation;

public class MultiplayerResultsPopup : MonoBehaviour
{
    [SerializeField]
    private MultiplayerPopupManager popupManager;
    [SerializeField]
    private AdsGameAdapter adsAdapter;

    [SerializeField]
    private ClickableElement rematchButton;
    [SerializeField]
    private ClickableElement cancelButton;

    [SerializeField]
    private AvatarDynamicAdjuster myAvatar;
    [SerializeField]
    private AvatarDynamicAdjuster opponentAvatar;
    [SerializeField]
    private Text myScoreText;
    [SerializeField]
    private Text opponentScoreText;

    [SerializeField]
    private GameObject winnerObject;
    [SerializeField]
    private GameObject loserObject;

    [SerializeField]
    private Color winnerColor;
    [SerializeField]
    private Color loserColor;

    /// <summary>
    /// Starts as an empty delegate, so invoking it needs no null check even when nothing is
    /// subscribed.
    /// </summary>
    public static Action OnExitAd = delegate { };

    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy. A rematch continues only when OnExitAd fires
    /// after the ad.
    /// </summary>
    void Awake()
    {
        OnExitAd += OnExitAdAction;
    }

    void OnDestroy()
    {
        OnExitAd -= OnExitAdAction;
    }

    private void OnEnable()
    {
        Singleton<GameManager>.Instance.RunEndSessionWithDelay( 0 );  
        StartCoroutine( ActivateRightButton() );
        AdjustVisuals();
    }

    private IEnumerator ActivateRightButton()
    {
        // Waits three frames. Then it focuses cancel if fewer than two players are in the room,
        // and rematch otherwise.
        yield return null;
        yield return null;
        yield return null;

        if ( Singleton<NavigationController>.Instance != null)
        {
            if(PhotonNetwork.playerList.Length < 2 )
                Singleton<NavigationController>.Instance.Activate( cancelButton );

            else
                Singleton<NavigationController>.Instance.Activate( rematchButton );
        }
    }

    private void OnDisable()
    {
        // Pairs with the AdjustAvatarVisuals calls made on each enable.
        myAvatar.UnloadSprites();
        opponentAvatar.UnloadSprites();
    }

    private void Update()
    {
        rematchButton.transform.parent.gameObject.SetActive( PhotonNetwork.playerList.Length > 1 );
    }

    private void AdjustVisuals()
    {
        var won = SingletonPhoton<MultiplayerArbitrator>.Instance.MeWon;

        loserObject.SetActive( !won );
        winnerObject.SetActive( won );

        SetReward( myScoreText, won );
        SetReward( opponentScoreText, !won );

        myAvatar.AdjustAvatarVisuals(PlayerPrefsAdapter.SelectedAvatar);
        opponentAvatar.AdjustAvatarVisuals(SingletonPhoton<MultiplayerManager>.Instance.opponentAvatar);
    }

    private void SetReward( Text text, bool won )
    {
        var winPoints = SingletonPhoton<MultiplayerArbitrator>.Instance.winnerRankingReward;
        var losePoints = SingletonPhoton<MultiplayerArbitrator>.Instance.loserRankingReward;

        var reward = won ? winPoints : losePoints;
        // Negative rewards already carry their minus sign, so only zero or positive values get a
        // plus: 15 shows "+15", -5 shows "-5" and 0 shows "+0".
        text.text = reward < 0 ? reward.ToString() : "+" + reward.ToString();

        text.color = won ? winnerColor : loserColor;
    }

    public void OnCancelClicked()
    {
        SingletonPhoton<MultiplayerManager>.Instance.connectionManager.Disconnect();
        popupManager.HidePopups( true );
    }

    public void OnRematchClicked()
    {
        adsAdapter.tryShowAd();
    }

    private void OnExitAdAction()
    {
        popupManager.ShowPopup( MultiplayerPopup.WaitingForOpponent );
        Singleton<GameManager>.Instance.SetGuiActive( false );
    }
}
