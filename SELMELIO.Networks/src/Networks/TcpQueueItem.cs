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

        public TcpUdpMessagePacket message { get { return Packet; } set { Packet = value; } }
        public IList<string> miClients { get { return Ids; } set { Ids = value; } }
        /// <summary>
        /// Sent to every connected client, whatever Ids holds.
        /// </summary>
        public bool mbBroadcast { get; set; }
        /// <summary>
        /// A bare command, sent when there is no packet.
        /// </summary>
        public NetCommandType command { get; set; }
    }
}
