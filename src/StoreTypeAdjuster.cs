/*
 * Each time it is enabled, hides the prize machine handle, gifting and coins sections in
 * multiplayer GUI mode and shows them otherwise.
 */
using UnityEngine;

public class StoreTypeAdjuster : MonoBehaviour
{
    [SerializeField]
    private RectTransform prizeMachineHandle;
    [SerializeField]
    private RectTransform gifting;
    [SerializeField]
    private RectTransform coins;

	private void OnEnable()
	{
        // Checked only on enable, so a mode change while the store is open doesn't update it.
        if (MultiplayerManager.GUIMultiplayerMode)
        {
            TurnOnMultiplayerMode();
        }
        else
        {
            TurnOnSingleMode();
        }
    }

    void TurnOnMultiplayerMode()
    {
        prizeMachineHandle.gameObject.SetActive(false);
        gifting.gameObject.SetActive(false);
        coins.gameObject.SetActive(false);
    }

    void TurnOnSingleMode()
    {
        prizeMachineHandle.gameObject.SetActive(true);
        gifting.gameObject.SetActive(true);
        coins.gameObject.SetActive(true);
    }
}
