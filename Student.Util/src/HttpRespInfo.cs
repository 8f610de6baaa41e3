using System.Net;

namespace Student.Util
{
    /// <summary>
    /// The reply to a request: status, headers (the token comes in the "token" header) and body.
    /// When no reply came, Body holds the reason.
    /// </summary>
    public class HttpRespInfo
    {
        public int StatusCode { get; set; }

        public WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();

        public string Body { get; set; } = string.Empty;
    }
}
