/*
 * Presses this object's Button to pause when the app is backgrounded during an offline session, or
 * when the remote's Play/Pause or Menu button is pressed while not paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseActivetor : MonoBehaviour
{
    bool enable;

	private void OnEnable()
	{
        AppleRemoteController.OnButtonClick += PauseOnPause_MenuButton;
	}

	private void OnDisable()
	{
        AppleRemoteController.OnButtonClick -= PauseOnPause_MenuButton;
    }
	private void Awake()
	{
    }
    // Start is called before the first frame update
    void Start()
    {
        // Anonymous handlers track whether play is in progress: on from session start or a
        // continue, off on death or crash.
        GameManager.OnSessionStarted += () => enable = true;
        GameManager.OnPlayerDied += () => enable = false;
        GameManager.OnContinueAfterAd += (bool state) => enable = state;
        GameManager.OnPlayerCrash += () => enable = false;
        GameManager.OnPlayerRessurection += () =>
        {
        };
    }

    private void OnApplicationPause(bool pause)
    {
        // Only offline games auto-pause; networked sessions keep running.
        if (pause && enable && PhotonNetwork.offlineMode)
        {
            GetComponent<Button>().onClick.Invoke();
        }
    }

    public void PauseOnPause_MenuButton(AppleRemoteController.Buttons button)
    {
        if (button == AppleRemoteController.Buttons.Pause_Play || button == AppleRemoteController.Buttons.Menu)
        {
            if (!GameManager.isPaused)
            {
                GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
