// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Helios.Exceptions;
using Helios.Net;
using Helios.Topology;

namespace Helios.Reactor.Tcp
{
    /// <summary>
    /// Listens on a port; each accepted socket becomes a connection whose reads are handed to OnReceive.
    /// </summary>
    public class TcpReactor : IReactor
    {
        /// <summary>
        /// The address a reactor made with a port alone listens on.
        /// </summary>
        public static IPAddress DefaultListenAddress { get; set; } = IPAddress.Any;

        private readonly IPEndPoint endPoint;
        private readonly int sendTimeout, receiveTimeout, sendBufferSize, receiveBufferSize, backlog;
        private readonly ConcurrentDictionary<TcpConnection, bool> connections = new ConcurrentDictionary<TcpConnection, bool>();
        private Socket listener;
        private ReactorOptions options;

        public TcpReactor(IPEndPoint endPoint)
            : this(endPoint, 5000, 5000, 8192, 8192, 100)
        {
        }

        public TcpReactor(int port, int sendTimeout, int receiveTimeout, int sendBufferSize, int receiveBufferSize,
            int keepAliveTime, int keepAliveInterval, int backlog)
            : this(new IPEndPoint(DefaultListenAddress, port), sendTimeout, receiveTimeout, sendBufferSize, receiveBufferSize, backlog)
        {
        }

        private TcpReactor(IPEndPoint endPoint, int sendTimeout, int receiveTimeout, int sendBufferSize, int receiveBufferSize, int backlog)
        {
            this.endPoint = endPoint;
            this.sendTimeout = sendTimeout;
            this.receiveTimeout = receiveTimeout;
            this.sendBufferSize = sendBufferSize;
            this.receiveBufferSize = receiveBufferSize;
            this.backlog = backlog;
        }

        public bool IsActive { get; private set; }

        public void Start(ReactorOptions options)
        {
            this.options = options ?? new ReactorOptions();
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(endPoint);
            listener.Listen(backlog);
            IsActive = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "TcpReactor " + endPoint }.Start();
        }

        private void AcceptLoop()
        {
            while (IsActive)
            {
                Socket socket;
                try
                {
                    socket = listener.Accept();
                }
                catch (Exception ex)
                {
                    if (IsActive) options.OnError?.Invoke(ex, null);
                    return;
                }
                socket.SendTimeout = sendTimeout;
                socket.SendBufferSize = sendBufferSize;
                socket.ReceiveBufferSize = receiveBufferSize;
                var connection = new TcpConnection(socket);
                connections[connection] = true;
                options.OnConnection?.Invoke(new Node((IPEndPoint)socket.RemoteEndPoint), connection);
                new Thread(() => ReceiveLoop(connection)) { IsBackground = true }.Start();
            }
        }

        private void ReceiveLoop(TcpConnection connection)
        {
            var buffer = new byte[receiveBufferSize];
            Exception reason = null;
            while (true)
            {
                int read;
                try
                {
                    read = connection.Socket.Receive(buffer);
                }
                catch (Exception ex)
                {
                    reason = ex;
                    break;
                }
                if (read <= 0) break;
                var data = new byte[read];
                Buffer.BlockCopy(buffer, 0, data, 0, read);
                try
                {
                    options.OnReceive?.Invoke(new NetworkData { Buffer = data, Length = read, RemoteHost = connection.RemoteHost, RemotePort = connection.Port }, connection);
                }
                catch (Exception ex)
                {
                    options.OnError?.Invoke(ex, connection);
                }
            }
            connections.TryRemove(connection, out _);
            connection.TryClose();
            options.OnDisconnection?.Invoke(new HeliosConnectionException("Connection closed.", reason), connection);
        }

        public void Shutdown()
        {
            IsActive = false;
            listener?.Close();
            foreach (var connection in connections.Keys)
            {
                connection.TryClose();
            }
        }
    }

    /// <summary>
    /// A socket the reactor accepted; it cannot be reopened once closed.
    /// </summary>
    public class TcpConnection : IConnection
    {
        private readonly object sendLock = new object();
        private readonly IPEndPoint remote;

        public TcpConnection(Socket socket)
        {
            Socket = socket;
            remote = (IPEndPoint)socket.RemoteEndPoint;
        }

        public Socket Socket { get; }
        public string RemoteHost => remote.Address.ToString();
        public int Port => remote.Port;
        public IPHostEntry RemoteIpAddress => new IPHostEntry { AddressList = new[] { remote.Address } };
        public ConnectionState ConnectionState => IsOpen() ? ConnectionState.Open : ConnectionState.Closed;

        public bool IsOpen() => Socket.Connected;

        public bool TryOpen() => IsOpen();

        public bool TryClose()
        {
            try
            {
                if (Socket.Connected) Socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            Socket.Close();
            return true;
        }

        public void Shutdown() => TryClose();

        public void SetLocalEndpoint(IPAddress address, int port)
        {
            throw new NotSupportedException("An accepted connection is already bound.");
        }

        public Task Send(NetworkData data) => Send(data.Buffer);

        public Task Send(byte[] buffer) => Send(buffer, TimeSpan.FromMilliseconds(Socket.SendTimeout));

        public Task Send(byte[] buffer, TimeSpan timeout)
        {
            try
            {
                lock (sendLock)
                {
                    Socket.SendTimeout = (int)timeout.TotalMilliseconds;
                    Socket.Send(buffer);
                }
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                var failed = new TaskCompletionSource<bool>();
                failed.SetException(ex);
                return failed.Task;
            }
        }

        public void Dispose() => TryClose();
    }
}
