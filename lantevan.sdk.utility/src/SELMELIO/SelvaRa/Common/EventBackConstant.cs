namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Names of the values sent back to the server.
    /// </summary>
    public static class EventBackConstant
    {
        /// <summary>
        /// Parameter names HttpHelper adds to a signed request.
        /// </summary>
        public static class HttpHelper
        {
            public const string CLIENT_VERSION = "clientVersion";
            public const string CHANNEL_ID = "channelId";
            public const string MESSAGETIME = "messageTime";
            public const string TOKEN = "token";
        }
    }
}
