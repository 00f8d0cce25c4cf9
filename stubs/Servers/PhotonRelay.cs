// Stands in for the Photon server: a relay over TCP on loopback for the Photon stand-in client (stubs/Plugins/Photon).
// Rooms of two made by name (visible or hidden), join by name or at random (visible rooms only), actor numbers, the
// master client and its hand-over, events relayed in each sender's order, a room cache replayed to newcomers.
//
// Wire: each frame is an Int32 length (little-endian) and that many bytes; the first byte is the operation.
//   client -> relay: CreateRoom(string name, "" for a made-up one; byte maxPlayers; bool visible) | JoinRoom(string name)
//                    | JoinRandom | RaiseEvent(byte cache: 0 none, 1 add, 2 remove the sender's entries with this key;
//                      int key; the event's bytes, relayed as they are)
//   relay -> client: Welcome | Joined(bool created; string name; int actor; int master; int count; int[count] actors)
//                    | OperationFailed(byte operation; short code; string message) | PlayerJoined(int actor)
//                    | PlayerLeft(int actor; int master) | Event(int sender; the event's bytes)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Servers
{
    public sealed class PhotonRelay : IDisposable
    {
        internal const byte CreateRoom = 1, JoinRoom = 2, JoinRandom = 3, RaiseEvent = 4;
        internal const byte Welcome = 101, Joined = 102, OperationFailed = 103, PlayerJoined = 104, PlayerLeft = 105, Event = 106;
        private const byte CacheAdd = 1, CacheRemove = 2;
        private const short InvalidOperation = -2, GameFull = 32765, GameIdAlreadyExists = 32766, GameDoesNotExist = 32758, NoRandomMatchFound = 32760;
        private const int MaxPlayersPerRoom = 2;

        private sealed class Cached
        {
            internal int actor, key;
            internal byte[] data;
        }

        private sealed class Room
        {
            internal string name;
            internal bool visible;
            internal int maxPlayers, lastActor, master;
            internal readonly List<Peer> peers = new List<Peer>();
            internal readonly List<Cached> cache = new List<Cached>();
        }

        private sealed class Peer
        {
            internal TcpClient client;
            internal readonly BlockingCollection<byte[]> outgoing = new BlockingCollection<byte[]>();
            internal Room room;
            internal int actor;
        }

        private readonly int requestedPort;
        private readonly object gate = new object();
        private readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private readonly List<Peer> peers = new List<Peer>();
        private TcpListener listener;
        private bool disposed;

        /// <summary>The bound port, once started (a port of 0 picks a free one).</summary>
        public int Port { get; private set; }

        public PhotonRelay(int port) { requestedPort = port; }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "PhotonRelay accept" }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                client.NoDelay = true;
                var peer = new Peer { client = client };
                lock (gate)
                {
                    if (disposed)
                    {
                        client.Close();
                        continue;
                    }
                    peers.Add(peer);
                    Send(peer, Frame(Welcome, w => { }));
                }
                new Thread(() => WriteLoop(peer)) { IsBackground = true, Name = "PhotonRelay write" }.Start();
                new Thread(() => ReadLoop(peer)) { IsBackground = true, Name = "PhotonRelay read" }.Start();
            }
        }

        private void ReadLoop(Peer peer)
        {
            try
            {
                var reader = new BinaryReader(peer.client.GetStream());
                while (true)
                {
                    int length = reader.ReadInt32();
                    byte[] body = reader.ReadBytes(length);
                    if (body.Length < length || length == 0) break;
                    lock (gate) Handle(peer, body);
                }
            }
            catch (Exception) { }
            lock (gate) Drop(peer);
        }

        private static void WriteLoop(Peer peer)
        {
            try
            {
                NetworkStream stream = peer.client.GetStream();
                foreach (byte[] frame in peer.outgoing.GetConsumingEnumerable()) stream.Write(frame, 0, frame.Length);
            }
            catch (Exception) { }
            peer.client.Close();
        }

        private void Handle(Peer peer, byte[] body)
        {
            var reader = new BinaryReader(new MemoryStream(body));
            byte operation = reader.ReadByte();
            if (operation == RaiseEvent)
            {
                if (peer.room == null) return;
                byte cache = reader.ReadByte();
                int key = reader.ReadInt32();
                byte[] data = reader.ReadBytes(body.Length - (int)reader.BaseStream.Position);
                if (cache == CacheAdd) peer.room.cache.Add(new Cached { actor = peer.actor, key = key, data = data });
                else if (cache == CacheRemove) peer.room.cache.RemoveAll(c => c.actor == peer.actor && c.key == key);
                byte[] frame = EventFrame(peer.actor, data);
                foreach (Peer other in peer.room.peers) if (other != peer) Send(other, frame);
                return;
            }
            if (peer.room != null)
            {
                Fail(peer, operation, InvalidOperation, "Already in a room.");
                return;
            }
            Room room;
            switch (operation)
            {
                case CreateRoom:
                    string name = reader.ReadString();
                    int maxPlayers = reader.ReadByte();
                    bool visible = reader.ReadBoolean();
                    if (name.Length == 0) name = Guid.NewGuid().ToString();
                    if (rooms.ContainsKey(name))
                    {
                        Fail(peer, operation, GameIdAlreadyExists, "A game with the specified id already exist.");
                        return;
                    }
                    // A maxPlayers of 0, or any count above two, becomes two here, whereas the
                    // Photon server takes 0 as no player limit and accepts counts above two.
                    room = new Room { name = name, visible = visible, maxPlayers = maxPlayers == 0 || maxPlayers > MaxPlayersPerRoom ? MaxPlayersPerRoom : maxPlayers };
                    rooms.Add(name, room);
                    Enter(peer, room, true);
                    break;
                case JoinRoom:
                    if (!rooms.TryGetValue(reader.ReadString(), out room)) Fail(peer, operation, GameDoesNotExist, "Game does not exist");
                    else if (room.peers.Count >= room.maxPlayers) Fail(peer, operation, GameFull, "Game full");
                    else Enter(peer, room, false);
                    break;
                case JoinRandom:
                    // Only visibility and a free place are checked here, whereas the Photon server
                    // also skips closed rooms; this relay gives a room no closed state.
                    room = rooms.Values.FirstOrDefault(r => r.visible && r.peers.Count < r.maxPlayers);
                    if (room == null) Fail(peer, operation, NoRandomMatchFound, "No match found");
                    else Enter(peer, room, false);
                    break;
                default:
                    Fail(peer, operation, InvalidOperation, "Unknown operation " + operation);
                    break;
            }
        }

        private void Enter(Peer peer, Room room, bool created)
        {
            peer.room = room;
            peer.actor = ++room.lastActor;
            room.peers.Add(peer);
            if (room.master == 0) room.master = peer.actor;
            int[] actors = room.peers.Select(p => p.actor).ToArray();
            Send(peer, Frame(Joined, w =>
            {
                w.Write(created);
                w.Write(room.name);
                w.Write(peer.actor);
                w.Write(room.master);
                w.Write(actors.Length);
                foreach (int actor in actors) w.Write(actor);
            }));
            byte[] joined = Frame(PlayerJoined, w => w.Write(peer.actor));
            foreach (Peer other in room.peers) if (other != peer) Send(other, joined);
            foreach (Cached cached in room.cache) Send(peer, EventFrame(cached.actor, cached.data));
        }

        private void Drop(Peer peer)
        {
            if (!peers.Remove(peer)) return;
            peer.outgoing.CompleteAdding();
            Room room = peer.room;
            if (room == null) return;
            peer.room = null;
            room.peers.Remove(peer);
            room.cache.RemoveAll(c => c.actor == peer.actor);
            if (room.peers.Count == 0)
            {
                rooms.Remove(room.name);
                return;
            }
            if (room.master == peer.actor) room.master = room.peers[0].actor;
            byte[] left = Frame(PlayerLeft, w =>
            {
                w.Write(peer.actor);
                w.Write(room.master);
            });
            foreach (Peer other in room.peers) Send(other, left);
        }

        private static void Fail(Peer peer, byte operation, short code, string message)
        {
            Send(peer, Frame(OperationFailed, w =>
            {
                w.Write(operation);
                w.Write(code);
                w.Write(message);
            }));
        }

        private static void Send(Peer peer, byte[] frame)
        {
            try { peer.outgoing.Add(frame); }
            catch (InvalidOperationException) { }
        }

        private static byte[] EventFrame(int sender, byte[] data)
        {
            return Frame(Event, w =>
            {
                w.Write(sender);
                w.Write(data);
            });
        }

        private static byte[] Frame(byte operation, Action<BinaryWriter> body)
        {
            var buffer = new MemoryStream();
            var writer = new BinaryWriter(buffer);
            writer.Write(0);
            writer.Write(operation);
            body(writer);
            writer.Flush();
            byte[] frame = buffer.ToArray();
            System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
            return frame;
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                listener?.Stop();
                foreach (Peer peer in peers.ToArray())
                {
                    peer.outgoing.CompleteAdding();
                    peer.client.Close();
                }
            }
        }
    }
}
