/*
 * Drives the menu HUD. Every frame it writes total coins and session distance into their texts. On
 * Start and Refresh it animates the session coins, session distance and world exploration texts
 * with the shared TextCounting coroutine. Awake increments the app run counter and then re-runs
 * each option button's Awake, so those buttons see the updated count. When SaveLoadManager loads a
 * new save, world exploration is refreshed one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour, RefreshAble
{
    [SerializeField] private AnimationCurve textCountingCurve;
    public Text coinsText;
    public Text distanceText;
    [SerializeField] private GameObject notLoggedTemplate;
    [SerializeField] private GameObject loggedTemplate;

    public Text sessionDistance;
    public Text sessionCoins;
    public Text worldExploration;

    public List<GameObject> GUIButtonOptionList;

    /// <summary>
    /// Refreshed on Start; it is found by type, so a RankingChoosedInMenu must exist in the scene.
    /// </summary>
    private RefreshAble rankingChoosed;
    private CommonCoroutineMethods.TextCounting textCounting;

    private void Awake()
    {
        // Unsubscribed in OnDestroy, so a destroyed manager is not called on later loads.
        SaveLoadManager.OnNewSaveLoaded += OnNewSaveLoaded;
        textCounting = GetComponent<CommonCoroutineMethods.TextCounting>();
        rankingChoosed = FindObjectOfType<RankingChoosedInMenu>();
        RunAppTimes();

        // Runs after RunAppTimes, so a value of 1 here means this is the first counted run.
        if (PlayerPrefsAdapter.TotalRunAppTimes == 1)
        {
            PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
        }
    }

    private void OnDestroy()
    {
        SaveLoadManager.OnNewSaveLoaded -= OnNewSaveLoaded;
    }

    private void Start()
    {
        CoinsCounting();
        worldExplorationRefresh();
        rankingChoosed.Refresh();
    }

    private void Update()
    {
        coinsText.text = PlayerPrefsAdapter.TotalCoins.ToString();
        distanceText.text = SessionInfo.Instance.SessionDistance.ToString();
    }

    public void Refresh()
    {
        CoinsCounting();
    }

    /// <summary>
    /// Besides world exploration, this refreshes both login templates, whereas Refresh only
    /// reanimates the session counters.
    /// </summary>
    public void RefreshMainMenu()
    {
        worldExplorationRefresh();
        loggedTemplate.GetComponent<LoggedTemplate>().Refresh();
        notLoggedTemplate.GetComponent<NotLoggedTemplate>().Refresh();
    }

    private void CoinsCounting()
    {
        // Both counters start from 0 and run for 0.5 seconds along textCountingCurve.
        StartCoroutine(textCounting.StartAnim(sessionCoins, 0, SessionInfo.Instance.SessionCoins, textCountingCurve,
            .5f, string.Empty));
        StartCoroutine(textCounting.StartAnim(sessionDistance, 0, SessionInfo.Instance.SessionDistance,
            textCountingCurve, .5f, string.Empty));
    }

    private void worldExplorationRefresh()
    {
        // Counts up from the number currently shown, so the text must parse as an integer.
        StartCoroutine(textCounting.StartAnim(worldExploration, int.Parse(worldExploration.text),
            GlobalSettings.WorldExpolored, textCountingCurve, .5f, string.Empty));
    }

    private void OnNewSaveLoaded()
    {
        StartCoroutine(RefreshWorldExplorationInNextFrame());
    }

    private IEnumerator RefreshWorldExplorationInNextFrame()
    {
        // Defers the read of GlobalSettings.WorldExpolored by one frame after the load event
        // fires.
        yield return null;
        worldExplorationRefresh();
    }

    private void RunAppTimes()
    {
        // Negative counters are left unchanged; otherwise, for example, 0 becomes 1, which the
        // option buttons treat as the first run.
        if (PlayerPrefsAdapter.TotalRunAppTimes > -1)
        {
            PlayerPrefsAdapter.TotalRunAppTimes += 1;
        }

        foreach (var obj in GUIButtonOptionList)
        {
            obj.GetComponent<GUIButtonPressedOptions>().Awake();
        }
    }
}
