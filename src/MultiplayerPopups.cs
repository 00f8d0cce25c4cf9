/*
 * Pairs each MultiplayerPopup value with its GameObject and shows at most one of them, inside a
 * shared holder. ShowPopup starts a coroutine that can wait a delay, then hides everything and
 * turns on the holder and the requested popup. HidePopups also stops pending show coroutines
 * unless it is told not to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class PopupDict
{
    public MultiplayerPopup type;
    public GameObject gameObject;
}

public class MultiplayerPopupManager : MonoBehaviour
{
    [SerializeField]
    private GameObject holder;
    [SerializeField]
    private List<PopupDict> popups;

    void Start()
    {
        HidePopups( true );
    }

    public void HidePopups( bool stopCoroutines = true )
    {
        if(stopCoroutines)StopAllCoroutines();
        holder.SetActive(false);

        foreach( PopupDict dict in popups )
        {
            dict.gameObject.SetActive( false );
        }
    }

    public void ShowPopup( MultiplayerPopup popup, float delay = 0 )
    {
        // Find returns null when no entry has that type, so every value passed here must be listed
        // in popups.
        ShowPopupByObject( popups.Find( x => x.type == popup ).gameObject, delay );
    }

    private void ShowPopupByObject( GameObject popup, float delay )
    {
        StartCoroutine( ShowPopupCoroutine( popup, delay ) );
    }

    private IEnumerator ShowPopupCoroutine( GameObject popup, float delay )
    {
        if( delay != 0f )
            yield return new WaitForSeconds( delay );
        
        HidePopups( false );
        holder.SetActive( true );
        popup.SetActive( true );
    }
}
