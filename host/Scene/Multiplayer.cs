// Two-player races: the mode switch and the multiplayer menu (random match, invite a friend, join by code), the
// popups of a match (searching, code, join, waiting, results, opponent left, no connection), the rank and its displays,
// the race HUD (score, distance indicator, countdown), the winner marker, and a log of the match for whoever runs two
// games side by side. The managers (MultiplayerManager, MultiplayerArbitrator, ConnectionManager, AdsGameAdapter) are
// made in Managers.cs; the networked avatar prefabs in Player.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public MultiplayerRank multiplayerRank;
    public MultiplayerPopupManager multiplayerPopupManager;
    public MultiplayerSubMenu multiplayerSubMenu;

    private MultiplayerHelpers multiplayerHelpers;
    private MultiplayerWinningByDistanceIndicator distanceIndicator;
    private CountingDown countingDown;
    private InfoMessage infoMessage;
    private GameObject multiplayerDebugInfo, modeSwitch, multiplayerRankDisplays, multiplayerHud;
    private GameObject randomPopup, invitePopup, joinPopup, waitingPopup, opponentLeftPopup, noConnectionPopup, resultsPopup;
    private GameObject singleModeLabel, multiModeLabel;

    partial void CreateMultiplayer()
    {
        // Ranks: one RankInfo a bundle, one required number of points a character of it (rank n of a level unlocks
        // its n-th character for races). A win brings 2 points, a loss takes 1.
        var rankInfos = new MultiplayerRank.RankInfo[Bundles.Length];
        for (int level = 0; level < Bundles.Length; level++)
            rankInfos[level] = new MultiplayerRank.RankInfo
            {
                shape = Placeholder.Sprite(),
                requiredPoints = Enumerable.Range(0, Bundles[level].Length).Select(rank => (level + 1) * (2 + 2 * (rank / 2))).ToArray()
            };
        multiplayerRank = Add<MultiplayerRank>(Child(managers, "MultiplayerRank"), ("rankInfos", rankInfos));

        // On the manager's object: SpawnPlayerWonMarkerLocal is marked as an RPC of that view.
        multiplayerHelpers = Add<MultiplayerHelpers>(multiplayerManager.gameObject, ("playerWonMarkerPrefab", CreatePlayerWonMarkerPrefab()));
        CreateMultiplayerMenu();
        CreateMultiplayerHud();
        CreateMultiplayerPopups();
        // On the manager's object, so it hears the manager's SetSeed RPC too.
        Add<MultiplayerLog>(multiplayerManager.gameObject, ("arbitrator", multiplayerArbitrator),
            ("activeTiles", Find<TileSelectorMulti>().activeTilesHolder));
        foreach (GameObject popup in new[] { randomPopup, invitePopup, joinPopup, waitingPopup, opponentLeftPopup, noConnectionPopup, resultsPopup })
            Add<MultiplayerLog.Shown>(popup);

        // Unused by the code (MultiplayerManager.debugInfo, infoMessage); kept off as a designer would in a release.
        multiplayerDebugInfo = Child(canvas, "MultiplayerDebugInfo", false);
        Add<MultiplayerDebugInfo>(multiplayerDebugInfo, ("textField", Add<Text>(multiplayerDebugInfo)));
        infoMessage = Add<InfoMessage>(Child(canvas, "InfoMessage", false));
    }

    partial void WireMultiplayer()
    {
        Set(multiplayerManager, ("debugInfo", multiplayerDebugInfo), ("infoMessage", infoMessage), ("countingDown", countingDown),
            ("popupManager", multiplayerPopupManager));
        Set(multiplayerArbitrator, ("infoMessage", infoMessage), ("helpers", multiplayerHelpers), ("popupManager", multiplayerPopupManager),
            ("distanceIndicator", distanceIndicator), ("multiplayerRank", multiplayerRank));
        Set(opponentLeftPopup.GetComponent<MultiplayerOpponentLeftPopup>(), ("connectionManager", connectionManager));
        Set(resultsPopup.GetComponent<MultiplayerResultsPopup>(), ("adsAdapter", adsGameAdapter));
        Set(multiplayerSubMenu, ("popupManager", multiplayerPopupManager));

        // In multiplayer mode the menu's full-screen start gives way to the match buttons, and the mode switch shows
        // the mode; in an online race the pause button goes (a race can't be paused).
        GameObject play = mainMenu.transform.Find("Play").gameObject;
        Add<SingleMultiGUIModeEnabling>(modeSwitch,
            ("singleplayerEnabled", new List<GameObject> { play, singleModeLabel }),
            ("multiplayerEnabled", new List<GameObject> { multiModeLabel, multiplayerRankDisplays, multiplayerHud }));
        Add<ActiveOnlyInSingleMode>(hud, ("targets", new[] { pause }));

        // The shop's rank gating, where the shop part built a store.
        StoreBuilder storeBuilder = Find<StoreBuilder>();
        if (storeBuilder != null && storeBuilder.multiplayerRank == null) storeBuilder.multiplayerRank = multiplayerRank;
        if (storeBuilder != null && storeBuilder.rankSeparatorPrefab == null) storeBuilder.rankSeparatorPrefab = CreateRankSeparatorPrefab();
        // The shop button's fill shows the rank points in multiplayer mode (coins in single player).
        var shopButtonFill = coinsManager != null ? (Image)typeof(CoinsManager).GetField("shopButtonFill", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(coinsManager) : null;
        if (shopButtonFill != null && shopButtonFill.GetComponent<RankPointsImageFill>() == null)
        {
            Add<CommonCoroutineMethods.FillImage>(shopButtonFill.gameObject);
            Add<RankPointsImageFill>(shopButtonFill.gameObject, ("multiplayerRank", multiplayerRank), ("fillingCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)),
                ("fillingDuration", 0.5f));
        }
    }

    /// <summary>
    /// The main menu's part: the mode switch, the match buttons (shown in multiplayer mode) and the rank with its points.
    /// </summary>
    private void CreateMultiplayerMenu()
    {
        modeSwitch = ButtonObject(mainMenu, "ModeSwitch");
        singleModeLabel = Label(modeSwitch, "Mode", "1 PLAYER").gameObject;
        multiModeLabel = Label(modeSwitch, "Mode", "2 PLAYERS").gameObject;
        multiModeLabel.SetActive(false);

        GameObject subMenu = Child(mainMenu, "MultiplayerSubMenu");
        GameObject buttons = Child(subMenu, "MultiplayerButtons", false);
        GameObject random = ButtonObject(buttons, "RandomMatch");
        GameObject invite = ButtonObject(buttons, "InviteFriend");
        GameObject join = ButtonObject(buttons, "JoinFriend");
        multiplayerSubMenu = Add<MultiplayerSubMenu>(subMenu, ("holder", buttons));
        OnClick(modeSwitch, multiplayerSubMenu.ToogleActive);
        OnClick(random, multiplayerSubMenu.ConnectToRandomRoom);
        OnClick(invite, multiplayerSubMenu.ConnectAndCreateRoomForFriend);
        OnClick(join, multiplayerSubMenu.ConnectToFriend);

        multiplayerRankDisplays = Child(mainMenu, "MultiplayerRankDisplays", false);
        GameObject rank = Child(multiplayerRankDisplays, "Rank");
        Add<MultiRankObjectVisuals>(rank, ("shapeBGImage", Add<Image>(rank)), ("shapeImage", Add<Image>(Child(rank, "Shape"))),
            ("rankText", Label(rank, "RankNumber")), ("multiplayerRank", multiplayerRank));
        GameObject points = Child(multiplayerRankDisplays, "RankPointsBubble");
        Add<MultiplayerRankingBubble>(points, ("actualRankPointsText", Label(points, "RankPoints")),
            ("requiredRankPointsText", Label(points, "RankPointsRequired")), ("multiplayerRank", multiplayerRank));
    }

    /// <summary>The race's HUD (wins in this room, the height race) and the countdown before the start.</summary>
    private void CreateMultiplayerHud()
    {
        multiplayerHud = Child(hud, "MultiplayerHud", false);
        Add<MultiplayerScoreCounter>(multiplayerHud, ("myScoreText", Label(multiplayerHud, "MyScore")),
            ("opponentScoreText", Label(multiplayerHud, "OpponentScore")));
        GameObject indicator = Child(multiplayerHud, "DistanceIndicator");
        Slider slider = Add<Slider>(indicator);
        slider.value = 0.5f;
        BlinkingActive blinking = Add<BlinkingActive>(indicator, ("target", Child(indicator, "Handle")));
        blinking.enabled = false;
        distanceIndicator = Add<MultiplayerWinningByDistanceIndicator>(indicator, ("slider", slider), ("blinking", blinking));

        GameObject countdown = Child(canvas, "Countdown");
        Text number = Label(countdown, "CountdownNumber");
        number.gameObject.SetActive(false);
        countingDown = Add<CountingDown>(countdown, ("counterText", number));
    }

    /// <summary>One popup at a time under the manager's holder; each has its script, texts and buttons.</summary>
    private void CreateMultiplayerPopups()
    {
        GameObject managerObject = Child(canvas, "MultiplayerPopupManager");
        GameObject holder = Child(managerObject, "MultiplayerPopups", false);
        multiplayerPopupManager = Add<MultiplayerPopupManager>(managerObject, ("holder", holder));

        randomPopup = Child(holder, "RandomPopup", false);
        Label(randomPopup, "RandomTitle", "LOOKING FOR AN OPPONENT...");
        var random = Add<MultiplayerRandomPopup>(randomPopup, ("popupManager", multiplayerPopupManager));
        OnClick(ButtonObject(randomPopup, "CancelRandom"), random.OnCancelClicked);

        invitePopup = Child(holder, "InvitePopup", false);
        Label(invitePopup, "InviteTitle", "GIVE THIS CODE TO A FRIEND");
        var invite = Add<MultiplayerInvitePopup>(invitePopup, ("codeText", Label(invitePopup, "InviteCode")), ("popupManager", multiplayerPopupManager));
        OnClick(ButtonObject(invitePopup, "CancelInvite"), invite.OnCancelClicked);

        joinPopup = Child(holder, "JoinPopup", false);
        Label(joinPopup, "JoinTitle", "TYPE YOUR FRIEND'S CODE");
        GameObject field = Child(joinPopup, "JoinCode");
        InputField inputField = Add<InputField>(field);
        var join = Add<MultiplayerJoinPopup>(joinPopup, ("popupManager", multiplayerPopupManager), ("inputField", inputField));
        OnClick(ButtonObject(joinPopup, "SubmitCode"), join.OnSubmitClicked);
        OnClick(ButtonObject(joinPopup, "CancelJoin"), join.OnCancelClicked);

        waitingPopup = Child(holder, "WaitingPopup", false);
        Label(waitingPopup, "WaitingTitle", "WAITING FOR THE OPPONENT...");
        var waiting = Add<MultiplayerWaitingforOpponentPopup>(waitingPopup, ("popupManager", multiplayerPopupManager));
        OnClick(ButtonObject(waitingPopup, "CancelWaiting"), waiting.OnCancelClicked);

        opponentLeftPopup = Child(holder, "OpponentLeftPopup", false);
        Label(opponentLeftPopup, "OpponentLeftTitle", "YOUR OPPONENT LEFT");
        var opponentLeft = Add<MultiplayerOpponentLeftPopup>(opponentLeftPopup, ("popupManager", multiplayerPopupManager));
        OnClick(ButtonObject(opponentLeftPopup, "RunRandom"), opponentLeft.OnRunRandomClicked);
        OnClick(ButtonObject(opponentLeftPopup, "CancelOpponentLeft"), opponentLeft.OnCancelClicked);

        noConnectionPopup = Child(holder, "NoConnectionPopup", false);
        Label(noConnectionPopup, "NoConnectionTitle", "NO CONNECTION");
        var noConnection = Add<MultiplayerNoConnectionPopup>(noConnectionPopup);
        OnClick(ButtonObject(noConnectionPopup, "CancelNoConnection"), noConnection.OnCancelClicked);

        resultsPopup = CreateResultsPopup(holder);

        Set(multiplayerPopupManager, ("popups", new List<PopupDict>
        {
            new PopupDict { type = MultiplayerPopup.Random, gameObject = randomPopup },
            new PopupDict { type = MultiplayerPopup.Result, gameObject = resultsPopup },
            new PopupDict { type = MultiplayerPopup.WaitingForOpponent, gameObject = waitingPopup },
            new PopupDict { type = MultiplayerPopup.OpponentLeft, gameObject = opponentLeftPopup },
            new PopupDict { type = MultiplayerPopup.Invite, gameObject = invitePopup },
            new PopupDict { type = MultiplayerPopup.Join, gameObject = joinPopup },
            new PopupDict { type = MultiplayerPopup.NoConnection, gameObject = noConnectionPopup }
        }));
    }

    /// <summary>The result: won or lost, both players' characters with the rank points each got, rematch and leave.</summary>
    private GameObject CreateResultsPopup(GameObject holder)
    {
        GameObject popup = Child(holder, "ResultsPopup", false);
        GameObject winner = Child(popup, "Winner", false);
        Label(winner, "ResultWon", "YOU WON!");
        GameObject loser = Child(popup, "Loser", false);
        Label(loser, "ResultLost", "YOU LOST");

        GameObject me = Child(popup, "You");
        AvatarDynamicAdjuster myAvatar = ResultAvatar(me);
        Text myReward = Label(me, "YourRankPoints");
        GameObject opponent = Child(popup, "Opponent");
        AvatarDynamicAdjuster opponentAvatar = ResultAvatar(opponent);
        Text opponentReward = Label(opponent, "OpponentRankPoints");

        GameObject rematchHolder = Child(popup, "RematchHolder");
        GameObject rematch = ButtonObject(rematchHolder, "Rematch");
        GameObject leave = ButtonObject(popup, "LeaveMatch");
        var results = Add<MultiplayerResultsPopup>(popup, ("popupManager", multiplayerPopupManager),
            ("rematchButton", Add<MenuNavigation.Button>(rematch)), ("cancelButton", Add<MenuNavigation.Button>(leave)),
            ("myAvatar", myAvatar), ("opponentAvatar", opponentAvatar), ("myScoreText", myReward), ("opponentScoreText", opponentReward),
            ("winnerObject", winner), ("loserObject", loser), ("winnerColor", new Color(0.3f, 1f, 0.3f, 1f)), ("loserColor", new Color(1f, 0.3f, 0.3f, 1f)));
        OnClick(rematch, results.OnRematchClicked);
        OnClick(leave, results.OnCancelClicked);
        return popup;
    }

    private static AvatarDynamicAdjuster ResultAvatar(GameObject parent)
    {
        GameObject avatar = Child(parent, "Character");
        return Add<AvatarDynamicAdjuster>(avatar, ("showAlwaysAvatar", true), ("avatarBG", Add<Image>(avatar)),
            ("avatarShadow", Add<Image>(Child(avatar, "Shadow"))), ("avatarIcon", Add<Image>(Child(avatar, "Icon"))));
    }

    /// <summary>The winner's marker: a sign where the winner stood and bonus coins that fly out to four holders around it.</summary>
    private GameObject CreatePlayerWonMarkerPrefab()
    {
        GameObject marker = Prefab("PlayerWonMarker");
        GameObject spawnPlace = Child(marker, "SpawnPlace");
        var holders = new GameObject[4];
        for (int i = 0; i < holders.Length; i++)
        {
            holders[i] = Child(marker, "CoinHolder" + i);
            holders[i].transform.localPosition = new Vector3((i - 1.5f) * 4f, 6f, 0f);
        }
        Add<SpriteRenderer>(Child(marker, "Sign"), ("size", new Vector3(6f, 6f, 0f)));
        Add<PlayerWonMultiplayerMarker>(marker, ("bonusCoinHolders", holders), ("spawnPlace", spawnPlace), ("animationDuration", 1f));
        return marker;
    }

    /// <summary>The store's line before the characters of the rank to come: "points/required".</summary>
    private Transform CreateRankSeparatorPrefab()
    {
        var separator = new GameObject("RankSeparator", typeof(RectTransform));
        separator.transform.SetParent(prefabs.transform);
        Add<RankSeparator>(separator, ("rankImage", Add<Image>(separator)), ("rankText", Label(separator, "RankSeparatorPoints")));
        return separator.transform;
    }
}

/// <summary>
/// Not part of the game: prints how a match goes (rooms and players, the popups shown, the seed and the sections laid
/// with their heights, both avatars' places in a race twice a second, the result), so someone running two games side by
/// side, or a test reading their output, can follow it.
/// </summary>
public class MultiplayerLog : MonoBehaviour
{
    public MultiplayerArbitrator arbitrator;
    public Transform activeTiles;
    private float nextReport;
    private bool racing;
    private HashSet<Tile> laid = new HashSet<Tile>();

    /// <summary>Prints the name of the popup it is on each time the popup shows.</summary>
    public class Shown : MonoBehaviour
    {
        private void OnEnable() { Debug.Log("Popup: " + name); }
    }

    [PunRPC]
    private void SetSeed(int seed, bool refresh)
    {
        Debug.Log("Track: seed " + seed + (refresh ? ", the track starts again" : " for the track's next start"));
    }

    private void OnJoinedRoom()
    {
        if (PhotonNetwork.offlineMode) return;
        Debug.Log("Room " + PhotonNetwork.room.name + ": player " + PhotonNetwork.player.ID + " of " + PhotonNetwork.playerList.Length
                  + (PhotonNetwork.isMasterClient ? ", master" : ", not master"));
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("Room: player " + player.ID + " joined" + (PhotonNetwork.isMasterClient ? ", master" : ", not master"));
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("Room: player " + player.ID + " left");
    }

    private void OnDisconnectedFromPhoton()
    {
        if (!PhotonNetwork.offlineMode) Debug.Log("Room: disconnected");
    }

    private void Update()
    {
        MultiplayerManager manager = SingletonPhoton<MultiplayerManager>.Instance;
        if (manager == null) return;
        if (racing && !manager.arePlaying)
        {
            racing = false;
            if (arbitrator.HasWinner)
                Debug.Log("Race: " + (arbitrator.MeWon ? "won" : "lost") + ", me " + Place(arbitrator.me) + ", opponent " + Place(arbitrator.opponent)
                          + ", score " + arbitrator.MyScore + ":" + arbitrator.OpponentScore
                          + (FindObjectOfType<PlayerWonMultiplayerMarker>() != null ? ", winner marker" : ""));
            else Debug.Log("Race: ended with no winner");
        }
        if (PhotonNetwork.offlineMode) return;

        var active = new HashSet<Tile>(activeTiles.GetComponentsInChildren<Tile>());
        foreach (Tile tile in active)
            if (!laid.Contains(tile)) Debug.Log("Track: " + tile.name + " at " + Mathf.Round(tile.transform.position.y));
        laid = active;

        if (manager.arePlaying && !racing)
        {
            racing = true;
            Debug.Log("Race: started");
        }
        if (manager.arePlaying && Time.time >= nextReport)
        {
            nextReport = Time.time + 0.5f;
            Debug.Log("Race: me " + Place(arbitrator.me) + ", opponent " + Place(arbitrator.opponent));
        }
    }

    private static string Place(Transform avatar)
    {
        return avatar == null ? "gone" : "(" + avatar.position.x.ToString("0.0") + ", " + avatar.position.y.ToString("0.0") + ")";
    }
}
