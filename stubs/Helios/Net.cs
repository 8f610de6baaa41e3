// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Helios.Net
{
    public enum ConnectionState
    {
        Closed,
        Open
    }

    /// <summary>
    /// One datagram or one read from a stream, with the peer it came from or goes to.
    /// </summary>
    public class NetworkData
    {
        public byte[] Buffer { get; set; }
        public int Length { get; set; }
        public string RemoteHost { get; set; }
        public int RemotePort { get; set; }
    }

    public interface IConnection : IDisposable
    {
        Socket Socket { get; }
        string RemoteHost { get; }
        int Port { get; }
        IPHostEntry RemoteIpAddress { get; }
        ConnectionState ConnectionState { get; }
        bool IsOpen();
        bool TryOpen();
        bool TryClose();
        void Shutdown();
        void SetLocalEndpoint(IPAddress address, int port);
        Task Send(NetworkData data);
        Task Send(byte[] buffer);
        Task Send(byte[] buffer, TimeSpan timeout);
    }
}
