/*
 * Resumes the game from the pause screen, by UI click or the remote's Pause_Play button. Resuming
 * hides this object, shows the HUD and resets time scale to 1; GameManager's pause flag is cleared
 * only in offline mode.
 */
using UnityEngine;

public class UnpauseButton : MonoBehaviour
{
    [SerializeField]
    private GameObject HUD;

    private void OnEnable()
    {
        // Subscribed only while enabled, so the remote button resumes only while this pause button
        // is shown.
        AppleRemoteController.OnButtonClick += UnPause;
    }

    private void OnDisable()
    {
        AppleRemoteController.OnButtonClick -= UnPause;
    }

    private void UnPause(AppleRemoteController.Buttons button)
    {
        if (button == AppleRemoteController.Buttons.Pause_Play)
        {
            OnButtonClick();
        }
    }

    public void OnButtonClick()
    {
        gameObject.SetActive(false);
        HUD.SetActive(true);

        Singleton<GameManager>.Instance.SetTimeScale(1.0f);
        // Online, only time scale is reset here; SetPause(false) is skipped.
        if (PhotonNetwork.offlineMode)
        {
            Singleton<GameManager>.Instance.SetPause(false);
        }
    }
}
