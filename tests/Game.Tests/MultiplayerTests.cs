using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Two-player races between two running games: each test starts the relay and host processes (each with its own data
/// folder), types their commands and reads what they print (the screen, and the match log of the scene's MultiplayerLog).
/// </summary>
public class MultiplayerMatchTests : IDisposable
{
    private readonly Servers.PhotonRelay relay = new Servers.PhotonRelay(0);
    private readonly List<GameProcess> games = new List<GameProcess>();

    public MultiplayerMatchTests()
    {
        relay.Start();
    }

    /// <summary>Games that start at once (on the relay, or on a port where no server listens).</summary>
    private GameProcess[] Launch(int count, int photonPort = 0)
    {
        var started = Enumerable.Range(0, count).Select(i => new GameProcess(photonPort != 0 ? photonPort : relay.Port)).ToArray();
        games.AddRange(started);
        return started;
    }

    /// <summary>Each game through the consent screens of a first start to the menu, switched to multiplayer mode.</summary>
    private static GameProcess[] ToMultiplayerMenu(params GameProcess[] started)
    {
        var clock = Stopwatch.StartNew();
        var waiting = started.ToList();
        while (waiting.Count > 0)
        {
            foreach (GameProcess game in waiting.ToArray())
                if (game.TowardMenu())
                {
                    game.Send("click ModeSwitch");
                    waiting.Remove(game);
                }
            if (clock.Elapsed.TotalSeconds > 30) throw new Xunit.Sdk.XunitException("no menu:\n" + string.Join("\n", waiting[0].Lines));
            Thread.Sleep(100);
        }
        foreach (GameProcess game in started) game.WaitForScreen("[button] RandomMatch");
        return started;
    }

    /// <summary>A random match of two: the first opens a room, the second finds it; the race starts when both are ready.</summary>
    private static (GameProcess a, GameProcess b) RandomMatch(GameProcess a, GameProcess b)
    {
        a.Send("click RandomMatch");
        a.WaitFor(@"^Room \S+: player 1 of 1, master$");
        b.Send("click RandomMatch");
        b.WaitFor(@"^Room \S+: player 2 of 2, not master$");
        return (a, b);
    }

    private (GameProcess a, GameProcess b) RandomMatch()
    {
        GameProcess[] both = ToMultiplayerMenu(Launch(2));
        return RandomMatch(both[0], both[1]);
    }

    /// <summary>After the countdown, taps toward the right wall until the player crashes into it.</summary>
    private static void CrashIntoTheWall(GameProcess game)
    {
        for (int i = 0; i < 8; i++) game.Send("tap right", "wait 0.15");
    }

    private static readonly string Result = "^Race: (won|lost)";

    [Fact]
    public void AFriendJoinsByTheInviteCodeAWrongCodeOrAFullRoomShowsTheErrorAndRandomMatchesStayOut()
    {
        GameProcess[] three = ToMultiplayerMenu(Launch(3));
        GameProcess inviter = three[0], friend = three[1], other = three[2];
        inviter.Send("click InviteFriend");
        string code = inviter.WaitForScreenLine("InviteCode: ").Substring("InviteCode: ".Length);
        inviter.WaitFor("^Room " + code + ": player 1 of 1, master$");
        // The inviter switches to another app to send the code, and comes back to the room.
        int disconnects = inviter.Count("^Room: disconnected$");
        inviter.Send("focus off", "frames 5", "focus on");

        other.Send("click RandomMatch");
        Assert.DoesNotMatch(code, other.WaitFor(@"^Room \S+: player 1 of 1, master$"));

        friend.Send("click JoinFriend");
        friend.WaitForScreen("[input] JoinCode: CODE...");
        friend.Send("type JoinCode XXXXX", "click SubmitCode");
        friend.WaitForScreen("[input] JoinCode: ERROR");
        friend.Send("type JoinCode " + code.ToLowerInvariant(), "click SubmitCode");
        friend.WaitFor("^Room " + code + ": player 2 of 2, not master$");
        foreach (GameProcess game in new[] { inviter, friend }) game.WaitFor("^Popup: WaitingPopup$");
        Assert.Equal(disconnects, inviter.Count("^Room: disconnected$"));

        other.Send("click CancelRandom", "frames 2", "click JoinFriend", "frames 2", "type JoinCode " + code, "click SubmitCode");
        other.WaitForScreen("[input] JoinCode: ERROR");
        Assert.Equal(0, other.Count("^Room " + code));
    }

    /// <summary>
    /// Random match, race, results and rematch, as one evening of two players (each step needs the one before, and a
    /// race takes its countdown and the result's delay).
    /// </summary>
    [Fact]
    public void ARandomMatchRacesOnOneTrackToAResultWithRankPointsAndARematchRunsOnANewSeedUntilOneLeaves()
    {
        // The random match: one room, the first player its master; both wait for each other, then start at once (both
        // are ready), each on its side of the tunnel.
        var (a, b) = RandomMatch();
        string room = Regex.Match(a.WaitFor(@"^Room \S+: player 1 of 1"), @"^Room (\S+):").Groups[1].Value;
        Assert.Contains("Popup: RandomPopup", a.Lines);
        Assert.Contains("Room " + room + ": player 2 of 2, not master", b.Lines);
        a.WaitFor("^Room: player 2 joined, master$");
        foreach (GameProcess game in new[] { a, b }) game.WaitFor("^Popup: WaitingPopup$");
        Assert.StartsWith("Race: me (-5.0, ", a.WaitFor(@"^Race: me \("));
        Assert.StartsWith("Race: me (5.0, ", b.WaitFor(@"^Race: me \("));

        // The race: a countdown on both, then the first tap lets each player go. a climbs, b crashes into the wall.
        foreach (GameProcess game in new[] { a, b }) game.WaitFor("^Race: started$");
        a.WaitForScreen("CountdownNumber: ");
        b.WaitForScreen("CountdownNumber: ");
        Thread.Sleep(3200);
        for (int i = 0; i < 3; i++) a.Send("tap left", "wait 0.35", "tap right", "wait 0.35");
        a.WaitFor(@"^Race: me \(\S+, (1\d|[2-9]\d)\.\d\)");
        Thread.Sleep(600);
        CrashIntoTheWall(b);
        Assert.Matches(@"^Race: won, me .*, score 1:0", a.WaitFor(Result));
        Assert.Matches(@"^Race: lost, me .*, score 0:1", b.WaitFor(Result));
        // b's copy of a climbed as a did, no higher (both report twice a second; a was still climbing when b crashed).
        float aClimbed = a.Reports().Max(r => r.me.y), aSeenByB = b.Reports().Max(r => r.opponent.y);
        Assert.True(aSeenByB > 10 && aSeenByB < aClimbed + 2, "a reached " + aClimbed + ", b saw it reach " + aSeenByB);
        // Both laid the same section at every height.
        Dictionary<float, string> trackA = a.Track(Result), trackB = b.Track(Result);
        float[] common = trackA.Keys.Intersect(trackB.Keys).ToArray();
        Assert.True(common.Length >= 2, string.Join(", ", trackA) + " / " + string.Join(", ", trackB));
        foreach (float y in common) Assert.Equal(trackA[y], trackB[y]);

        // The result, three seconds later: a won two rank points (and rose to rank 2), b lost one (none to lose).
        List<string> winner = a.WaitForScreen("ResultWon: YOU WON!", 6);
        foreach (string shown in new[] { "YourRankPoints: +2", "OpponentRankPoints: -1", "RankNumber: 2", "RankPoints: 0", "[button] Rematch" })
            Assert.Contains(shown, winner);
        List<string> loser = b.WaitForScreen("ResultLost: YOU LOST", 6);
        foreach (string shown in new[] { "YourRankPoints: -1", "OpponentRankPoints: +2", "RankNumber: 1", "RankPoints: 0" })
            Assert.Contains(shown, loser);

        // The rematch goes through the ad adapter; the first to ask waits for the other. The first race was laid from
        // the seed sent when b joined, the second from the one the master sent at the first race's start.
        List<string> seeds = a.Seeds(Result);
        Assert.Equal(seeds, b.Seeds(Result));
        Assert.Equal(2, seeds.Count);
        Assert.NotEqual(seeds[0], seeds[1]);
        a.Send("click Rematch");
        a.WaitForScreen("WaitingTitle: ");
        b.Send("click Rematch");
        foreach (GameProcess game in new[] { a, b }) game.WaitFor("^Race: started$", 5, 2);
        trackA = a.Track();
        trackB = b.Track();
        foreach (float y in trackA.Keys.Intersect(trackB.Keys)) Assert.Equal(trackA[y], trackB[y]);
        Thread.Sleep(3200);
        CrashIntoTheWall(a);
        Assert.Matches(@"^Race: won, .*score 1:1", b.WaitFor(Result, 8, 2));
        a.WaitForScreen("ResultLost: YOU LOST", 6);

        // a leaves: b hears the opponent left; a is back in single player, where a run ends with no result and no points.
        string points = a.WaitForScreenLine("RankPoints: ");
        a.Send("click LeaveMatch");
        b.WaitFor("^Popup: OpponentLeftPopup$");
        a.Send("click ModeSwitch");
        a.WaitForScreen("[button] Play");
        CrashIntoTheWall(a);
        a.WaitForScreen("[button] Continue");
        a.Send("click Continue");
        a.WaitForScreen("[button] ModeSwitch");
        a.Send("click ModeSwitch");
        Assert.Contains(points, a.WaitForScreen("RankPoints: "));
        Assert.Equal(2, a.Count("^Popup: ResultsPopup$"));
    }

    [Fact]
    public void AnOpponentWhoStopsAnsweringQuitsOrLosesFocusLosesTheRaceAndWithoutTheRelayThereIsNoConnection()
    {
        // The opponent stops answering: after 10 s without a check-in the watchdog takes it as gone. (A friend's room, so
        // the random matches below can't join the frozen player's room once the other has gone.) The other games start
        // meanwhile.
        GameProcess[] two = ToMultiplayerMenu(Launch(2));
        GameProcess watching = two[0], frozen = two[1];
        watching.Send("click InviteFriend");
        string code = watching.WaitForScreenLine("InviteCode: ").Substring("InviteCode: ".Length);
        watching.WaitFor("^Room " + code + ": player 1 of 1, master$");
        frozen.Send("click JoinFriend", "frames 2", "type JoinCode " + code, "click SubmitCode");
        frozen.WaitFor("^Race: started$");
        frozen.Freeze();
        GameProcess alone = Launch(1, FreePort())[0];
        GameProcess[] four = ToMultiplayerMenu(Launch(4).Append(alone).ToArray());
        alone.Send("click RandomMatch");

        // The opponent quits; the opponent loses focus (and goes back to the menu).
        var (a, quitter) = RandomMatch(four[0], four[1]);
        quitter.WaitFor("^Race: started$");
        var (b, unfocused) = RandomMatch(four[2], four[3]);
        unfocused.WaitFor("^Race: started$");
        quitter.Send("quit");
        unfocused.Send("focus off");
        Assert.Matches(@"^Race: won, me .*, opponent gone", a.WaitFor(Result));
        Assert.Matches(@"^Race: won, me .*, opponent gone", b.WaitFor(Result));
        unfocused.WaitFor("^Race: ended with no winner$");
        unfocused.WaitForScreen("[button] RandomMatch");

        // No relay: the no-connection popup, and the menu back in single-player mode.
        alone.WaitForScreen("NoConnectionTitle: NO CONNECTION");
        Assert.Contains("Mode: 1 PLAYER", alone.Screen());

        Assert.Matches(@"^Race: won, me .*, opponent gone", watching.WaitFor(Result, 20));
        Assert.Contains("Multiplayer opponent timeout WatchDog", watching.Lines);
        foreach (GameProcess winner in new[] { watching, a, b }) winner.WaitForScreen("YourRankPoints: +2");
    }

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        foreach (GameProcess game in games) game.Quit();
        foreach (GameProcess game in games) game.Dispose();
        relay.Dispose();
    }
}

/// <summary>One game: the host process (host/bin/.../Host.dll) with its own data folder, fed commands, its output read.</summary>
public sealed class GameProcess : IDisposable
{
    private static int screens, started;
    private readonly string name = "game " + Interlocked.Increment(ref started);
    private readonly Process process;
    private readonly string data = Path.Combine(Path.GetTempPath(), "game-match-" + Guid.NewGuid().ToString("N"));
    private readonly List<string> output = new List<string>();
    private bool frozen;

    public GameProcess(int photonPort)
    {
        Directory.CreateDirectory(data);
        var start = new ProcessStartInfo(DotNet(), "\"" + HostDll() + "\" --data \"" + data + "\" --photon 127.0.0.1:" + photonPort)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>Every line printed so far.</summary>
    public List<string> Lines { get { lock (output) return output.ToList(); } }

    public void Send(params string[] commands)
    {
        foreach (string command in commands) process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
    }

    /// <summary>The screen as the `screen` command prints it (its lines, without the indent).</summary>
    public List<string> Screen()
    {
        // The host runs one command a frame and answers an unknown one at once: that answer ends the screen's lines.
        string end = "screen-end-" + Interlocked.Increment(ref screens);
        Send("screen", end);
        string endText = WaitFor("^unknown command: " + end + "$");
        List<string> lines = Lines;
        int endLine = lines.IndexOf(endText);
        int first = endLine;
        while (first > 0 && lines[first - 1].StartsWith("  ")) first--;
        return lines.GetRange(first, endLine - first).Select(line => line.Substring(2)).ToList();
    }

    /// <summary>Waits until a line of the screen starts with the text; returns the screen then.</summary>
    public List<string> WaitForScreen(string text, float seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        List<string> screen;
        do
        {
            screen = Screen();
            if (screen.Any(line => line.StartsWith(text))) return screen;
            Thread.Sleep(100);
        } while (clock.Elapsed.TotalSeconds < seconds);
        throw new Xunit.Sdk.XunitException(name + ": no '" + text + "' on the screen:\n" + string.Join("\n", screen) + "\n--- log:\n" + Log());
    }

    /// <summary>The line of the screen that starts with the text, once there is one.</summary>
    public string WaitForScreenLine(string text, float seconds = 10)
    {
        return WaitForScreen(text, seconds).First(line => line.StartsWith(text));
    }

    /// <summary>Waits for the count-th line that matches; returns it.</summary>
    public string WaitFor(string pattern, float seconds = 10, int count = 1)
    {
        var regex = new Regex(pattern);
        var clock = Stopwatch.StartNew();
        while (true)
        {
            string found = Lines.Where(line => regex.IsMatch(line)).Skip(count - 1).FirstOrDefault();
            if (found != null) return found;
            if (clock.Elapsed.TotalSeconds > seconds) throw new Xunit.Sdk.XunitException(name + ": no line '" + pattern + "' in:\n" + Log());
            Thread.Sleep(50);
        }
    }

    /// <summary>How many lines so far match.</summary>
    public int Count(string pattern) { return Lines.Count(line => Regex.IsMatch(line, pattern)); }

    /// <summary>The last lines printed, apart from screens and position reports.</summary>
    private string Log()
    {
        return string.Join("\n", Lines.Where(l => !l.StartsWith("  ") && !l.StartsWith("Race: me")).TakeLast(40));
    }

    /// <summary>One step through the consent screens of a first start: true once the main menu shows.</summary>
    public bool TowardMenu()
    {
        List<string> screen = Screen();
        if (screen.Contains("[button] ModeSwitch")) return true;
        foreach (string consent in new[] { "Accept", "AcceptEula" })
            if (screen.Contains("[button] " + consent)) Send("click " + consent, "frames 5");
        return false;
    }

    /// <summary>The positions the match log reports during races: own avatar and the opponent's copy.</summary>
    public List<(Vector2 me, Vector2 opponent)> Reports()
    {
        var report = new Regex(@"^Race: me \((\S+), (\S+)\), opponent \((\S+), (\S+)\)$");
        return Lines.Select(line => report.Match(line)).Where(m => m.Success)
            .Select(m => (new Vector2(Number(m, 1), Number(m, 2)), new Vector2(Number(m, 3), Number(m, 4)))).ToList();
    }

    /// <summary>The section laid last at each height, up to the first line matching the pattern (or up to now).</summary>
    public Dictionary<float, string> Track(string until = null)
    {
        var laid = new Regex(@"^Track: (\S+) at (\S+)$");
        var track = new Dictionary<float, string>();
        foreach (string line in Lines)
        {
            if (until != null && Regex.IsMatch(line, until)) break;
            Match m = laid.Match(line);
            if (m.Success && m.Groups[1].Value != "seed") track[float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)] = m.Groups[1].Value;
        }
        return track;
    }

    /// <summary>The seeds set for the track's next start, in order, up to the first line matching the pattern.</summary>
    public List<string> Seeds(string until)
    {
        var seeds = new List<string>();
        foreach (string line in Lines)
        {
            if (Regex.IsMatch(line, until)) break;
            Match m = Regex.Match(line, @"^Track: seed (\d+)");
            if (m.Success) seeds.Add(m.Groups[1].Value);
        }
        return seeds;
    }

    private static float Number(Match m, int group) { return float.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture); }

    /// <summary>Stops the process without closing its connection, as a game that hangs.</summary>
    public void Freeze()
    {
        frozen = true;
        Process.Start("kill", "-STOP " + process.Id).WaitForExit();
    }

    /// <summary>Asks the game to quit (a frozen one is let go first).</summary>
    public void Quit()
    {
        try
        {
            if (frozen) Process.Start("kill", "-CONT " + process.Id).WaitForExit();
            frozen = false;
            if (!process.HasExited) Send("quit");
        }
        catch (Exception) { }
    }

    public void Dispose()
    {
        try
        {
            Quit();
            if (!process.WaitForExit(3000)) process.Kill();
        }
        catch (Exception) { }
        process.Dispose();
        try { Directory.Delete(data, true); } catch (Exception) { }
    }

    private static string DotNet()
    {
        string path = Environment.ProcessPath;
        return path != null && Path.GetFileNameWithoutExtension(path) == "dotnet" ? path : "dotnet";
    }

    /// <summary>The host's build output: host/bin/CONFIG/net10.0/Host.dll, CONFIG as for this test assembly.</summary>
    private static string HostDll()
    {
        var here = new DirectoryInfo(AppContext.BaseDirectory);
        string configuration = here.Parent?.Name ?? "Debug";
        for (DirectoryInfo dir = here; dir != null; dir = dir.Parent)
        {
            string dll = Path.Combine(dir.FullName, "host", "bin", configuration, "net10.0", "Host.dll");
            if (File.Exists(Path.Combine(dir.FullName, "Program.sln")) && File.Exists(dll)) return dll;
        }
        return Path.Combine(AppContext.BaseDirectory, "Host.dll");
    }
}

/// <summary>The rules the races rest on, in one game's scene: arbitration, rank points, the track's seed, the mode switch.</summary>
public class MultiplayerRuleTests : EngineTest
{
    private readonly GameScene scene;

    public MultiplayerRuleTests()
    {
        scene = GameScene.Load();
        Headless.Frames(100);
    }

    private MultiplayerArbitrator Arbitrator { get { return scene.multiplayerArbitrator; } }

    private static Transform At(float y)
    {
        var go = new GameObject("Avatar");
        go.transform.position = new Vector3(0f, y, 0f);
        return go.transform;
    }

    [Fact]
    public void ACrashLosesTheRaceOnceAndTheResultShowsAfterThreeSeconds()
    {
        MultiplayerManager.Instance.arePlaying = true;
        CustomPrefs.RankPoints = 1;
        Arbitrator.OnMeDiedByCrash();
        Assert.True(Arbitrator.HasWinner);
        Assert.False(Arbitrator.MeWon);
        Assert.False(MultiplayerManager.Instance.arePlaying);
        Assert.Equal(0, CustomPrefs.RankPoints);
        // A second report of the same race changes nothing.
        Arbitrator.OnMeDiedByCrash();
        Assert.Equal((0, 1), (Arbitrator.MyScore, Arbitrator.OpponentScore));

        Headless.Frames(140);
        Assert.DoesNotContain("ResultLost", Screen);
        Headless.Frames(20);
        Assert.Contains("ResultLost: YOU LOST", Screen);
        Assert.Contains("YourRankPoints: -1", Screen);
    }

    [Fact]
    public void AHundredUnitsAheadWinsByDistanceWithTheWinnerMarkerAndTwoRankPoints()
    {
        SessionInfo.Instance.SessionDistance = 3;
        Arbitrator.me = At(50f);
        Arbitrator.opponent = At(0f);
        Headless.Frames(2);
        Assert.Equal(0.75f, Arbitrator.WinningByDistanceFactor, 3);
        Assert.False(Arbitrator.HasWinner);

        Arbitrator.me.position = new Vector3(0f, 100f, 0f);
        Headless.Frames(2);
        Assert.True(Arbitrator.HasWinner && Arbitrator.MeWon);
        Assert.Equal(2, CustomPrefs.Rank);
        PlayerWonMultiplayerMarker marker = UnityEngine.Object.FindObjectOfType<PlayerWonMultiplayerMarker>();
        Assert.NotNull(marker);
        Assert.Equal(GlobalSettings.CoinsInPlayerWonMultiplayerMarker, marker.GetComponentsInChildren<CoinPickup>(true).Length);
        // After the marker's second of flight the bonus coins sit on their holders, collectable.
        Headless.Frames(55);
        foreach (CoinPickup coin in marker.GetComponentsInChildren<CoinPickup>(true))
        {
            Assert.Equal(coin.transform.parent.position.y, coin.transform.position.y, 2);
            Assert.True(coin.GetComponent<Collider2D>().enabled);
        }
        // The race's distance indicator blinks at the winner's end.
        Assert.True(Headless.Objects.Single(go => go.name == "DistanceIndicator").GetComponent<BlinkingActive>().enabled);
    }

    [Fact]
    public void RankPointsRiseARankWhenDueAndALevelAfterItsLastRankNeverBelowZero()
    {
        MultiplayerRank rank = scene.multiplayerRank;
        rank.AddPoints(-1);
        Assert.Equal((1, 1, 0), (CustomPrefs.RankLevel, CustomPrefs.Rank, CustomPrefs.RankPoints));
        rank.AddPoints(2);
        Assert.Equal((1, 2, 0), (CustomPrefs.RankLevel, CustomPrefs.Rank, CustomPrefs.RankPoints));
        rank.AddPoints(1);
        Assert.Equal((1, 2, 1), (CustomPrefs.RankLevel, CustomPrefs.Rank, CustomPrefs.RankPoints));

        // The last rank of the first level needs 10: a win from 9 opens the second level, keeping the point over.
        CustomPrefs.Rank = GameScene.Bundles[0].Length;
        CustomPrefs.RankPoints = 9;
        rank.AddPoints(2);
        Assert.Equal((2, 1, 1), (CustomPrefs.RankLevel, CustomPrefs.Rank, CustomPrefs.RankPoints));
        rank.AddPoints(-1);
        Assert.Equal((2, 1, 0), (CustomPrefs.RankLevel, CustomPrefs.Rank, CustomPrefs.RankPoints));
        string screen = ModeScreen();
        Assert.Contains("RankNumber: 1", screen);
        Assert.Contains("RankPointsRequired: 4", screen);
    }

    /// <summary>The menu in multiplayer mode.</summary>
    private string ModeScreen()
    {
        if (!MultiplayerManager.GUIMultiplayerMode) Assert.True(Headless.Click("ModeSwitch"), Screen);
        Headless.Frames(2);
        return Screen;
    }

    [Fact]
    public void OneSeedLaysTheSameSectionsAgainAndASessionEndedInTheCountdownForgetsItHadLoaded()
    {
        TileSelectorManager selectors = scene.tileManager.GetComponent<TileSelectorManager>();
        selectors.TurnOnMultiPlayer();
        string Laid(int seed)
        {
            selectors.SetMultiplayerSeed(seed, true);
            Headless.Frames(5);
            return string.Join(" ", UnityEngine.Object.FindObjectsOfType<Tile>().OrderBy(t => t.transform.position.y).Select(t => t.name + "@" + t.transform.position.y));
        }
        string first = Laid(1234);
        Assert.True(first.Split(' ').Length >= 2, first);
        Assert.NotEqual(first, Laid(999));
        Assert.Equal(first, Laid(1234));

        // The race's start, run here as the RPC runs it: it waits for the opponent to load, and the session ends meanwhile.
        typeof(MultiplayerManager).GetMethod("OnSessionStartedRPC", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MultiplayerManager.Instance, null);
        FieldInfo loaded = typeof(MultiplayerManager).GetField("meLoaded", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True((bool)loaded.GetValue(MultiplayerManager.Instance));
        GameManager.OnSessionEnded();
        Assert.False((bool)loaded.GetValue(MultiplayerManager.Instance));
    }

    [Fact]
    public void TheModeSwitchShowsTheMatchButtonsAndTheRankAndCarriesOnlyACharacterTheRankAllows()
    {
        PlayerPrefsAdapter.SelectedAvatar = AvatarDefinitions.AvatarEnum.Skull;
        Headless.Frames(2);
        string screen = ModeScreen();
        foreach (string shown in new[] { "[button] RandomMatch", "[button] InviteFriend", "[button] JoinFriend", "RankNumber: 1", "RankPoints: 0", "RankPointsRequired: 2", "Mode: 2 PLAYERS" })
            Assert.Contains(shown, screen);
        Assert.DoesNotContain("[button] Play", screen);
        // The second character of the first level needs rank 2.
        Assert.Equal(AvatarDefinitions.AvatarEnum.Bacteria, PlayerPrefsAdapter.SelectedAvatar);
        Headless.Frames(2);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Bacteria, scene.playerVisual.GetAvatarBody().avatarEnum);

        Assert.True(Headless.Click("ModeSwitch"), Screen);
        Headless.Frames(2);
        Assert.Contains("[button] Play", Screen);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Skull, PlayerPrefsAdapter.SelectedAvatar);
        CustomPrefs.Rank = 2;
        ModeScreen();
        Assert.Equal(AvatarDefinitions.AvatarEnum.Skull, PlayerPrefsAdapter.SelectedAvatar);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Skull, scene.playerVisual.GetAvatarBody().avatarEnum);
    }
}
