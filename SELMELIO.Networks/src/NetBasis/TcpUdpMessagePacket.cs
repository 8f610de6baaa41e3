using System;
using System.Text;
using Newtonsoft.Json;
using SELMELIO.Conversion;
using SELMELIO.Networks;

namespace selmelio.NetBasis

{
    /// <summary>
    /// Holds one message: a command, JSON text and optional typed raw media bytes.
    /// </summary>
    public class TcpUdpMessagePacket
	{
        /// <summary>
        /// A single static little-endian converter is shared by all instances, so every packet uses
        /// the same byte order.
        /// </summary>
        private static readonly EndianBitConverter mEndianBitConverter = new LittleEndianBitConverter();

		private NetCommandType command;
		private string jsonData;
		/// <summary>
		/// Nullable, so a packet can carry no raw media type at all, separate from any enum value.
		/// </summary>
		private PayloadType? rawDataType;
		/// <summary>
		/// Properties expose this array itself, so callers share it with the packet.
		/// </summary>
		private byte[] rawData;
        
		
		public NetCommandType Command
		{
			get { return command; }
			set { command = value; }
		}

		public String JsonData
		{
            get { return jsonData; }
            set { jsonData = value; }
		}

		public PayloadType? RawDataType
		{
            get { return rawDataType; }
            set { rawDataType = value; }
		}

		public byte[] RawData
		{
            get { return rawData; }
            set { rawData = value; }
		}

		public TcpUdpMessagePacket()
		{
        }

        public TcpUdpMessagePacket(NetCommandType command)
        {
            this.command = command;
        }

        public TcpUdpMessagePacket(byte[] packet)
        {
            DeComposeMessagePacket(packet);
        }

        /// <summary>
        /// Parses a packet that follows a prefix of the given length, such as the 4-byte length
        /// that ComposeMessagePacketWithLength writes.
        /// </summary>
        public TcpUdpMessagePacket(byte[] packet, Int32 length)
        {
            var part = new byte[packet.Length - length];
            Buffer.BlockCopy(packet, length, part, 0, part.Length);
            DeComposeMessagePacket(part);
        }

        /// <summary>
        /// The address of the side that sent the packet; it is not part of the wire format.
        /// </summary>
        public string sender { get; set; }

        /// <summary>
        /// The packet's text, the same as JsonData.
        /// </summary>
        [JsonIgnore]
        public string data
        {
            get { return JsonData; }
            set { JsonData = value; }
        }

        /// <summary>
        /// The pipe name that a named-pipe client joins with an address-derived id.
        /// </summary>
        public static string BaseNamedPipeName => NetConstants.PIPE_NAME;

        /// <summary>
        /// Header (command, JSON length, raw length, raw type; little-endian), then the JSON as
        /// UTF-8, then the raw bytes.
        /// </summary>
		public byte[] ComposeMessagePacket()
		{
            var json = string.IsNullOrEmpty(jsonData) ? new byte[0] : Encoding.UTF8.GetBytes(jsonData);
            var raw = rawData ?? new byte[0];
            var header = Combine(
                Combine(mEndianBitConverter.GetBytes((short)command), mEndianBitConverter.GetBytes(json.Length)),
                Combine(mEndianBitConverter.GetBytes(raw.Length), mEndianBitConverter.GetBytes((short)(rawDataType ?? 0))));
            return Combine(Combine(header, json), raw);
		}

        /// <summary>
        /// The packet preceded by its length (4 bytes), so a stream reader can find where it ends.
        /// </summary>
        public byte[] ComposeMessagePacketWithLength()
        {
            var packet = ComposeMessagePacket();
            return Combine(mEndianBitConverter.GetBytes(packet.Length), packet);
        }

        /// <summary>
        /// The whole packet as JSON text.
        /// </summary>
        public string ParseTo()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// The length-prefixed packet; the JSON text comes back in jsonText.
        /// </summary>
        public byte[] ParseTo(out string jsonText)
        {
            jsonText = jsonData;
            return ComposeMessagePacketWithLength();
        }

        public string Dump()
        {
            return ParseTo();
        }

        private static byte[] Combine(object first, object second)
        {
            var head = (byte[])first;
            var tail = (byte[])second;
            var result = new byte[head.Length + tail.Length];
            Buffer.BlockCopy(head, 0, result, 0, head.Length);
            Buffer.BlockCopy(tail, 0, result, head.Length, tail.Length);
            return result;
        }

        protected virtual void DeComposeMessagePacket(byte[] packet)
        {
            var offset = 0;
            command = (NetCommandType)mEndianBitConverter.ToInt16(packet, offset);
            offset += NetConstants.PACKET_HEADER_COMMAND_LEN;
            var jsonLength = mEndianBitConverter.ToInt32(packet, offset);
            offset += NetConstants.PACKET_HEADER_JSON_LEN;
            var rawLength = mEndianBitConverter.ToInt32(packet, offset);
            offset += NetConstants.PACKET_HEADER_RAW_LEN;
            var rawType = mEndianBitConverter.ToInt16(packet, offset);
            offset += NetConstants.PACKET_HEADER_RAW_TYPE;
            rawDataType = rawType == 0 ? (PayloadType?)null : (PayloadType)rawType;
            jsonData = Encoding.UTF8.GetString(packet, offset, jsonLength);
            offset += jsonLength;
            rawData = null;
            if (rawLength > 0)
            {
                rawData = new byte[rawLength];
                Buffer.BlockCopy(packet, offset, rawData, 0, rawLength);
            }
        }
    }
}
