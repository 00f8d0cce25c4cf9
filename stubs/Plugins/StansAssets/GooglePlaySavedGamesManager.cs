// Stand-in for Stan's Assets GooglePlaySavedGamesManager: each player's saved-game snapshots kept in the data folder.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title { get; private set; }

    internal GP_SnapshotMeta(string title)
    {
        Title = title;
    }
}

public class GP_Snapshot
{
    internal readonly byte[] bytes;

    public GP_SnapshotMeta meta { get; private set; }

    /// <summary>The data as text, read back as the scripts write it: the string's UTF-16 chars copied to bytes.</summary>
    public string stringData
    {
        get { return Encoding.Unicode.GetString(bytes); }
    }

    internal GP_Snapshot(string title, byte[] bytes)
    {
        meta = new GP_SnapshotMeta(title);
        this.bytes = bytes;
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public bool isSuccess { get; private set; }

    /// <summary>Null when the load failed.</summary>
    public GP_Snapshot Snapshot { get; private set; }

    internal GP_SpanshotLoadResult(GP_Snapshot snapshot)
    {
        isSuccess = snapshot != null;
        Snapshot = snapshot;
    }
}

/// <summary>A save over a snapshot that changed since this session last read or wrote it.</summary>
public class GP_SnapshotConflict
{
    private readonly Action<GP_Snapshot> resolve;

    /// <summary>The stored snapshot.</summary>
    public GP_Snapshot Snapshot { get; private set; }

    /// <summary>The snapshot this session tried to save.</summary>
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    internal GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot, Action<GP_Snapshot> resolve)
    {
        Snapshot = snapshot;
        ConflictingSnapshot = conflictingSnapshot;
        this.resolve = resolve;
    }

    /// <summary>Stores the chosen snapshot; the save result follows.</summary>
    public void Resolve(GP_Snapshot snapshot)
    {
        resolve(snapshot);
    }
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
    public static event Action<GP_SnapshotConflict> ActionConflict = delegate { };

    // Title → the stored version this session last read or wrote.
    private readonly Dictionary<string, int> knownVersions = new Dictionary<string, int>();

    /// <summary>Filled when LoadAvailableSavedGames answers.</summary>
    public List<GP_SnapshotMeta> AvailableGameSaves { get; } = new List<GP_SnapshotMeta>();

    public void LoadAvailableSavedGames()
    {
        NativeCallbacks.Post(() =>
        {
            AvailableGameSaves.Clear();
            foreach (string title in PlayGamesCloud.Read().Player.Snapshots.Keys)
                AvailableGameSaves.Add(new GP_SnapshotMeta(title));
            ActionAvailableGameSavesLoaded(new GooglePlayResult());
        });
    }

    public void LoadSpanshotByName(string title)
    {
        NativeCallbacks.Post(() =>
        {
            PlayGamesCloud.SnapshotRecord record;
            GP_Snapshot snapshot = null;
            if (PlayGamesCloud.Read().Player.Snapshots.TryGetValue(title, out record))
            {
                knownVersions[title] = record.Version;
                snapshot = new GP_Snapshot(title, record.Data);
            }
            ActionGameSaveLoaded(new GP_SpanshotLoadResult(snapshot));
        });
    }

    /// <summary>
    /// Saves the data under the name. When the stored snapshot changed since this session last read or wrote it, the
    /// conflict is raised instead, and the snapshot its Resolve chooses is stored.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D cover, byte[] data, long playedTimeMs)
    {
        var snapshot = new GP_Snapshot(name, (byte[])data.Clone());
        NativeCallbacks.Post(() =>
        {
            PlayGamesCloud.SnapshotRecord stored;
            int known;
            if (PlayGamesCloud.Read().Player.Snapshots.TryGetValue(name, out stored) && (!knownVersions.TryGetValue(name, out known) || known != stored.Version))
                ActionConflict(new GP_SnapshotConflict(new GP_Snapshot(name, stored.Data), snapshot, Store));
            else
                Store(snapshot);
        });
    }

    private void Store(GP_Snapshot snapshot)
    {
        string title = snapshot.meta.Title;
        PlayGamesCloud cloud = PlayGamesCloud.Read();
        PlayGamesCloud.SnapshotRecord stored;
        int version = cloud.Player.Snapshots.TryGetValue(title, out stored) ? stored.Version + 1 : 1;
        cloud.Player.Snapshots[title] = new PlayGamesCloud.SnapshotRecord { Version = version, Data = snapshot.bytes };
        cloud.Write();
        knownVersions[title] = version;
        NativeCallbacks.Post(() => ActionGameSaveResult(new GP_SpanshotLoadResult(snapshot)));
    }
}
