/*
 * Shows the holders while the X2Character offer applies to the selected avatar and counts the
 * offer down. Each session summary lowers GamesWithMultipleCoins by one. On each enable the
 * holders are shown only if that count is positive, the offer is not turned off in GlobalSettings,
 * and X2Character equals SelectedAvatar; once the count is used up or the offer is off,
 * X2Character is reset to None.
 */
using UnityEngine;

public class x2CoinsVisual : MonoBehaviour
{
    public GameObject[] holders;

    /// <summary>
    /// Guards the subscription, since Start runs both from OnEnable and from Unity.
    /// </summary>
    private bool isInitialized = false;

    void Start()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            GameManager.OnSessionSummary += OnSummary;
        }
    }

    private void OnSummary()
    {
        // With a count of 2, two summaries bring it to 0, and the next enable hides the holders
        // and clears X2Character.
        PlayerPrefsAdapter.GamesWithMultipleCoins--;
    }

    private void OnEnable()
    {
        // OnEnable runs before Unity's Start, so this subscribes on the first enable; Unity's
        // later Start call then does nothing.
        Start();
        // Either condition ends the offer; the count is not reset here and may already be below 0.
        if (PlayerPrefsAdapter.GamesWithMultipleCoins <= 0 || GlobalSettings.TurnOffChangeCharacterOffer)
        {
            ChangeState(false);
            PlayerPrefsAdapter.X2Character = AvatarDefinitions.AvatarEnum.None;
        }
        else if (PlayerPrefsAdapter.X2Character == PlayerPrefsAdapter.SelectedAvatar)
        {
            ChangeState(true);
        }
        else
        {
            ChangeState(false);
        }
    }

    private void ChangeState(bool state)
    {
        foreach (GameObject holder in holders)
        {
            holder.SetActive(state);
        }
    }
}
