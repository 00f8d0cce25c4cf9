/*
 * Saved-games contract: authentication state, loaded game states keyed by save name, starting a
 * load that takes a ConflictResolver, and saving a string or bytes under a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SA.GoogleDoc;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public interface ISavedGames
{
    bool p_IsAuthenticated { get; }
    Dictionary<string, string> p_loadedGamestates { get; set; }

    void StartLoadingSavedGames(ConflictResolver conflictResolveDelegate);
    void SaveGame(string saveName, string data);
    void SaveGame(string saveName, byte[] data);
}
