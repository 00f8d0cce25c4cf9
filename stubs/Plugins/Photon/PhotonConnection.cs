// Stands in for PUN's transport (the peer and the PhotonMono handler): a TCP connection to the loopback relay in
// stubs/Servers/PhotonRelay.cs, read on its own thread and handed to the frame loop by a hidden behaviour's Update.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Carries PhotonNetwork's traffic as length-prefixed frames over one TCP connection to the relay,
/// which a background thread reads into a queue that TryReceive drains, unlike PUN, whose peer
/// speaks Photon's own protocol to Photon servers. Its value encoding knows fewer types than PUN's
/// serializer: a value of any other type is logged and travels as null.
/// </summary>
internal sealed class PhotonConnection
{
    // The relay's operations (see the wire notes at the top of PhotonRelay.cs).
    internal const byte CreateRoom = 1, JoinRoom = 2, JoinRandom = 3, RaiseEvent = 4;
    internal const byte Welcome = 101, Joined = 102, OperationFailed = 103, PlayerJoined = 104, PlayerLeft = 105, Event = 106;
    // Not sent by the relay: queued when the socket closes or cannot be opened.
    internal const byte Closed = 0;
    internal const byte CacheNone = 0, CacheAdd = 1, CacheRemove = 2;
    private const int ConnectTimeoutMilliseconds = 5000;

    private readonly ConcurrentQueue<byte[]> incoming = new ConcurrentQueue<byte[]>();
    private readonly TcpClient client = new TcpClient();
    private readonly string host;
    private readonly int port;
    private volatile NetworkStream stream;
    private volatile bool closed;

    internal PhotonConnection(string address)
    {
        int colon = address.LastIndexOf(':');
        host = colon < 0 ? address : address.Substring(0, colon);
        port = colon < 0 ? 5055 : int.Parse(address.Substring(colon + 1));
        new Thread(Run) { IsBackground = true, Name = "Photon connection" }.Start();
    }

    private void Run()
    {
        try
        {
            if (!client.ConnectAsync(host, port).Wait(ConnectTimeoutMilliseconds)) throw new TimeoutException();
            client.NoDelay = true;
            stream = client.GetStream();
            var reader = new BinaryReader(stream);
            while (!closed)
            {
                int length = reader.ReadInt32();
                byte[] body = reader.ReadBytes(length);
                if (body.Length < length || length == 0) break;
                incoming.Enqueue(body);
            }
        }
        catch (Exception) { }
        incoming.Enqueue(new[] { Closed });
    }

    internal bool TryReceive(out byte[] body) { return incoming.TryDequeue(out body); }

    internal void Send(byte operation, Action<BinaryWriter> body)
    {
        var buffer = new MemoryStream();
        var writer = new BinaryWriter(buffer);
        writer.Write(0);
        writer.Write(operation);
        body?.Invoke(writer);
        writer.Flush();
        byte[] frame = buffer.ToArray();
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
        lock (client)
        {
            if (closed || stream == null) return;
            try { stream.Write(frame, 0, frame.Length); }
            catch (Exception) { Close(); }
        }
    }

    internal void Close()
    {
        closed = true;
        client.Close();
    }

    // Event values as the relay carries them: a tag, then the value. Enums travel as their int.
    internal static void WriteValue(BinaryWriter writer, object value)
    {
        switch (value)
        {
            case null: writer.Write((byte)0); break;
            case int i: writer.Write((byte)1); writer.Write(i); break;
            case bool b: writer.Write((byte)2); writer.Write(b); break;
            case float f: writer.Write((byte)3); writer.Write(f); break;
            case string s: writer.Write((byte)4); writer.Write(s); break;
            case Vector2 v: writer.Write((byte)5); writer.Write(v.x); writer.Write(v.y); break;
            case Vector3 v: writer.Write((byte)6); writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); break;
            case Quaternion q: writer.Write((byte)7); writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w); break;
            case int[] array:
                writer.Write((byte)8);
                writer.Write(array.Length);
                foreach (int item in array) writer.Write(item);
                break;
            case Enum e: WriteValue(writer, Convert.ToInt32(e)); break;
            default:
                Debug.LogError("Photon: cannot serialize a value of type " + value.GetType().Name);
                writer.Write((byte)0);
                break;
        }
    }

    internal static object ReadValue(BinaryReader reader)
    {
        switch (reader.ReadByte())
        {
            case 1: return reader.ReadInt32();
            case 2: return reader.ReadBoolean();
            case 3: return reader.ReadSingle();
            case 4: return reader.ReadString();
            case 5: return new Vector2(reader.ReadSingle(), reader.ReadSingle());
            case 6: return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            case 7: return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            case 8:
                var array = new int[reader.ReadInt32()];
                for (int i = 0; i < array.Length; i++) array[i] = reader.ReadInt32();
                return array;
            default: return null;
        }
    }
}

/// <summary>The hidden object whose Update hands network input to the game, on the frame loop.</summary>
internal sealed class PhotonHandler : MonoBehaviour
{
    private static PhotonHandler instance;

    internal static void Ensure()
    {
        if (instance != null) return;
        var go = new GameObject("PhotonMono");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<PhotonHandler>();
    }

    private void Update()
    {
        PhotonNetwork.Service();
    }
}
