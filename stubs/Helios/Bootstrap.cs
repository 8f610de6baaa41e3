// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;
using System.Net;
using Helios.Net;
using Helios.Reactor.Tcp;
using Helios.Reactor.Udp;

namespace Helios.Reactor.Bootstrap
{
    public class ReactorBoostrap
    {
        private TransportType transport;
        private IPEndPoint endPoint;

        public ReactorBoostrap SetTransport(TransportType transportType)
        {
            transport = transportType;
            return this;
        }

        public ReactorBoostrap EndPoints(IPEndPoint localEndPoint)
        {
            endPoint = localEndPoint;
            return this;
        }

        public ReactorBoostrap Clone()
        {
            return new ReactorBoostrap { transport = transport, endPoint = endPoint };
        }

        public IReactor Build()
        {
            if (transport != TransportType.Tcp) throw new NotSupportedException("A reactor is built for TCP only.");
            return new TcpReactor(endPoint);
        }
    }
}

namespace Helios.Net.Bootstrap
{
    public class ConnectionBoostrap
    {
        private TransportType transport;
        private IPAddress localAddress;
        private int localPort;
        private bool broadcast;
        private IPAddress multicastGroup;

        public ConnectionBoostrap SetTransport(TransportType transportType)
        {
            transport = transportType;
            return this;
        }

        public ConnectionBoostrap SetEndpoints(string host, int port)
        {
            localAddress = IPAddress.Parse(host);
            localPort = port;
            return this;
        }

        public ConnectionBoostrap SetBroadcast()
        {
            broadcast = true;
            return this;
        }

        public ConnectionBoostrap SetMulticast(string group)
        {
            multicastGroup = IPAddress.Parse(group);
            return this;
        }

        public IConnection Build()
        {
            if (transport != TransportType.Udp) throw new NotSupportedException("A connection is built for UDP only.");
            return new UdpConnection(localAddress, localPort, null, null) { Broadcast = broadcast, MulticastGroup = multicastGroup };
        }
    }
}
