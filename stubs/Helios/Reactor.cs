// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;
using Helios.Exceptions;
using Helios.Net;
using Helios.Topology;

namespace Helios.Reactor
{
    public interface IReactor
    {
        bool IsActive { get; }
        void Start(ReactorOptions options);
        void Shutdown();
    }

    /// <summary>
    /// The callbacks a reactor and its connections raise.
    /// </summary>
    public class ReactorOptions
    {
        public Action<INode, IConnection> OnConnection { get; set; }
        public Action<HeliosConnectionException, IConnection> OnDisconnection { get; set; }
        public Action<Exception, IConnection> OnError { get; set; }
        public Action<NetworkData, IConnection> OnReceive { get; set; }
    }
}
