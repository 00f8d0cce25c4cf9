// Stand-in for Stan's Assets GooglePlayManager: leaderboards and each player's achievements kept in the data folder, the native screens logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps leaderboard scores and each player's achievement records in the PlayGamesCloud data that
/// Read loads and Write saves, and answers loads on a later frame through NativeCallbacks.Post. A
/// submitted score is stored only when it beats the player's stored best. Loading ranks that best
/// as one plus the count of strictly higher stored scores (bests 80, 80 and 50 give the 50 rank 3)
/// and caches it in a GPLeaderBoard under its span and collection. Achievements start hidden or
/// revealed from DefineAchievement, and each change is saved at once and copied into the loaded
/// list.
/// </summary>
public enum GPBoardTimeSpan
{
    TIME_SPAN_ALL_TIME
}

public enum GPCollectionType
{
    GLOBAL
}

public enum GPAchievementState
{
    STATE_UNLOCKED,
    STATE_REVEALED,
    STATE_HIDDEN
}

/// <summary>
/// Carries no status here, unlike Stan's Assets, whose results report whether the call succeeded;
/// every answer this stub posts stands for success.
/// </summary>
public class GooglePlayResult
{
}

public class GP_LeaderboardResult : GooglePlayResult
{
}

public class GP_AchievementResult : GooglePlayResult
{
}

public class GPScore
{
    /// <summary>1 for the best stored score; equal scores share a rank.</summary>
    public int Rank { get; private set; }
    public long LongScore { get; private set; }

    internal GPScore(long score, int rank)
    {
        LongScore = score;
        Rank = rank;
    }
}

public class GPLeaderBoard
{
    private readonly Dictionary<(GPBoardTimeSpan, GPCollectionType), GPScore> playerScores = new Dictionary<(GPBoardTimeSpan, GPCollectionType), GPScore>();

    /// <summary>The player's entry as last loaded for this span and collection; null when not loaded or the player has no score.</summary>
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        GPScore score;
        return playerScores.TryGetValue((timeSpan, collection), out score) ? score : null;
    }

    internal void SetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection, GPScore score)
    {
        playerScores[(timeSpan, collection)] = score;
    }
}

public class GPAchievement
{
    internal readonly string id;

    public GPAchievementState State { get; internal set; }

    internal GPAchievement(string id, GPAchievementState state)
    {
        this.id = id;
        State = state;
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionScoresListLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };

    // The achievements the game's services console defines: id → (starts hidden, steps to unlock).
    private static readonly Dictionary<string, (bool hidden, int totalSteps)> definitions = new Dictionary<string, (bool hidden, int totalSteps)>();

    private readonly Dictionary<string, GPLeaderBoard> leaderboards = new Dictionary<string, GPLeaderBoard>();

    /// <summary>
    /// Host setting: an achievement as the services console defines it. It starts hidden or revealed; one with more than
    /// one step unlocks when its increments reach totalSteps.
    /// </summary>
    public static void DefineAchievement(string achievementId, bool hidden, int totalSteps)
    {
        definitions[achievementId] = (hidden, totalSteps);
    }

    /// <summary>Null until the player has signed in.</summary>
    public GooglePlayerTemplate player
    {
        get { return SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.player; }
    }

    /// <summary>Empty until LoadAchievements has answered.</summary>
    public List<GPAchievement> Achievements { get; } = new List<GPAchievement>();

    #region Leaderboards

    /// <summary>The board keeps the player's best score.</summary>
    public void SubmitScoreById(string leaderboardId, long score, string tag)
    {
        PlayGamesCloud cloud = PlayGamesCloud.Read();
        Dictionary<string, long> entries;
        if (!cloud.Leaderboards.TryGetValue(leaderboardId, out entries))
            cloud.Leaderboards[leaderboardId] = entries = new Dictionary<string, long>();
        long best;
        if (!entries.TryGetValue(cloud.PlayerId, out best) || score > best)
        {
            entries[cloud.PlayerId] = score;
            cloud.Write();
        }
        NativeCallbacks.Post(() => ActionScoreSubmited(new GP_LeaderboardResult()));
    }

    /// <summary>Ranks the player's best among the stored scores of the board.</summary>
    public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        // maxResults is ignored and only the player's own entry is kept, whereas Stan's Assets
        // loads up to that many scores around the player.
        NativeCallbacks.Post(() =>
        {
            PlayGamesCloud cloud = PlayGamesCloud.Read();
            GPScore score = null;
            Dictionary<string, long> entries;
            long best;
            if (cloud.Leaderboards.TryGetValue(leaderboardId, out entries) && entries.TryGetValue(cloud.PlayerId, out best))
                score = new GPScore(best, 1 + entries.Values.Count(v => v > best));
            GPLeaderBoard board;
            if (!leaderboards.TryGetValue(leaderboardId, out board))
                leaderboards[leaderboardId] = board = new GPLeaderBoard();
            board.SetCurrentPlayerScore(span, collection, score);
            ActionScoresListLoaded(new GooglePlayResult());
        });
    }

    /// <summary>Null for a board not loaded yet.</summary>
    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        return leaderboards.TryGetValue(leaderboardId, out board) ? board : null;
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        Debug.Log(DescribeBoard(PlayGamesCloud.Read(), leaderboardId));
    }

    public void ShowLeaderBoardsUI()
    {
        PlayGamesCloud cloud = PlayGamesCloud.Read();
        if (cloud.Leaderboards.Count == 0)
            Debug.Log("Google Play leaderboards: no scores");
        foreach (string leaderboardId in cloud.Leaderboards.Keys)
            Debug.Log(DescribeBoard(cloud, leaderboardId));
    }

    private static string DescribeBoard(PlayGamesCloud cloud, string leaderboardId)
    {
        Dictionary<string, long> entries;
        if (!cloud.Leaderboards.TryGetValue(leaderboardId, out entries) || entries.Count == 0)
            return "Google Play leaderboard " + leaderboardId + ": no scores";
        return "Google Play leaderboard " + leaderboardId + ": " + string.Join(", ", entries.OrderByDescending(e => e.Value).Select(e =>
            "#" + (1 + entries.Values.Count(v => v > e.Value)) + " " + e.Value + (e.Key == cloud.PlayerId ? " (you)" : "")));
    }

    #endregion

    #region Achievements

    public void LoadAchievements()
    {
        NativeCallbacks.Post(() =>
        {
            PlayGamesCloud cloud = PlayGamesCloud.Read();
            Achievements.Clear();
            foreach (string achievementId in definitions.Keys.Union(cloud.Player.Achievements.Keys))
                Achievements.Add(new GPAchievement(achievementId, Record(cloud, achievementId).State));
            ActionAchievementsLoaded(new GooglePlayResult());
        });
    }

    /// <summary>Null for an id the loaded achievements don't have, and before loading.</summary>
    public GPAchievement GetAchievement(string achievementId)
    {
        return Achievements.FirstOrDefault(a => a.id == achievementId);
    }

    public void UnlockAchievementById(string achievementId)
    {
        Change(achievementId, record => record.State = GPAchievementState.STATE_UNLOCKED);
    }

    public void RevealAchievementById(string achievementId)
    {
        Change(achievementId, record =>
        {
            if (record.State == GPAchievementState.STATE_HIDDEN)
                record.State = GPAchievementState.STATE_REVEALED;
        });
    }

    public void IncrementAchievementById(string achievementId, int numSteps)
    {
        int totalSteps = definitions.TryGetValue(achievementId, out var definition) ? Math.Max(definition.totalSteps, 1) : 1;
        Change(achievementId, record =>
        {
            record.Steps = Math.Min(record.Steps + numSteps, totalSteps);
            if (record.Steps >= totalSteps)
                record.State = GPAchievementState.STATE_UNLOCKED;
        });
    }

    public void ShowAchievementsUI()
    {
        PlayGamesCloud cloud = PlayGamesCloud.Read();
        List<string> ids = definitions.Keys.Union(cloud.Player.Achievements.Keys).ToList();
        Debug.Log("Google Play achievements: " + (ids.Count == 0 ? "none" : string.Join(", ", ids.Select(id =>
        {
            PlayGamesCloud.AchievementRecord record = Record(cloud, id);
            return id + " " + record.State + (record.Steps > 0 ? " (" + record.Steps + " steps)" : "");
        }))));
    }

    private static PlayGamesCloud.AchievementRecord Record(PlayGamesCloud cloud, string achievementId)
    {
        PlayGamesCloud.AchievementRecord record;
        if (cloud.Player.Achievements.TryGetValue(achievementId, out record))
            return record;
        bool hidden = definitions.TryGetValue(achievementId, out var definition) && definition.hidden;
        return new PlayGamesCloud.AchievementRecord { State = hidden ? GPAchievementState.STATE_HIDDEN : GPAchievementState.STATE_REVEALED };
    }

    private void Change(string achievementId, Action<PlayGamesCloud.AchievementRecord> change)
    {
        PlayGamesCloud cloud = PlayGamesCloud.Read();
        PlayGamesCloud.AchievementRecord record = Record(cloud, achievementId);
        GPAchievementState before = record.State;
        change(record);
        cloud.Player.Achievements[achievementId] = record;
        cloud.Write();
        GPAchievement loaded = GetAchievement(achievementId);
        if (loaded != null)
            loaded.State = record.State;
        if (before != GPAchievementState.STATE_UNLOCKED && record.State == GPAchievementState.STATE_UNLOCKED)
            Debug.Log("Google Play: achievement unlocked " + achievementId);
    }

    #endregion
}
