/*
 * Stores and loads game saves as Google Play saved-game snapshots, using the authentication of the
 * ranking instance held by RankingCloudAdapter. StartLoadingSavedGames asks for the list of saves.
 * Each listed save is then loaded by title, its string data is collected in p_loadedGamestates,
 * and a message is sent for each loaded save. Conflicts reported by the service are settled by the
 * resolver passed to StartLoadingSavedGames.
 */
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GoogleSaveGame : MonoBehaviour, ISavedGames
{
    private ConflictResolver m_conflictResolver;

    public bool p_IsAuthenticated
    {
        get
        {
            return Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_IsAuthenticated;
        }
    }

    /// <summary>
    /// Maps each snapshot title to its string data; it is recreated on enable and at each load
    /// start, so earlier results are discarded.
    /// </summary>
    public Dictionary<string, string> p_loadedGamestates { get; set; }

    void OnEnable()
    {
        p_loadedGamestates = new Dictionary<string, string>();
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
    }

    void OnDisable()
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
    }

    public void StartLoadingSavedGames(ConflictResolver conflictResolveDelegate)
    {
        m_conflictResolver = conflictResolveDelegate;
        p_loadedGamestates = new Dictionary<string, string>();
        SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
    }

    public void SaveGame(string saveName, string data)
    {
        SaveGame(saveName, CommonMethods.GetBytes(data));
    }

    /// <summary>
    /// The description records the local time on a 24-hour clock; the cover image is Unity's
    /// built-in black texture.
    /// </summary>
    public void SaveGame(string saveName, byte[] data)
    {
        long timeSpent = 20000; //20 seconds
        string description = "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
        SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(saveName, description, Texture2D.blackTexture, data, timeSpent);
    }

    /// <summary>
    /// Requests every listed save by title; an empty list, whatever the result, sends
    /// SaveLoadFailed instead.
    /// </summary>
    private void ActionAvailableGameSavesLoaded(GooglePlayResult res)
    {
        if (SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0)
        {
            foreach (GP_SnapshotMeta meta in SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves)
            {
                SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);
            }

        }
        else
        {
            SendMessage("SaveLoadFailed");
        }
    }


    /// <summary>
    /// A later load of the same title overwrites the stored data. Failed loads are ignored and send
    /// no message.
    /// </summary>
    private void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        if (result.isSuccess)
        {
            if (!p_loadedGamestates.ContainsKey(result.Snapshot.meta.Title))
                p_loadedGamestates.Add(result.Snapshot.meta.Title, result.Snapshot.stringData);
            else
                p_loadedGamestates[result.Snapshot.meta.Title] = result.Snapshot.stringData;
            SendMessage("SaveSuccessfullyLoaded", result.Snapshot.meta.Title);
        }

    }

    private void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        if (result.isSuccess)
        {
        }
    }

    /// <summary>
    /// Without a resolver, the first snapshot of the conflict wins; otherwise the resolver's choice
    /// is passed back to the service.
    /// </summary>
    void ActionConflict(GP_SnapshotConflict result)
    {
        GP_Snapshot snapshot1 = result.Snapshot;
        GP_Snapshot snapshot2 = result.ConflictingSnapshot;

        GP_Snapshot outSnapshot = snapshot1;
        if (m_conflictResolver != null)
        {
            outSnapshot = m_conflictResolver(snapshot1, snapshot2);
        }

        result.Resolve(outSnapshot);
    }
}
