using UnityEngine;

[RequireComponent( typeof(PhotonView) )]
public class PhotonViewIDHolder : MonoBehaviour
{
    [SerializeField]
    private ViewIDType viewID;


    /// <summary>
    /// Applies only to scene views. It fails if the type is unset or another live holder already
    /// claimed it. The first holder to run registers the type, and later calls by that same holder
    /// still pass; a holder destroyed with an earlier scene gives its type up. Non-scene views
    /// always return true and are left untouched.
    /// </summary>
    public bool CheckAndApply()
    {
        var usedIds = PhotonViewIDDefensiveMechanism.usedIDs;

        if( GetComponent<PhotonView>().isSceneView )
        {
            if( viewID == ViewIDType.NotAssigned )
            {
                Debug.LogError( "ViewID is not set properly ! Multiplayer won't work. Gameobject: " + gameObject.name );
                return false;
            }
            else if( viewID != ViewIDType.NotAssigned )
            {
                // if key exists but is not for this gameobject (a destroyed holder reads as null)
                if( usedIds.ContainsKey( viewID ) && usedIds[viewID] != null && usedIds[viewID] != this )
                {
                    Debug.LogError( "ViewID is duplicated ! Multiplayer won't work. ID = " + viewID + "\nID is used in object1: " + usedIds[viewID].gameObject.name + "\n and object2: " + gameObject.name );
                    return false;
                }

                usedIds[viewID] = this;
            }

            // The ID comes from the fixed table, so every peer gives the same scene object the
            // same view ID.
            GetComponent<PhotonView>().viewID = GetPhotonViewID();
            return true;
        }

        else
        {
            return true;
        }
    }

    private int GetPhotonViewID()
    {
        return PhotonViewIDTable.viewIDTable[viewID];
    }
}
