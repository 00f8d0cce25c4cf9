// Stands in for PUN classic's PhotonNetwork: offline mode with its offline room, a connection to the loopback relay
// (stubs/Servers/PhotonRelay.cs) for rooms, RPCs, instantiation and view serialization, and the callbacks sent by
// name to active objects on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Keeps PUN classic's static API over the relay connection: offline, rooms are made locally, while
/// online operations go out as frames whose answers Service handles each frame, so callbacks reach
/// scripts on the frame loop through SendMonoMessage. Instantiated objects are tracked with their
/// owner and room, so they can be rebuilt from relay events and removed when their owner leaves or
/// the room is left.
/// </summary>
public static class PhotonNetwork
{
    /// <summary>Not PUN API: the relay that ConnectUsingSettings connects to, as "host:port".</summary>
    public static string ServerAddress = "127.0.0.1:5055";

    public static readonly int MAX_VIEW_IDS = 1000;

    /// <summary>
    /// Fixed in this stub, while PUN exposes this rate as the settable sendRateOnSerialize, which
    /// is also ten by default.
    /// </summary>
    private const int SendRateOnSerialize = 10;
    // Views instantiated outside an online room take IDs from here, clear of every actor's range.
    private const int OfflineViewIdBase = 1000000000;
    private const byte RpcEvent = 1, InstantiateEvent = 2, DestroyEvent = 3, SerializeEvent = 4;
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private sealed class Instantiation
    {
        internal GameObject root;
        internal int id;
        internal PhotonPlayer owner;
        internal Room room;
    }

    private static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    private static readonly List<Instantiation> instantiations = new List<Instantiation>();
    private static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();
    private static bool isOfflineMode;
    private static ClientState state = ClientState.PeerCreated;
    private static Room currentRoom;
    private static PhotonConnection connection;
    private static int lastViewSubId, lastOfflineViewId = OfflineViewIdBase;
    private static float serializeTimer;

    /// <summary>Offline, rooms are made locally (the offline room), every view is mine and RPCs to All run here only.</summary>
    public static bool offlineMode
    {
        get { return isOfflineMode; }
        set
        {
            if (value == isOfflineMode) return;
            if (value && connection != null)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            isOfflineMode = value;
            currentRoom = null;
            localPlayer.ID = -1;
            state = value ? ClientState.ConnectedToMaster : ClientState.Disconnected;
        }
    }

    public static bool connected
    {
        get { return isOfflineMode || state == ClientState.ConnectedToMaster || state == ClientState.Joining || state == ClientState.Joined; }
    }

    public static ClientState connectionStateDetailed { get { return state; } }

    public static bool inRoom { get { return currentRoom != null; } }

    public static Room room { get { return currentRoom; } }

    public static bool isMasterClient
    {
        get { return isOfflineMode || (InOnlineRoom && currentRoom.masterClientId == localPlayer.ID); }
    }

    public static PhotonPlayer player { get { return localPlayer; } }

    /// <summary>The players in the room by actor number, the local one included; outside rooms only the local one.</summary>
    public static PhotonPlayer[] playerList
    {
        get { return currentRoom == null ? new[] { localPlayer } : currentRoom.players.OrderBy(p => p.ID).ToArray(); }
    }

    internal static bool InOnlineRoom { get { return currentRoom != null && !currentRoom.offline && connection != null; } }

    /// <summary>Connects to ServerAddress; OnConnectedToMaster follows, or OnFailedToConnectToPhoton.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (isOfflineMode)
        {
            offlineMode = false;
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
        }
        if (connection != null)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        connection = new PhotonConnection(ServerAddress);
        PhotonHandler.Ensure();
        return true;
    }

    /// <summary>Leaves at once: the room's objects of other players go, the local player's stay.</summary>
    public static void Disconnect()
    {
        if (isOfflineMode)
        {
            offlineMode = false;
            SendMonoMessage("OnDisconnectedFromPhoton");
            return;
        }
        if (connection == null) return;
        connection.Close();
        connection = null;
        LeftRoomCleanup();
        state = ClientState.Disconnected;
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null);
    }

    /// <summary>A null name lets the server make one up. OnCreatedRoom and OnJoinedRoom follow, or OnPhotonCreateRoomFailed.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        if (isOfflineMode)
        {
            EnterOfflineRoom(roomName ?? "offline room");
            return true;
        }
        RoomOptions options = roomOptions ?? new RoomOptions();
        state = ClientState.Joining;
        connection.Send(PhotonConnection.CreateRoom, w =>
        {
            w.Write(roomName ?? "");
            w.Write(options.MaxPlayers);
            w.Write(options.IsVisible);
        });
        return true;
    }

    /// <summary>OnJoinedRoom follows, or OnPhotonJoinRoomFailed(object[] codeAndMsg).</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom")) return false;
        if (isOfflineMode)
        {
            EnterOfflineRoom(roomName);
            return true;
        }
        state = ClientState.Joining;
        connection.Send(PhotonConnection.JoinRoom, w => w.Write(roomName ?? ""));
        return true;
    }

    /// <summary>Joins a visible room with a free place; OnJoinedRoom follows, or OnPhotonRandomJoinFailed(object[] codeAndMsg).</summary>
    public static bool JoinRandomRoom()
    {
        if (!CanEnterRoom("JoinRandomRoom")) return false;
        if (isOfflineMode)
        {
            EnterOfflineRoom("offline room");
            return true;
        }
        state = ClientState.Joining;
        connection.Send(PhotonConnection.JoinRandom, null);
        return true;
    }

    private static bool CanEnterRoom(string operation)
    {
        if (isOfflineMode && currentRoom != null)
        {
            Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
            return false;
        }
        if (!isOfflineMode && state != ClientState.ConnectedToMaster)
        {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster.");
            return false;
        }
        return true;
    }

    private static void EnterOfflineRoom(string roomName)
    {
        currentRoom = new Room(roomName, true);
        localPlayer.ID = 1;
        currentRoom.players.Add(localPlayer);
        currentRoom.masterClientId = localPlayer.ID;
        state = ClientState.Joined;
        SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
    }

    /// <summary>
    /// Builds the Resources prefab with its PhotonViews' IDs and owner set before Awake. In an online room the others
    /// build it too, and so do players who join later, until it is destroyed or its owner leaves.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // The group argument is ignored in this stub; in PUN it sets the interest group that the
        // instantiated views send in.
        GameObject prefab = LoadPrefab(prefabName);
        if (prefab == null) return null;
        int count = prefab.GetComponentsInChildren<PhotonView>(true).Length;
        if (count == 0)
        {
            Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
            return null;
        }
        var ids = new int[count];
        for (int i = 0; i < count; i++) ids[i] = AllocateViewID();
        GameObject instance = Build(prefab, position, rotation, ids, localPlayer);
        if (InOnlineRoom)
        {
            SendEvent(PhotonConnection.CacheAdd, ids[0], w =>
            {
                w.Write(InstantiateEvent);
                w.Write(prefabName);
                PhotonConnection.WriteValue(w, position);
                PhotonConnection.WriteValue(w, rotation);
                PhotonConnection.WriteValue(w, ids);
            });
        }
        return instance;
    }

    /// <summary>Destroys at the end of the frame; the others destroy their copies of the local player's objects too.</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        Instantiation entry = instantiations.Find(e => ReferenceEquals(e.root, targetGo));
        if (entry != null)
        {
            instantiations.Remove(entry);
            if (InOnlineRoom && entry.room == currentRoom && entry.owner == localPlayer)
            {
                SendEvent(PhotonConnection.CacheRemove, entry.id, w =>
                {
                    w.Write(DestroyEvent);
                    w.Write(entry.id);
                });
            }
        }
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>A free view ID of the local player: actor number * MAX_VIEW_IDS + n in an online room.</summary>
    public static int AllocateViewID()
    {
        if (!InOnlineRoom) return ++lastOfflineViewId;
        for (int tries = 1; tries < MAX_VIEW_IDS; tries++)
        {
            lastViewSubId = lastViewSubId % (MAX_VIEW_IDS - 1) + 1;
            int id = localPlayer.ID * MAX_VIEW_IDS + lastViewSubId;
            if (FindView(id) == null) return id;
        }
        Debug.LogError("AllocateViewID() failed. The local player has no view IDs left.");
        return 0;
    }

    private static GameObject LoadPrefab(string prefabName)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
        return prefab;
    }

    private static GameObject Build(GameObject prefab, Vector3 position, Quaternion rotation, int[] ids, PhotonPlayer owner)
    {
        // Cloned inactive, so the views have their IDs and owner when Awake runs on activation.
        bool prefabActive = prefab.activeSelf;
        if (prefabActive) prefab.SetActive(false);
        var instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
        if (prefabActive) prefab.SetActive(true);
        PhotonView[] instanceViews = instance.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < instanceViews.Length && i < ids.Length; i++) instanceViews[i].SetInstantiated(ids[i], owner);
        instantiations.RemoveAll(e => e.root == null);
        instantiations.Add(new Instantiation { root = instance, id = ids[0], owner = owner, room = currentRoom });
        instance.SetActive(true);
        return instance;
    }

    internal static void RegisterView(PhotonView view)
    {
        if (view.viewID != 0) views[view.viewID] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        if (view.viewID != 0 && views.TryGetValue(view.viewID, out PhotonView known) && ReferenceEquals(known, view)) views.Remove(view.viewID);
    }

    private static PhotonView FindView(int viewId)
    {
        return views.TryGetValue(viewId, out PhotonView view) && view != null ? view : null;
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        // As PUN does, the call goes out before the local run, so what the local run sends arrives after it.
        if (InOnlineRoom)
        {
            byte cache = target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered ? PhotonConnection.CacheAdd : PhotonConnection.CacheNone;
            int viewId = view.viewID;
            SendEvent(cache, 0, w =>
            {
                w.Write(RpcEvent);
                w.Write(viewId);
                w.Write(methodName);
                WriteValues(w, parameters);
            });
        }
        // Only All and AllBuffered run locally, and the event carries no target, so every receiver
        // runs it; PUN sends a MasterClient RPC to the master alone and runs it locally when this
        // client is the master.
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered) ExecuteRpc(view, methodName, parameters);
    }

    private static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
    {
        int receivers = 0;
        foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo method in RpcMethods(behaviour.GetType(), methodName))
            {
                object[] arguments = Arguments(method.GetParameters(), parameters);
                if (arguments == null) continue;
                receivers++;
                object result;
                try { result = method.Invoke(behaviour, arguments); }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                    throw;
                }
                if (result is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
        }
        if (receivers == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property that takes " + parameters.Length + " argument(s).");
    }

    private static MethodInfo[] RpcMethods(Type type, string methodName)
    {
        if (rpcMethods.TryGetValue((type, methodName), out MethodInfo[] found)) return found;
        var methods = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo method in t.GetMethods(AnyInstance))
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && !methods.Any(m => m.GetBaseDefinition() == method.GetBaseDefinition()))
                    methods.Add(method);
        found = methods.ToArray();
        rpcMethods[(type, methodName)] = found;
        return found;
    }

    // Exactly as many arguments as parameters; an int from the wire fills an enum parameter.
    private static object[] Arguments(ParameterInfo[] parameters, object[] values)
    {
        // An RPC method that ends in a PhotonMessageInfo parameter never matches here, because
        // that parameter needs a value too, whereas PUN fills it with the call's sender and time.
        if (parameters.Length != values.Length) return null;
        var arguments = new object[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            object value = values[i];
            if (value == null ? type.IsValueType : !type.IsInstanceOfType(value))
            {
                if (type.IsEnum && value is int number) value = Enum.ToObject(type, number);
                else return null;
            }
            arguments[i] = value;
        }
        return arguments;
    }

    /// <summary>Runs on the frame loop (PhotonHandler.Update): network input, then the views' serialization.</summary>
    internal static void Service()
    {
        while (connection != null && connection.TryReceive(out byte[] body))
        {
            try { Handle(body); }
            catch (Exception e) { Debug.LogException(e); }
        }
        SerializeViews();
    }

    private static void Handle(byte[] body)
    {
        var reader = new BinaryReader(new MemoryStream(body));
        switch (reader.ReadByte())
        {
            case PhotonConnection.Closed:
                bool wasConnected = state != ClientState.ConnectingToMasterserver;
                connection.Close();
                connection = null;
                LeftRoomCleanup();
                state = ClientState.Disconnected;
                if (wasConnected)
                {
                    SendMonoMessage("OnConnectionFail");
                    SendMonoMessage("OnDisconnectedFromPhoton");
                }
                else SendMonoMessage("OnFailedToConnectToPhoton");
                break;
            case PhotonConnection.Welcome:
                state = ClientState.ConnectedToMaster;
                SendMonoMessage("OnConnectedToPhoton");
                SendMonoMessage("OnConnectedToMaster");
                break;
            case PhotonConnection.Joined:
                bool created = reader.ReadBoolean();
                currentRoom = new Room(reader.ReadString(), false);
                localPlayer.ID = reader.ReadInt32();
                currentRoom.masterClientId = reader.ReadInt32();
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    int actor = reader.ReadInt32();
                    currentRoom.players.Add(actor == localPlayer.ID ? localPlayer : new PhotonPlayer(false, actor));
                }
                state = ClientState.Joined;
                if (created) SendMonoMessage("OnCreatedRoom");
                SendMonoMessage("OnJoinedRoom");
                break;
            case PhotonConnection.OperationFailed:
                byte operation = reader.ReadByte();
                short code = reader.ReadInt16();
                string message = reader.ReadString();
                state = ClientState.ConnectedToMaster;
                string callback = operation == PhotonConnection.CreateRoom ? "OnPhotonCreateRoomFailed"
                    : operation == PhotonConnection.JoinRoom ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed";
                SendMonoMessage(callback, new object[] { code, message });
                break;
            case PhotonConnection.PlayerJoined:
                if (currentRoom == null) break;
                var newPlayer = new PhotonPlayer(false, reader.ReadInt32());
                currentRoom.players.Add(newPlayer);
                SendMonoMessage("OnPhotonPlayerConnected", newPlayer);
                break;
            case PhotonConnection.PlayerLeft:
                if (currentRoom == null) break;
                PhotonPlayer leaver = currentRoom.Find(reader.ReadInt32());
                int master = reader.ReadInt32();
                if (leaver == null) break;
                DestroyObjectsOf(owner => owner == leaver);
                currentRoom.players.Remove(leaver);
                bool switched = master != currentRoom.masterClientId;
                currentRoom.masterClientId = master;
                if (switched) SendMonoMessage("OnMasterClientSwitched", currentRoom.Find(master));
                SendMonoMessage("OnPhotonPlayerDisconnected", leaver);
                break;
            case PhotonConnection.Event:
                OnEvent(reader.ReadInt32(), reader);
                break;
        }
    }

    private static void OnEvent(int sender, BinaryReader reader)
    {
        if (!InOnlineRoom) return;
        PhotonPlayer senderPlayer = currentRoom.Find(sender) ?? new PhotonPlayer(false, sender);
        PhotonView view;
        switch (reader.ReadByte())
        {
            case RpcEvent:
                int rpcViewId = reader.ReadInt32();
                string methodName = reader.ReadString();
                object[] parameters = ReadValues(reader);
                view = FindView(rpcViewId);
                if (view == null) Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + rpcViewId + " but this PhotonView does not exist!");
                else ExecuteRpc(view, methodName, parameters);
                break;
            case InstantiateEvent:
                GameObject prefab = LoadPrefab(reader.ReadString());
                var position = (Vector3)PhotonConnection.ReadValue(reader);
                var rotation = (Quaternion)PhotonConnection.ReadValue(reader);
                var ids = (int[])PhotonConnection.ReadValue(reader);
                if (prefab != null) Build(prefab, position, rotation, ids, senderPlayer);
                break;
            case DestroyEvent:
                int id = reader.ReadInt32();
                DestroyObjectsOf(owner => owner == senderPlayer, id);
                break;
            case SerializeEvent:
                view = FindView(reader.ReadInt32());
                if (view != null && !view.isMine) CallObserved(view, new PhotonStream(false, ReadValues(reader).ToList()));
                break;
        }
    }

    private static void SerializeViews()
    {
        serializeTimer += Time.unscaledDeltaTime;
        if (serializeTimer < 1f / SendRateOnSerialize) return;
        serializeTimer = 0;
        if (!InOnlineRoom || currentRoom.players.Count < 2) return;
        foreach (PhotonView view in views.Values.ToArray())
        {
            // Every synchronization mode except Off sends at each tick, whereas PUN's
            // UnreliableOnChange skips a view whose data did not change.
            if (view == null || view.synchronization == ViewSynchronization.Off || view.ObservedComponents == null || view.ObservedComponents.Count == 0) continue;
            if (!view.isMine || !view.gameObject.activeInHierarchy) continue;
            var stream = new PhotonStream(true, new List<object>());
            CallObserved(view, stream);
            if (stream.Data.Count == 0 || !InOnlineRoom) continue;
            int viewId = view.viewID;
            SendEvent(PhotonConnection.CacheNone, 0, w =>
            {
                w.Write(SerializeEvent);
                w.Write(viewId);
                WriteValues(w, stream.Data);
            });
        }
    }

    // OnPhotonSerializeView found by name, as PUN does for components that do not declare IPunObservable.
    private static void CallObserved(PhotonView view, PhotonStream stream)
    {
        foreach (Component observed in view.ObservedComponents)
        {
            if (observed == null) continue;
            for (Type t = observed.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod("OnPhotonSerializeView", AnyInstance, null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
                if (method == null) continue;
                // The info passed here is empty, whereas PUN fills in the sender, the view and the
                // time stamp.
                method.Invoke(observed, new object[] { stream, new PhotonMessageInfo() });
                break;
            }
        }
    }

    private static void LeftRoomCleanup()
    {
        DestroyObjectsOf(owner => owner != localPlayer);
        currentRoom = null;
        localPlayer.ID = -1;
    }

    // Other players' copies go at once, so nothing (MultiplayerArbitrator.opponent) sees them after they left.
    private static void DestroyObjectsOf(Predicate<PhotonPlayer> owners, int id = 0)
    {
        foreach (Instantiation entry in instantiations.ToArray())
        {
            if (!owners(entry.owner) || (id != 0 && entry.id != id)) continue;
            instantiations.Remove(entry);
            if (entry.root != null) UnityEngine.Object.DestroyImmediate(entry.root);
        }
    }

    private static void SendEvent(byte cache, int key, Action<BinaryWriter> body)
    {
        connection.Send(PhotonConnection.RaiseEvent, w =>
        {
            w.Write(cache);
            w.Write(key);
            body(w);
        });
    }

    private static void WriteValues(BinaryWriter writer, IList<object> values)
    {
        writer.Write(values.Count);
        foreach (object value in values) PhotonConnection.WriteValue(writer, value);
    }

    private static object[] ReadValues(BinaryReader reader)
    {
        var values = new object[reader.ReadInt32()];
        for (int i = 0; i < values.Length; i++) values[i] = PhotonConnection.ReadValue(reader);
        return values;
    }

    /// <summary>PUN's SendMonoMessage: the callback goes to every active GameObject, by name, as SendMessage does.</summary>
    private static void SendMonoMessage(string methodName, object argument = null)
    {
        var receivers = new HashSet<GameObject>();
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (receivers.Add(behaviour.gameObject)) behaviour.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
    }
}
