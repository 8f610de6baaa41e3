using System.Collections.Generic;
using selmelio.NetBasis;

namespace SELMELIO.Networks
{
    /// <summary>
    /// Pairs one packet with the list of ids it is queued for.
    /// </summary>
    public class TcpQueueItem
    {
        public TcpUdpMessagePacket Packet { get; set; }
        public IList<string> Ids { get; set; }
    }
}
