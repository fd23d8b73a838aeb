// Stand-in of the Unity engine's UNET client (NetworkClient and the types around it) over a TCP
// connection. Each message is framed as in UNET: its body's size (ushort), its type (short), then its
// body. Messages are read on a background thread and handed to the handlers on the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public enum NetworkError
    {
        Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong,
        WrongOperation, VersionMismatch, CRCMismatch, DNSFailure, UsageError, Firewall, NotConnected
    }

    public enum QosType { Unreliable, UnreliableFragmented, UnreliableSequenced, Reliable, ReliableFragmented, ReliableSequenced }

    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
    }

    public class ConnectionConfig
    {
        public readonly List<QosType> Channels = new List<QosType>();
        public uint ConnectTimeout = 2000;
        /// <summary>
        /// Nothing in this stub reads DisconnectTimeout, so a silent peer is never timed out; in
        /// Unity the connection is dropped once no message has arrived for this many milliseconds.
        /// </summary>
        public uint DisconnectTimeout = 2000;
        public byte AddChannel(QosType value) { Channels.Add(value); return (byte)(Channels.Count - 1); }
    }

    public static class NetworkTransport
    {
        public static bool IsStarted { get; private set; }
        /// <summary>
        /// Init and Shutdown only flip IsStarted in this stub; in Unity they start and stop the
        /// transport layer that every client and host runs on.
        /// </summary>
        public static void Init() { IsStarted = true; }
        public static void Shutdown() { IsStarted = false; }
    }

    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;
        public NetworkWriter() { writer = new BinaryWriter(stream); }
        public void Write(string value)
        {
            byte[] b = Encoding.UTF8.GetBytes(value ?? "");
            writer.Write((ushort)b.Length);
            writer.Write(b);
        }
        public void Write(ushort value) { writer.Write(value); }
        public void Write(short value) { writer.Write(value); }
        public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }
    }

    public class NetworkReader
    {
        private readonly BinaryReader reader;
        public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer)); }
        public string ReadString() { int n = reader.ReadUInt16(); return Encoding.UTF8.GetString(reader.ReadBytes(n)); }
        public ushort ReadUInt16() { return reader.ReadUInt16(); }
        public short ReadInt16() { return reader.ReadInt16(); }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public class NetworkConnection
    {
        public NetworkError lastError = NetworkError.Ok;
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public T ReadMessage<T>() where T : MessageBase, new()
        {
            T msg = new T();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkClient
    {
        private static readonly List<NetworkClient> clients = new List<NetworkClient>();
        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private readonly ConcurrentQueue<(short type, byte[] body, NetworkError error)> inbox = new ConcurrentQueue<(short, byte[], NetworkError)>();
        private TcpClient tcp;
        private ConnectionConfig config = new ConnectionConfig();

        public NetworkConnection connection { get; private set; }
        public bool isConnected { get; private set; }

        static NetworkClient()
        {
            Player.OnFrame(() => { foreach (NetworkClient c in clients.ToArray()) c.Dispatch(); });
        }

        public NetworkClient() { clients.Add(this); }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

        /// <summary>
        /// This stub keeps the config and ignores maxConnections, so it always returns true; in
        /// Unity, maxConnections sizes the host topology the client opens.
        /// </summary>
        public bool Configure(ConnectionConfig config, int maxConnections) { this.config = config; return true; }

        public void Connect(string serverIp, int serverPort)
        {
            connection = new NetworkConnection();
            var socket = new TcpClient();
            tcp = socket;
            Task.Run(async () =>
            {
                try
                {
                    Task connect = socket.ConnectAsync(serverIp, serverPort);
                    if (await Task.WhenAny(connect, Task.Delay((int)config.ConnectTimeout)) != connect) throw new TimeoutException();
                    await connect;
                    inbox.Enqueue((MsgType.Connect, new byte[0], NetworkError.Ok));
                    Stream s = socket.GetStream();
                    while (true)
                    {
                        byte[] head = await ReadExactly(s, 4);
                        if (head == null) break;
                        byte[] body = await ReadExactly(s, BitConverter.ToUInt16(head, 0));
                        if (body == null) break;
                        inbox.Enqueue((BitConverter.ToInt16(head, 2), body, NetworkError.Ok));
                    }
                    if (tcp == socket) inbox.Enqueue((MsgType.Disconnect, new byte[0], NetworkError.Ok));
                }
                catch (Exception e)
                {
                    if (tcp == socket) inbox.Enqueue((MsgType.Disconnect, new byte[0], e is TimeoutException ? NetworkError.Timeout : NetworkError.WrongHost));
                }
            });
        }

        private static async Task<byte[]> ReadExactly(Stream s, int n)
        {
            byte[] buf = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = await s.ReadAsync(buf, got, n - got);
                if (r == 0) return null;
                got += r;
            }
            return buf;
        }

        /// <summary>Hands the messages that arrived to their handlers, on the frame loop.</summary>
        private void Dispatch()
        {
            while (inbox.TryDequeue(out var m))
            {
                if (m.type == MsgType.Connect) { if (tcp == null) continue; isConnected = true; }
                if (m.type == MsgType.Disconnect) { isConnected = false; if (connection != null) connection.lastError = m.error; }
                if (handlers.TryGetValue(m.type, out NetworkMessageDelegate h))
                {
                    try { h(new NetworkMessage { msgType = m.type, conn = connection, reader = new NetworkReader(m.body) }); }
                    catch (Exception e) { Player.Report(e); }
                }
            }
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected || tcp == null) return false;
            var w = new NetworkWriter();
            msg.Serialize(w);
            byte[] body = w.ToArray();
            var frame = new MemoryStream();
            frame.Write(BitConverter.GetBytes((ushort)body.Length));
            frame.Write(BitConverter.GetBytes(msgType));
            frame.Write(body);
            try { tcp.GetStream().Write(frame.ToArray()); return true; }
            catch (Exception) { connection.lastError = NetworkError.WrongConnection; return false; }
        }

        /// <summary>Closes the connection; the Disconnect handler is not called for it.</summary>
        public void Disconnect()
        {
            TcpClient t = tcp;
            tcp = null;
            isConnected = false;
            t?.Close();
        }
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkSystem
    {
        public class ErrorMessage : MessageBase
        {
            public int errorCode;
            public override void Deserialize(NetworkReader reader) { errorCode = reader.ReadUInt16(); }
            public override void Serialize(NetworkWriter writer) { writer.Write((ushort)errorCode); }
        }
    }
}
