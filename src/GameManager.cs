using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the session: starts a run, sends a finished single-player run to the offers screen (or
/// straight to the summary), and ends the session by putting the camera and the level back for the
/// next run. Other classes raise and hear the session events through the static delegates, which
/// start empty so they can be invoked before anyone listens.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Menu comes first, so a fresh state is never IsPlaying; PlayerLife's out-of-view crash is
    /// live only while playing.
    /// </summary>
    public enum GameState
    {
        Menu,
        IsPlaying,
        Crashed,
        VideoAd
    }

    public static Action OnSessionStarted = delegate { };
    public static Action OnSessionEnded = delegate { };
    public static Action OnSessionRestarted = delegate { };
    public static Action OnSessionSummary = delegate { };
    public static Action OnPlayerCrash = delegate { };
    public static Action OnPlayerDied = delegate { };
    public static Action OnPlayerRessurection = delegate { };
    public static Action<bool> OnContinueAfterAd = delegate { };
    public static Action OnAvatarChanged = delegate { };

    public static GameState CurrentState = GameState.Menu;
    public static bool isPaused;
    public static bool IsReadyToPlay;

    /// <summary>
    /// Key of every encrypted pref (SimpleAES): 16, 24 or 32 bytes.
    /// </summary>
    public byte[] AESKey;
    public Camera mainCamera;
    public List<MenuScreen> menus;

    [SerializeField] private InputManager inputManager;
    [SerializeField] private PlayerManager playerManager;
    [SerializeField] private TileManager tileManager;
    [SerializeField] private CameraFollowPlayer cameraFollowPlayer;
    [SerializeField] private SpecialOffersManager specialOffersManager;
    [SerializeField] private GUIManager guiManager;

    private bool firstGame = true;

    /// <summary>
    /// The statics outlive a scene, so a new GameManager starts them in the menu.
    /// </summary>
    protected override void Awakened()
    {
        CurrentState = GameState.Menu;
        isPaused = false;
        IsReadyToPlay = false;
    }

    private void OnEnable()
    {
        OnContinueAfterAd += OnContinueAfterAdAction;
        OnSessionSummary += OnSessionSummaryAction;
    }

    private void OnDisable()
    {
        OnContinueAfterAd -= OnContinueAfterAdAction;
        OnSessionSummary -= OnSessionSummaryAction;
    }

    /// <summary>
    /// A single-player run's distance adds to the total distance (the TOTAL leaderboard's score, which
    /// the menu counts up), and the signed-in account is asked to take the local scores that beat its
    /// own. Multiplayer runs count for neither, as for the record.
    /// </summary>
    private void OnSessionSummaryAction()
    {
        if (MultiplayerManager.GUIMultiplayerMode)
        {
            return;
        }

        PlayerPrefsAdapter.TotalDistance += Singleton<SessionInfo>.Instance.SessionDistance;

        RankingCloudAdapter rankingCloud = Singleton<RankingCloudAdapter>.Instance;
        if (rankingCloud != null && rankingCloud.p_rankingInstance.p_IsAuthenticated && RankingCloudAdapter.OnScoreNeedSync != null)
        {
            RankingCloudAdapter.OnScoreNeedSync(false);
        }
    }

    public bool isFirstGameInThisSession()
    {
        return firstGame;
    }

    /// <summary>
    /// With true a run starts: a single-player run is unpaused before OnSessionStarted. A race
    /// stays paused (its countdown may already run, started by the opponent's RPC) until the first
    /// jump after the countdown. The multiplayer handler calls this with false, which only sets up
    /// the run.
    /// </summary>
    public void StartGame(bool raiseSessionStarted)
    {
        // A tap during the intro or the rejoin animation is ignored.
        if (raiseSessionStarted && !IsReadyToPlay)
        {
            return;
        }

        // The finished run's totals stay readable until here: the summary shows them.
        Singleton<SessionInfo>.Instance.Restart();
        CurrentState = GameState.IsPlaying;
        firstGame = false;
        SetGuiActive(false);
        SetHudActive(true);

        if (raiseSessionStarted)
        {
            if (PhotonNetwork.offlineMode) SetPause(false);
            OnSessionStarted();
        }
    }

    public void SetInput(bool value)
    {
        inputManager.SetPlayerInputEnabled(value);
    }

    /// <summary>
    /// Pauses the player's physics and, through it, input.
    /// </summary>
    public void SetPause(bool value)
    {
        isPaused = value;
        playerManager.SetPause(value);
    }

    public void SetTimeScale(float value)
    {
        Time.timeScale = value;
    }

    /// <summary>
    /// Shows or hides the menu screens; the HUD is left as it is.
    /// </summary>
    public void SetGuiActive(bool value)
    {
        foreach (MenuScreen menu in menus)
        {
            if (menu.ScreenEnum == MenuScreen.ScreenType.Menu)
            {
                menu.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// The run is over: the session ends when the fade peaks, timed as Fader.OnPlayerDiedAction
    /// times it.
    /// </summary>
    public void OnPlayerDiedAction()
    {
        float delay = GlobalSettings.DelayAfterOffersScreen;
        if (GlobalSettings.TurnOffOffersScreen)
        {
            delay += GlobalSettings.TimeBeetwenCrashAndOffers;
        }

        RunEndSessionWithDelay(delay);
    }

    public void RunEndSessionWithDelay(float delay)
    {
        StartCoroutine(EndSessionAfterDelay(delay));
    }

    /// <summary>
    /// False is the "no continue" answer of a single-player run. The offers screen takes over and
    /// later calls OnPlayerDiedAction and the summary; with it turned off, both happen here.
    /// </summary>
    private void OnContinueAfterAdAction(bool state)
    {
        if (state)
        {
            return;
        }

        if (GlobalSettings.TurnOffOffersScreen)
        {
            OnPlayerDiedAction();
            OnSessionSummary();
        }
        else
        {
            StartCoroutine(ShowOffersAfterDelay());
        }
    }

    private IEnumerator ShowOffersAfterDelay()
    {
        yield return new WaitForSeconds(GlobalSettings.TimeBeetwenCrashAndOffers);
        specialOffersManager.gameObject.SetActive(true);
    }

    private IEnumerator EndSessionAfterDelay(float delay)
    {
        // With no delay the session ends within the call.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        EndSession();
    }

    /// <summary>
    /// The camera never moves down by itself and the level may have lost sections to
    /// TileSelectorSingle on OnSessionEnded, so both are reset before OnSessionRestarted plays the
    /// join animation that makes the player ready again.
    /// </summary>
    private void EndSession()
    {
        OnSessionEnded();
        cameraFollowPlayer.FocusTarget();
        tileManager.Restart();
        SetPause(true);
        CurrentState = GameState.Menu;
        SetHudActive(false);
        SetGuiActive(true);

        // The offers screen counts the summary up when it opens; without it, the menu does it now.
        if (GlobalSettings.TurnOffOffersScreen)
        {
            guiManager.Refresh();
        }

        OnSessionRestarted();
    }

    private void SetHudActive(bool value)
    {
        foreach (MenuScreen menu in menus)
        {
            if (menu.ScreenEnum == MenuScreen.ScreenType.HUD)
            {
                menu.gameObject.SetActive(value);
            }
        }
    }
}
