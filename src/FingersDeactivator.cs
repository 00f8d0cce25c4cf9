/*
 * Destroys its GameObject once the record distance reaches distanceToTurnOff or a TV check reports
 * true, and hides the holder in multiplayer GUI mode.
 */
using UnityEngine;

public class FingersDeactivator : MonoBehaviour
{
    [SerializeField]
    private GameObject holder;
    bool initialized = false;

    [SerializeField]
    private int distanceToTurnOff = 2;

    void Awake()
	{
        TVDetector.OnTVCheck += TryDestroyFingers;
        MultiplayerManager.OnMultiGUImodeChanged += SetHolderActive;

        // Set before the first check, so the distance rule applies from Awake on; the TV flag
        // alone bypasses it.
        initialized = true;

        TryDestroyFingers(false);
    }

    private void OnEnable()
    {
        TryDestroyFingers(false);
    }

    private void OnDestroy()
	{
        TVDetector.OnTVCheck -= TryDestroyFingers;
        MultiplayerManager.OnMultiGUImodeChanged -= SetHolderActive;
    }

    void SetHolderActive()
    {
        holder.SetActive(!MultiplayerManager.GUIMultiplayerMode);
    }

    void TryDestroyFingers(bool isOnTV)
    {
        if ((PlayerPrefsAdapter.RecordDistance >= distanceToTurnOff && initialized) || isOnTV)
        {
            Destroy(gameObject);
        }
    }
}
