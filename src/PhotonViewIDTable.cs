/*
 * Holds the fixed mapping from each ViewIDType to the PhotonView ID used for scene views. On Awake
 * it logs an error for any ID shared by two entries, for any zero ID except NotAssigned, and for
 * any ID at or above PhotonNetwork.MAX_VIEW_IDS. These checks only log; the table itself is left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhotonViewIDTable : MonoBehaviour
{
    public static Dictionary<ViewIDType, int> viewIDTable = new Dictionary<ViewIDType, int>()
    {
        { ViewIDType.NotAssigned,               0 },
        { ViewIDType.MultiplayerManager,        1 },
        { ViewIDType.StartingAvatarBody,        2 },
        { ViewIDType.StartingAvatarExplosion,   3 },
    };

    private void Awake()
    {
        foreach( var x in viewIDTable )
        {
            if( viewIDTable.Where( z => z.Value == x.Value ).Count() > 1 )
                Debug.LogError( "Duplicated viewID = " + x.Value + "\n Multiplayer won't work" );

            if( x.Value == 0 && x.Key != ViewIDType.NotAssigned )
                Debug.LogError( "ViewID == 0 spotted ! Multiplayer won't work" );

            if( x.Value >= PhotonNetwork.MAX_VIEW_IDS )
                Debug.LogError( "ViewID > PhotonNetwork.MAX_VIEW_IDS ! Multiplayer won't work. ViewIDType = " + x.Key );
        }
    }
}
