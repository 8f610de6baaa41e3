using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// This client on the network.
    /// </summary>
    public static class Hci_Client
    {
        /// <summary>
        /// This machine's first IPv4 address (127.0.0.1 when it has none), sent with its uploads.
        /// </summary>
        public static string IpAddress
        {
            get
            {
                try
                {
                    var address = Dns.GetHostAddresses(Dns.GetHostName())
                        .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                    return (address ?? IPAddress.Loopback).ToString();
                }
                catch (SocketException)
                {
                    return IPAddress.Loopback.ToString();
                }
            }
        }
    }
}
