/*
 * Wraps the Helios bootstrap builders to create a TCP server reactor bound to one endpoint, and
 * UDP connections bound to a local address and port. The UDP connections come plain, with
 * broadcast turned on, or joined to a multicast group. Each call builds a new object.
 */
using System.Net;
using Helios.Reactor;
using Helios.Reactor.Bootstrap;
using Helios.Net;
using Helios.Net.Bootstrap;
using selmelio.NetBasis;

namespace SELMELIO.Networks
{
    public class TcpUdpHelper
    {
        public static IReactor CreateTcpServer(IPAddress address, int port, int? threadCount = 4)
        {
            // Clone copies the configured bootstrap, and Build works from that copy.
            return new ReactorBoostrap().SetTransport(TransportType.Tcp).EndPoints(new IPEndPoint(address, port)).Clone().Build();
        }

        public static IConnection CreateUdpClient(IPAddress localAddress, int localPort)
        {
            IConnection udpClient = new ConnectionBoostrap().SetTransport(TransportType.Udp).SetEndpoints(localAddress.ToString(), localPort).Build();
            return udpClient;
        }

        public static IConnection CreateBroadcastUdpClient(IPAddress localAddress, int localPort, IPAddress remoteAddress, int remotePort)
        {
            // Same local binding as CreateUdpClient; SetBroadcast turns on broadcast for the
            // connection.
            IConnection udpClient = new ConnectionBoostrap().SetTransport(TransportType.Udp).SetEndpoints(localAddress.ToString(), localPort).SetBroadcast().Build();
            return udpClient;
        }

        public static IConnection CreateMulticastUdpClient(IPAddress localAddress, int localPort, IPAddress remoteAddress, int remotePort)
        {
            IConnection udpClient = new ConnectionBoostrap().SetTransport(TransportType.Udp).SetEndpoints(localAddress.ToString(), localPort).SetMulticast(remoteAddress.ToString()).Build();
            return udpClient;
        }
    }
}
