// Stand-in for the device side of Stan's Assets Google Play and Android native: the accounts' cloud data kept in a
// file in the data folder, and the queue that hands the plug-in's answers to the scripts on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// What the services keep: the id of the account signed in on the device, the leaderboard entries of all players, and
/// each player's own achievements and snapshots.
/// </summary>
internal class PlayGamesCloud
{
    private const string FileName = "PlayGamesCloud.json";
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };
    // Used only while the host has no data folder.
    private static string memory;

    public string PlayerId;
    /// <summary>Leaderboard id → player id → best score.</summary>
    public Dictionary<string, Dictionary<string, long>> Leaderboards = new Dictionary<string, Dictionary<string, long>>();
    /// <summary>Player id → that player's achievements and snapshots.</summary>
    public Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();

    internal class PlayerRecord
    {
        public Dictionary<string, AchievementRecord> Achievements = new Dictionary<string, AchievementRecord>();
        public Dictionary<string, SnapshotRecord> Snapshots = new Dictionary<string, SnapshotRecord>();
    }

    internal class AchievementRecord
    {
        public GPAchievementState State;
        public int Steps;
    }

    internal class SnapshotRecord
    {
        public int Version;
        public byte[] Data;
    }

    /// <summary>The signed-in player's achievements and snapshots.</summary>
    internal PlayerRecord Player
    {
        get
        {
            PlayerRecord player;
            if (!Players.TryGetValue(PlayerId, out player))
                Players[PlayerId] = player = new PlayerRecord();
            return player;
        }
    }

    private static string FilePath
    {
        get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, FileName); }
    }

    internal static PlayGamesCloud Read()
    {
        string path = FilePath;
        string text = path == null ? memory : File.Exists(path) ? File.ReadAllText(path) : null;
        PlayGamesCloud cloud = text == null ? new PlayGamesCloud() : JsonSerializer.Deserialize<PlayGamesCloud>(text, Options);
        string account = GooglePlayConnection.AccountSetting;
        if (cloud.PlayerId == null || account != null && cloud.PlayerId != account)
        {
            cloud.PlayerId = account ?? Guid.NewGuid().ToString("N");
            cloud.Write();
        }
        return cloud;
    }

    internal void Write()
    {
        string text = JsonSerializer.Serialize(this, Options);
        string path = FilePath;
        if (path == null) memory = text;
        else File.WriteAllText(path, text);
    }
}

/// <summary>
/// The plug-in's answers reach the scripts from this object's Update, on the frame after the call, as the native side
/// answered on Unity's main thread. The queue goes with the world when the host resets it.
/// </summary>
internal class NativeCallbacks : MonoBehaviour
{
    private static NativeCallbacks instance;
    private readonly Queue<Action> pending = new Queue<Action>();

    internal static void Post(Action callback)
    {
        if (instance == null)
        {
            var go = new GameObject("NativeCallbacks");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<NativeCallbacks>();
        }
        instance.pending.Enqueue(callback);
    }

    private void Update()
    {
        // Answers posted while these run wait for the next frame.
        for (int count = pending.Count; count > 0; count--)
        {
            try
            {
                pending.Dequeue()();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
