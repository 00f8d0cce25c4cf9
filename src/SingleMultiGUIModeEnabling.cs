/*
 * Toggles two lists of objects so that only the set for the current GUI mode is active:
 * single-player objects when GUIMultiplayerMode is false, and multiplayer objects when it is true.
 * It refreshes in Start and again whenever MultiplayerManager reports a mode change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingleMultiGUIModeEnabling : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> singleplayerEnabled;
    [SerializeField]
    private List<GameObject> multiplayerEnabled;

    void Awake()
    {
        MultiplayerManager.OnMultiGUImodeChanged += Refresh;
    }

    private void Start()
    {
        Refresh();
    }

    void OnDestroy()
    {
        MultiplayerManager.OnMultiGUImodeChanged -= Refresh;
    }

    private void Refresh()
    {
        singleplayerEnabled.ForEach( x => x.SetActive( !MultiplayerManager.GUIMultiplayerMode ) );
        multiplayerEnabled.ForEach( x => x.SetActive( MultiplayerManager.GUIMultiplayerMode ) );
    }
}
