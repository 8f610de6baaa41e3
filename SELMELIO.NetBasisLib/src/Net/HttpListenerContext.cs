namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// 客户端请求上下文
    /// </summary>
    public sealed class HttpListenerContext
    {
        /// <summary>
        /// Both wrappers are made once here, so Request and Response return the same objects every
        /// time.
        /// </summary>
        public HttpListenerContext(System.Net.HttpListenerContext context)
        {
            Request = new HttpListenerRequest(context.Request);
            Response = new HttpListenerResponse(context.Response);
        }

        public HttpListenerRequest Request { get; }

        public HttpListenerResponse Response { get; }
    }
}
