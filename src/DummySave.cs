/*
 * Stands in for saved games: it is never authenticated, its save and load calls do nothing, and
 * p_loadedGamestates stays null unless a caller sets it.
 */
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;

public class DummySave : MonoBehaviour, ISavedGames {
    public bool p_IsAuthenticated
    {
        get
        {
            return false;
        }
    }

    public Dictionary<string, string> p_loadedGamestates { get; set; }

    public void StartLoadingSavedGames(ConflictResolver res) {}

    public void SaveGame(string saveName, string gamestate) {}

    public void SaveGame(string saveName, byte[] gamestate) {}
}
