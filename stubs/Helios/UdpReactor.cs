// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Helios.Net;

namespace Helios.Reactor.Udp
{
    /// <summary>
    /// Makes UDP sessions bound to a local port (null address: all addresses) that send to a remote address.
    /// </summary>
    public class UdpReactor
    {
        private readonly int port;
        private readonly IPAddress localAddress;
        private readonly IPAddress remoteAddress;
        private readonly ReactorOptions options;

        public UdpReactor(int port, IPAddress localAddress, IPAddress remoteAddress, ReactorOptions options)
        {
            this.port = port;
            this.localAddress = localAddress;
            this.remoteAddress = remoteAddress;
            this.options = options;
        }

        /// <summary>
        /// The session comes back open.
        /// </summary>
        public IConnection NewSession()
        {
            var session = new UdpConnection(localAddress, port, remoteAddress, options);
            session.TryOpen();
            return session;
        }
    }

    /// <summary>
    /// A UDP socket that can be closed and opened again; while open, datagrams go to OnReceive.
    /// </summary>
    public class UdpConnection : IConnection
    {
        private readonly IPAddress remoteAddress;
        private readonly ReactorOptions options;
        private IPAddress localAddress;
        private int localPort;
        private volatile Socket socket;

        public UdpConnection(IPAddress localAddress, int localPort, IPAddress remoteAddress, ReactorOptions options)
        {
            this.localAddress = localAddress;
            this.localPort = localPort;
            this.remoteAddress = remoteAddress;
            this.options = options;
        }

        public bool Broadcast { get; set; }
        public IPAddress MulticastGroup { get; set; }

        public Socket Socket => socket;
        public string RemoteHost => remoteAddress?.ToString();
        public int Port => localPort;
        public IPHostEntry RemoteIpAddress => new IPHostEntry { AddressList = remoteAddress == null ? new IPAddress[0] : new[] { remoteAddress } };
        public ConnectionState ConnectionState => IsOpen() ? ConnectionState.Open : ConnectionState.Closed;

        public bool IsOpen() => socket != null;

        public void SetLocalEndpoint(IPAddress address, int port)
        {
            localAddress = address;
            localPort = port;
        }

        public bool TryOpen()
        {
            if (socket != null) return true;
            try
            {
                var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                s.EnableBroadcast = Broadcast || IPAddress.Broadcast.Equals(remoteAddress);
                s.Bind(new IPEndPoint(localAddress ?? IPAddress.Any, localPort));
                if (MulticastGroup != null)
                {
                    s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(MulticastGroup));
                }
                socket = s;
                if (options?.OnReceive != null)
                {
                    new Thread(() => ReceiveLoop(s)) { IsBackground = true, Name = "UdpConnection " + localPort }.Start();
                }
                return true;
            }
            catch (Exception ex)
            {
                options?.OnError?.Invoke(ex, this);
                return false;
            }
        }

        private void ReceiveLoop(Socket s)
        {
            var buffer = new byte[65536];
            while (socket == s)
            {
                try
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    var read = s.ReceiveFrom(buffer, ref from);
                    var data = new byte[read];
                    Buffer.BlockCopy(buffer, 0, data, 0, read);
                    var remote = (IPEndPoint)from;
                    options.OnReceive(new NetworkData { Buffer = data, Length = read, RemoteHost = remote.Address.ToString(), RemotePort = remote.Port }, this);
                }
                catch (Exception ex)
                {
                    if (socket != s) return;
                    options.OnError?.Invoke(ex, this);
                }
            }
        }

        public bool TryClose()
        {
            var s = socket;
            socket = null;
            s?.Close();
            return true;
        }

        public void Shutdown() => TryClose();

        public void Dispose() => TryClose();

        public Task Send(NetworkData data) => SendTo(data.Buffer, IPAddress.Parse(data.RemoteHost), data.RemotePort);

        public Task Send(byte[] buffer) => SendTo(buffer, remoteAddress, localPort);

        public Task Send(byte[] buffer, TimeSpan timeout) => Send(buffer);

        private Task SendTo(byte[] buffer, IPAddress address, int port)
        {
            try
            {
                socket.SendTo(buffer, new IPEndPoint(DirectedBroadcast(address), port));
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                options?.OnError?.Invoke(ex, this);
                var failed = new TaskCompletionSource<bool>();
                failed.SetException(ex);
                return failed.Task;
            }
        }

        /// <summary>
        /// A socket bound to one address sends a broadcast out of that address's own network: the
        /// limited broadcast becomes the network's broadcast address, as not every system routes
        /// 255.255.255.255 by the bound address.
        /// </summary>
        private IPAddress DirectedBroadcast(IPAddress address)
        {
            if (!IPAddress.Broadcast.Equals(address) || localAddress == null || IPAddress.Any.Equals(localAddress)) return address;
            var info = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(ni => ni.GetIPProperties().UnicastAddresses)
                .FirstOrDefault(ua => localAddress.Equals(ua.Address));
            if (info?.IPv4Mask == null) return address;
            var ip = localAddress.GetAddressBytes();
            var mask = info.IPv4Mask.GetAddressBytes();
            for (int i = 0; i < ip.Length; i++) ip[i] = (byte)(ip[i] | ~mask[i]);
            return new IPAddress(ip);
        }
    }
}
