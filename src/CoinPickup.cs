/*
 * A collectable coin. A trigger hit hides the coin's body and plays the pickup sound, and
 * depending on what entered it may also credit coins to the session, the running total and the
 * stored gameplay count. The awarded flag, together with the active state of body, keeps a coin
 * from paying out twice. OnEnable resets both so a re-enabled coin can be collected again.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour
{
    private bool awarded;
    public GameObject body;
    public int quantity = 1;

    void OnCollected(PlayerManager playerManager, bool addCoin)
    {
        SoundManager.Instance.PlayOther(OtherSounds.CoinPickup);
        body.SetActive(false);
        awarded = true;
        if (playerManager != null)
            playerManager.avatarAnimator.RunAnimation(AvatarAnimator.PlayerAnim.Happy);
        if (addCoin)
            AddCoin(playerManager);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
		PlayerManager playerManager = col.GetComponentInParent<PlayerManager>();
        PieceExplosion pieceExplosion = col.GetComponentInParent<PieceExplosion>();
        AvatarBody ghost = col.GetComponentInParent<AvatarBody>();

        // Only the first qualifying touch awards coins. A touch after that, or while body is
        // already hidden, just forces the collected state again.
        if (!awarded && body.activeSelf)
        {
            if (playerManager != null)
            {
                OnCollected(playerManager, true);
            }
            else if (pieceExplosion != null && PhotonView.Get(pieceExplosion).isMine)
            {
                // An explosion owned by this client collects the coin with no player to animate.
                // Explosions owned by other clients leave the coin untouched.
                OnCollected(null, true);
            }
            else if (pieceExplosion != null && !PhotonView.Get(pieceExplosion).isMine)
            {
                //do nothing
            }
            else if (ghost != null && !PhotonNetwork.offlineMode)
            {
                // In an online match a ghost avatar only hides the coin without adding coins.
                // Offline, ghosts are ignored.
                OnCollected(null, false);
            }
        }
        else
        {
            body.SetActive(false);
            awarded = true;
        }
    }

    void AddCoin(PlayerManager playerManager)
    {
        // Coins double when the selected avatar is the X2 character: quantity 3 adds 6 to each of
        // the three counters below.
        int skinCoinsCoeff = (PlayerPrefsAdapter.X2Character != PlayerPrefsAdapter.SelectedAvatar) ? 1 : 2;

        SessionInfo.Instance.SessionCoins += quantity * skinCoinsCoeff;
        CoinsManager.Instance.AddTotalCoins(quantity * skinCoinsCoeff, false);
        PlayerPrefsAdapter.GamePlayCoins += quantity * skinCoinsCoeff;
    }

    void OnEnable()
    {
        body.SetActive(true);
        awarded = false;
    }


}
