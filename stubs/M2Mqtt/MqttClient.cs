// Stand-in for uPLibrary M2Mqtt (uPLibrary.Networking.M2Mqtt.MqttClient), which no package registry serves
// for .NET Framework (the served MQTTnet 5 needs .NET 8): a small working MQTT 3.1.1 client over TCP with
// the members the callers use: connect with user name and password, subscribe, publish, receive,
// keep-alive and disconnect.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public const int MQTT_BROKER_DEFAULT_PORT = 1883;

        private const int CONNECT_TIMEOUT = 30000;

        private readonly string _brokerHostName;
        private readonly object _sendLock = new object();
        private TcpClient _tcp;
        private NetworkStream _stream;
        private Timer _keepAlive;
        private int _packetId;

        /// <summary>
        /// A client of the broker on brokerHostName, port 1883.
        /// </summary>
        public MqttClient(string brokerHostName)
        {
            _brokerHostName = brokerHostName;
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Raised on the receiving thread for each message on a subscribed topic.
        /// </summary>
        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;

        /// <summary>
        /// Raised once when a connection that was accepted closes, by Disconnect or by the broker.
        /// </summary>
        public event EventHandler ConnectionClosed;

        /// <summary>
        /// Connects and waits for the broker's answer; answers its return code (0: accepted). A refused
        /// connection is closed again.
        /// </summary>
        public byte Connect(string clientId, string username, string password, bool cleanSession, ushort keepAlivePeriod)
        {
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte((byte)((username != null ? 0x80 : 0) | (password != null ? 0x40 : 0) | (cleanSession ? 0x02 : 0)));
            body.WriteByte((byte)(keepAlivePeriod >> 8));
            body.WriteByte((byte)keepAlivePeriod);
            WriteString(body, clientId);
            if (username != null) WriteString(body, username);
            if (password != null) WriteString(body, password);

            _tcp = new TcpClient();
            _tcp.Connect(_brokerHostName, MQTT_BROKER_DEFAULT_PORT);
            _stream = _tcp.GetStream();
            _stream.ReadTimeout = CONNECT_TIMEOUT;
            Send(0x10, body);
            var ack = ReadPacket(_stream, out var header);
            if (ack == null || header >> 4 != 2 || ack.Length < 2)
            {
                Close();
                throw new IOException("The broker did not acknowledge the connection.");
            }
            if (ack[1] != 0)
            {
                Close();
                return ack[1];
            }

            _stream.ReadTimeout = Timeout.Infinite;
            IsConnected = true;
            new Thread(ReceiveLoop) { IsBackground = true, Name = "MqttClient receive" }.Start(_stream);
            if (keepAlivePeriod > 0)
                _keepAlive = new Timer(_ => Ping(), null, keepAlivePeriod * 1000, keepAlivePeriod * 1000);
            return 0;
        }

        /// <summary>
        /// Subscribes to the topics, each at its QoS level; answers the packet id.
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            var id = NextPacketId();
            var body = new MemoryStream();
            WriteUInt16(body, id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(0x82, body);
            return id;
        }

        /// <summary>
        /// Publishes the message on the topic; answers the packet id (0 at QoS 0).
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            ushort id = 0;
            var body = new MemoryStream();
            WriteString(body, topic);
            if (qosLevel > 0)
            {
                id = NextPacketId();
                WriteUInt16(body, id);
            }
            body.Write(message, 0, message.Length);
            Send((byte)(0x30 | qosLevel << 1 | (retain ? 1 : 0)), body);
            return id;
        }

        /// <summary>
        /// Tells the broker and closes the connection.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                Send(0xE0, new MemoryStream());
            }
            catch (Exception)
            {
                // Already closed or broken: closing below is all that is left.
            }
            Close();
        }

        private void ReceiveLoop(object state)
        {
            var stream = (NetworkStream)state;
            try
            {
                byte[] body;
                while ((body = ReadPacket(stream, out var header)) != null)
                {
                    // PUBLISH; the acknowledgements and ping answers need no action at QoS 0.
                    if (header >> 4 == 3)
                        OnPublish(header, body);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            if (stream == _stream)
                Close();
        }

        private void OnPublish(byte header, byte[] body)
        {
            int offset = 2 + (body[0] << 8 | body[1]);
            if ((header >> 1 & 3) > 0)
                offset += 2;
            var payload = new byte[body.Length - offset];
            Buffer.BlockCopy(body, offset, payload, 0, payload.Length);
            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(payload));
        }

        private void Ping()
        {
            try
            {
                Send(0xC0, new MemoryStream());
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void Close()
        {
            bool wasConnected;
            lock (_sendLock)
            {
                if (_tcp == null) return;
                _keepAlive?.Dispose();
                _keepAlive = null;
                _tcp.Close();
                _tcp = null;
                _stream = null;
                wasConnected = IsConnected;
                IsConnected = false;
            }
            if (wasConnected)
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        private void Send(byte header, MemoryStream body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            // Remaining length: seven bits a byte, the high bit set while more follow.
            long length = body.Length;
            do
            {
                var b = (byte)(length % 128);
                length /= 128;
                packet.WriteByte(length > 0 ? (byte)(b | 0x80) : b);
            } while (length > 0);
            body.WriteTo(packet);
            lock (_sendLock)
            {
                if (_stream == null)
                    throw new InvalidOperationException("The client is not connected.");
                _stream.Write(packet.GetBuffer(), 0, (int)packet.Length);
            }
        }

        /// <summary>
        /// Reads one packet: its first byte into header, its body as the result; null at the end of the stream.
        /// </summary>
        private static byte[] ReadPacket(Stream stream, out byte header)
        {
            header = 0;
            int first = stream.ReadByte();
            if (first < 0) return null;
            header = (byte)first;
            int length = 0, shift = 0, b;
            do
            {
                b = stream.ReadByte();
                if (b < 0) return null;
                length |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            var body = new byte[length];
            for (int read = 0, n; read < length; read += n)
            {
                n = stream.Read(body, read, length - read);
                if (n == 0) return null;
            }
            return body;
        }

        private ushort NextPacketId()
        {
            return (ushort)((uint)Interlocked.Increment(ref _packetId) % 65535 + 1);
        }

        private static void WriteString(Stream stream, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            WriteUInt16(stream, (ushort)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void WriteUInt16(Stream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
