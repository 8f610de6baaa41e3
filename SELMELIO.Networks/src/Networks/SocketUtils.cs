using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using SELMELIO.OsInfo;
using WindowsFirewallHelper;
using WindowsFirewallHelper.Addresses;

namespace SELMELIO.Networks
{
    /// <summary>
    /// This machine's name, addresses, firewall and the ports the networking uses. Current is the
    /// serving side (TCP port); Client is the discovery side (UDP broadcast port).
    /// </summary>
    public class SocketUtils
    {
        public static SocketUtils Current { get; } = new SocketUtils(NetConstants.UDP_BROADCAST_SENDER_PORT);
        public static SocketUtils Client { get; } = new SocketUtils(NetConstants.UDP_BROADCAST_RECEIVER_PORT);

        private IList<KeyValuePair<string, IPAddress>> ipAddresses;

        public SocketUtils(int localPort)
        {
            LocalPort = localPort;
            FirewallInfo = new FirewallInfo(NetConstants.FIREWALL_INBOUND_RULE);
        }

        public int LocalPort { get; }

        /// <summary>
        /// The TCP port InitSocket found free; 0 once ClosePort is called.
        /// </summary>
        public int SocketPort { get; private set; }

        public FirewallInfo FirewallInfo { get; }

        public string HostName => Dns.GetHostName();

        /// <summary>
        /// The IPv4 addresses of the interfaces that are up, by interface name. Set it to keep the
        /// networking to chosen addresses.
        /// </summary>
        public IList<KeyValuePair<string, IPAddress>> IpAddresses
        {
            get
            {
                return ipAddresses ?? NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(ni => ni.GetIPProperties().UnicastAddresses
                        .Where(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork)
                        .Select(ua => new KeyValuePair<string, IPAddress>(ni.Name, ua.Address)))
                    .ToList();
            }
            set { ipAddresses = value; }
        }

        /// <summary>
        /// The first address that is not loopback, else the first address, else loopback.
        /// </summary>
        public KeyValuePair<string, IPAddress> LocalAddress
        {
            get
            {
                var addresses = IpAddresses;
                return addresses.Where(a => !IPAddress.IsLoopback(a.Value)).Concat(addresses)
                    .DefaultIfEmpty(new KeyValuePair<string, IPAddress>("lo", IPAddress.Loopback)).First();
            }
        }

        /// <summary>
        /// Checks that port is free (TCP, or UDP with isUdp); when it is not and random is true, takes
        /// a free port the system picks. Port 0 always takes a free port. Item1 tells whether a port
        /// was found, Item2 is the port.
        /// </summary>
        public Tuple<bool, int> InitSocket(int port, bool isUdp, bool random)
        {
            var found = TryBind(port, isUdp);
            if (found == 0 && random) found = TryBind(0, isUdp);
            if (found == 0) return Tuple.Create(false, port);
            SocketPort = found;
            return Tuple.Create(true, found);
        }

        private static int TryBind(int port, bool isUdp)
        {
            try
            {
                using (var socket = isUdp
                    ? new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
                    : new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Bind(new IPEndPoint(IPAddress.Any, port));
                    return ((IPEndPoint)socket.LocalEndPoint).Port;
                }
            }
            catch (SocketException)
            {
                return 0;
            }
        }

        public void ClosePort()
        {
            SocketPort = 0;
        }

        /// <summary>
        /// Allows this program through the firewall under the in-and-out rule name.
        /// </summary>
        public void TryEnableFirewallForSelmelio()
        {
            FirewallHelper.CreateCurrentAppRule(NetConstants.FIREWALL_INOUT_RULE);
        }

        /// <summary>
        /// Opens the given local ports to this program with an inbound rule.
        /// </summary>
        public void AddPortsToOpen(params int[] ports)
        {
            var rule = FirewallManager.Instance.CreateApplicationRule(
                FirewallProfiles.Domain | FirewallProfiles.Private | FirewallProfiles.Public,
                NetConstants.FIREWALL_INBOUND_RULE,
                FirewallAction.Allow,
                Assembly.GetEntryAssembly()?.Location,
                FirewallDirection.Inbound);
            rule.LocalPorts = ports.Select(p => (ushort)p).ToArray();
            rule.LocalAddresses = new IAddress[] { SingleIP.Any };
            rule.RemoteAddresses = new IAddress[] { SingleIP.Any };
            FirewallManager.Instance.Rules.Add(rule);
        }
    }
}
