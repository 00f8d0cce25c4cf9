/*
 * Chooses which of three tile selectors on this object feeds the TileManager: single player,
 * multiplayer from a shared seed, or normal random. Each switch turns the other two off before it
 * turns one on and hands that one to the TileManager. Start begins in single player and passes its
 * first section to the other two, then switches to normal random if normalRandom is set. Joining a
 * room reruns the mode choice.
 */
using UnityEngine;

public class TileSelectorManager : MonoBehaviour
{
    [SerializeField]
    private bool normalRandom;

    private TileManager tileManager;
    private TileSelectorMulti multiSelector;
    private TileSelectorSingle singleSelector;
    private TileSelectorNormalRandom normalRandomSelector;

    private void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so it lives exactly as long as
        // this object.
        MultiplayerManager.OnPlayerJoinedRoom += RefreshSpawningMode;

        multiSelector = GetComponent<TileSelectorMulti>();
        singleSelector = GetComponent<TileSelectorSingle>();
        normalRandomSelector = GetComponent<TileSelectorNormalRandom>();
        tileManager = GetComponent<TileManager>();
    }

    private void OnDestroy()
    {
        MultiplayerManager.OnPlayerJoinedRoom -= RefreshSpawningMode;
    }

    private void Start()
    {
        TurnOnSinglePlayer();
        // The same first section is shared with both other selectors, so switching to either of
        // them keeps the same opening tile.
        var firstTile = singleSelector.GetFirstSection();
        multiSelector.SetFirstTile(firstTile);
        normalRandomSelector.SetFirstTile(firstTile);

        if (normalRandom)
        {
            TurnOnNormalRandom();
        }
    }

    public void TurnOnNormalRandom()
    {
        multiSelector.TurnOff();
        singleSelector.TurnOff();
        normalRandomSelector.TurnOn();
        tileManager.ChangeTileSelector(normalRandomSelector);
    }

    public void TurnOnSinglePlayer()
    {
        multiSelector.TurnOff();
        normalRandomSelector.TurnOff();
        singleSelector.TurnOn();
        tileManager.ChangeTileSelector(singleSelector);
    }

    public void TurnOnMultiPlayer(int seed)
    {
        // This overload stores a new seed first. The switching steps are otherwise the same as in
        // the overload below.
        multiSelector.SetSeed(seed);
        singleSelector.TurnOff();
        normalRandomSelector.TurnOff();
        multiSelector.TurnOn();
        tileManager.ChangeTileSelector(multiSelector);
    }

    /// <summary>
    /// Keeps the seed already set.
    /// </summary>
    public void TurnOnMultiPlayer()
    {
        singleSelector.TurnOff();
        normalRandomSelector.TurnOff();
        multiSelector.TurnOn();
        tileManager.ChangeTileSelector(multiSelector);
    }

    public void SetMultiplayerSeed(int seed, bool refresh)
    {
        multiSelector.SetSeed(seed);
        if (refresh)
        {
            // The whole level is laid again from the seed: restarting the selector alone would
            // leave the sections laid from the old seed in place.
            tileManager.Restart();
        }
    }

    public void RefreshSpawningMode()
    {
        // With normalRandom set, joining a room leaves the mode as it is. Otherwise offline mode
        // means single player, and online play switches to multiplayer with the seed already
        // stored.
        if (!normalRandom)
        {
            if (PhotonNetwork.offlineMode)
                TurnOnSinglePlayer();
            else
                TurnOnMultiPlayer();
        }
    }
}
