using System;
using MSR.LST.Net.Rtp;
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

        public TcpUdpMessagePacket(byte[] packet)
        {
           
        }

        public TcpUdpMessagePacket(byte[] packet, Int32 length)
        {
           
        }

		public byte[] ComposeMessagePacket()
		{
		   
            return null;
		}

        public byte[] ComposeMessagePacketWithLength()
        {
          
           return null;
        }

        private static byte[] Combine(object first, object second)
        {
          return null;  
        }

        protected virtual void DeComposeMessagePacket(byte[] packet)
        {
          
        }
    }
}
