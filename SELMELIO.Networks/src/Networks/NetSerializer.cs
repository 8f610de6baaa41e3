using selmelio.NetBasis;

namespace SELMELIO.Networks
{
    /// <summary>
    /// Turns packets into the bytes that go over the wire: a 4-byte length, then the packet.
    /// </summary>
    public static class NetSerializer
    {
        /// <summary>
        /// Wire bytes for a packet given as JSON text (TcpUdpMessagePacket.ParseTo()).
        /// </summary>
        public static byte[] Parse(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<TcpUdpMessagePacket>(json).ComposeMessagePacketWithLength();
        }

        /// <summary>
        /// Wire bytes for a packet that carries only a command.
        /// </summary>
        public static byte[] ParseCommand(NetCommandType command)
        {
            return new TcpUdpMessagePacket(command).ComposeMessagePacketWithLength();
        }
    }
}
