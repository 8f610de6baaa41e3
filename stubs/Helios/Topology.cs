// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System.Net;

namespace Helios.Topology
{
    public interface INode
    {
    }

    public class Node : INode
    {
        public Node(IPEndPoint endPoint)
        {
            Host = endPoint.Address;
            Port = endPoint.Port;
        }

        public IPAddress Host { get; }
        public int Port { get; }

        public override string ToString() => Host + ":" + Port;
    }
}
