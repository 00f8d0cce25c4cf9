// Stands in for PUN classic's PhotonView, Photon.MonoBehaviour and PhotonStream: view IDs, ownership, RPCs and the
// observed components' OnPhotonSerializeView.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    /// <summary>Off sends nothing; any other value streams the observed components about ten times a second.</summary>
    public ViewSynchronization synchronization;

    /// <summary>Components whose OnPhotonSerializeView(PhotonStream, PhotonMessageInfo) is called for this view.</summary>
    public List<Component> ObservedComponents;

    private int id;
    private PhotonPlayer ownerPlayer;
    private bool instantiated;

    /// <summary>Scene views are set at runtime (PhotonViewIDHolder); instantiated ones get theirs before Awake.</summary>
    public int viewID
    {
        get { return id; }
        set
        {
            PhotonNetwork.UnregisterView(this);
            id = value;
            PhotonNetwork.RegisterView(this);
        }
    }

    /// <summary>The player who instantiated this view; null for a scene view.</summary>
    public PhotonPlayer owner { get { return ownerPlayer; } }

    public bool isSceneView { get { return !instantiated; } }

    /// <summary>Outside an online room every view is the local player's; inside, the owner's (scene views: the master's).</summary>
    public bool isMine
    {
        get { return !PhotonNetwork.InOnlineRoom || ownerPlayer == PhotonNetwork.player || (!instantiated && PhotonNetwork.isMasterClient); }
    }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

    /// <summary>Sent to the others in an online room; All and AllBuffered also run here, inside this call.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
    }

    internal void SetInstantiated(int viewId, PhotonPlayer player)
    {
        instantiated = true;
        ownerPlayer = player;
        viewID = viewId;
    }

    private void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
    }
}

namespace Photon
{
    /// <summary>A MonoBehaviour with the PhotonView of its GameObject at hand.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView photonViewCache;

        public PhotonView photonView
        {
            get
            {
                if (photonViewCache == null) photonViewCache = PhotonView.Get(this);
                return photonViewCache;
            }
        }
    }
}

/// <summary>The values one view streams: written in order by its owner, read in the same order by the others.</summary>
public class PhotonStream
{
    private readonly bool writing;
    private readonly List<object> data;
    private int readIndex;

    internal PhotonStream(bool writing, List<object> data)
    {
        this.writing = writing;
        this.data = data;
    }

    public bool isWriting { get { return writing; } }

    internal List<object> Data { get { return data; } }

    public void Serialize(ref Vector3 value) { Serialize<Vector3>(ref value); }
    public void Serialize(ref Vector2 value) { Serialize<Vector2>(ref value); }
    public void Serialize(ref float value) { Serialize<float>(ref value); }
    public void Serialize(ref bool value) { Serialize<bool>(ref value); }

    private void Serialize<T>(ref T value)
    {
        if (writing) data.Add(value);
        else if (readIndex < data.Count && data[readIndex++] is T read) value = read;
    }
}
