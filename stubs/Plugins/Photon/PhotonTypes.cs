// Stands in for PUN classic's small types: PhotonPlayer, Room, RoomOptions, TypedLobby, ClientState, PhotonTargets,
// the PunRPC attribute, PhotonMessageInfo and the SupportLogging component.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A player in the room; PhotonNetwork.player is the local one, the same instance throughout.</summary>
public class PhotonPlayer
{
    public readonly bool isLocal;

    /// <summary>The actor number in the current room (1 in the offline room, -1 outside rooms).</summary>
    public int ID { get; internal set; }

    internal PhotonPlayer(bool isLocal, int id)
    {
        this.isLocal = isLocal;
        ID = id;
    }
}

public class Room
{
    public string name { get; private set; }

    internal readonly bool offline;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterClientId;

    internal Room(string name, bool offline)
    {
        this.name = name;
        this.offline = offline;
    }

    internal PhotonPlayer Find(int actor) { return players.Find(p => p.ID == actor); }
}

public class RoomOptions
{
    private bool isVisible = true;

    /// <summary>Visible rooms can be found by JoinRandomRoom; hidden ones only by name.</summary>
    public bool IsVisible { get { return isVisible; } set { isVisible = value; } }

    /// <summary>0 lets the server decide; the relay holds two players at most.</summary>
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>The detailed connection state (PhotonNetwork.connectionStateDetailed).</summary>
public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    Joining,
    Joined,
    Disconnected
}

public enum PhotonTargets
{
    All,
    Others,
    AllBuffered,
    OthersBuffered
}

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>Passed to OnPhotonSerializeView; src only passes it through.</summary>
public struct PhotonMessageInfo
{
}

/// <summary>Logs the client's traffic for support in the real library; here it keeps its setting only.</summary>
public class SupportLogging : MonoBehaviour
{
    public bool LogTrafficStats;
}
