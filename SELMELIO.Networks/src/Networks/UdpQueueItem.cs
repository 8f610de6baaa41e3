/*
 * Queues a UDP packet with a send count; the lower-case properties are aliases over the same
 * backing values.
 */
using System;
using selmelio.NetBasis;

namespace SELMELIO.Networks
{
    public class UdpQueueItem
    {
        public TcpUdpMessagePacket Packet { get; set; }
        public Int32 SendTimes { get; set; }

        public TcpUdpMessagePacket message { get { return Packet; } set { Packet = value; } }
        public Int32 sendTimes { get { return SendTimes; } set { SendTimes = value; } }
    }
}
