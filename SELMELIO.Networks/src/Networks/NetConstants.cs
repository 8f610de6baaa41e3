using System.Runtime.CompilerServices;

namespace SELMELIO.Networks
{
    using SimpleWifi;

    public abstract partial class NetConstants
    {
        /// <summary>
        /// 静态构造函数 初始化 一些参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NetConstants()
        {
            // All fields are static readonly, fixed once here before first use of NetConstants;
            // changing a port means both sender and receiver peers must agree.
            UDP_BROADCAST_SENDER_PORT = 56086;
            UDP_BROADCAST_RECEIVER_PORT = 56089;
            UDP_MULTI_SENDER_PORT = 56090;
            UDP_MULTI_RECEIVER_PORT = 56091;
            TCP_SERVER_PORT = 56100;
            RTP_SENDER_PORT = 56200;
            // Used as the number of attempts when an operation fails.
            COMMON_RETRY_COUNT = 3;
            MULTICAST_IP_ADDRESS = "224.224.224.224";

            PACKET_HEADER_COMMAND_LEN = 2;
            PACKET_HEADER_JSON_LEN = 4;
            PACKET_HEADER_RAW_LEN = 4;
            PACKET_HEADER_RAW_TYPE = 2;
            // Total header size is the sum of its parts: 2 + 4 + 4 + 2 = 12 bytes; changing any
            // part changes this and the wire layout for both ends.
            PACKET_HEADER_LEN = PACKET_HEADER_COMMAND_LEN + PACKET_HEADER_JSON_LEN + PACKET_HEADER_RAW_LEN + PACKET_HEADER_RAW_TYPE;
            // Unlike the inbound and outbound names, which are const, this name is read from
            // resources at type initialization, so it cannot be used where a constant is required.
            FIREWALL_INOUT_RULE = (string)LoadResourceString(864);
            PIPE_NAME = (string)LoadResourceString(886);
        }

        #region UDP

        /// <summary>
        /// 广播 发送端口(快捷指令专用)
        /// </summary>
        public static readonly int UDP_BROADCAST_SENDER_PORT;

        /// <summary>
        /// 广播 接收端口(快捷指令专用)
        /// </summary>
        public static readonly int UDP_BROADCAST_RECEIVER_PORT;


        /// <summary>
        /// 组播 发送端口(快捷指令专用)
        /// </summary>
        public static readonly int UDP_MULTI_SENDER_PORT;

        /// <summary>
        /// 组播 接收端口(快捷指令专用)
        /// </summary>
        public static readonly int UDP_MULTI_RECEIVER_PORT;

        #endregion UDP


        #region TCP

        /// <summary>
        /// Tcp服务端口
        /// </summary>
        public static readonly int TCP_SERVER_PORT;

        #endregion TCP

        #region RTP

        /// <summary>
        /// RTP协议专用端口
        /// </summary>
        public static readonly int RTP_SENDER_PORT;

        #endregion RTP


        /// <summary>
        /// 异常时 重试次数
        /// </summary>
        public static readonly int COMMON_RETRY_COUNT;

        /// <summary>
        /// 组播地址
        /// </summary>
        public static readonly string MULTICAST_IP_ADDRESS;


        #region Packet_Header

        /// <summary>
        /// 包头 Command长度
        /// </summary>
        public static readonly int PACKET_HEADER_COMMAND_LEN;

        /// <summary>
        /// 包头 Json长度
        /// </summary>
        public static readonly int PACKET_HEADER_JSON_LEN;

        /// <summary>
        /// 包头 Raw长度
        /// </summary>
        public static readonly int PACKET_HEADER_RAW_LEN;


        /// <summary>
        /// 包头 Raw类型
        /// </summary>
        public static readonly int PACKET_HEADER_RAW_TYPE;


        /// <summary>
        /// 包头总长度
        /// </summary>
        public static readonly int PACKET_HEADER_LEN;

        #endregion Packet_Header


        #region 防火墙相关

        /// <summary>
        /// 防火墙规则名称 入站
        /// </summary>
        public const string FIREWALL_INBOUND_RULE = "selmelio_inbound";

        /// <summary>
        /// 防火墙规则名称 出站
        /// </summary>
        public const string FIREWALL_OUTBOUND_RULE = "selmelio_outbound";

        /// <summary>
        /// 防火墙规则名称 出入站
        /// </summary>
        public static readonly string FIREWALL_INOUT_RULE;

        #endregion 防火墙相关



        /// <summary>
        /// 管道名称
        /// </summary>
        public static readonly string PIPE_NAME;
    }
}
