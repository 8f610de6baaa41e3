using System.IO;
using System.Net;
using System.Text;

namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// 对客户端的响应
    /// </summary>
    public sealed class HttpListenerResponse
    {
        private readonly System.Net.HttpListenerResponse mResponse;

        /// <summary>
        /// Headers as the handlers set them; those that System.Net keeps as properties (Keep-Alive,
        /// Content-Length) are left to the properties when the headers are sent.
        /// </summary>
        private readonly WebHeaderCollection mHeaders = new WebHeaderCollection();

        /// <summary>
        /// Set on the first send; headers added after that are never sent.
        /// </summary>
        private bool mHeadersSent;

        internal HttpListenerResponse(System.Net.HttpListenerResponse response)
        {
            mResponse = response;
        }

        public HttpStatusCode StatusCode
        {
            get { return mResponse.StatusCode; }
            set { mResponse.StatusCode = value; }
        }

        public string StatusDescription
        {
            get { return mResponse.StatusDescription; }
            set { mResponse.StatusDescription = value; }
        }

        public string ContentType
        {
            get { return mResponse.ContentType; }
            set { mResponse.ContentType = value; }
        }

        public Encoding ContentEncoding
        {
            // A null encoding reads as UTF-8, so callers can encode text without a null check; the
            // response itself keeps null.
            get { return mResponse.ContentEncoding ?? Encoding.UTF8; }
            set { mResponse.ContentEncoding = value; }
        }

        public long ContentLength64
        {
            get { return mResponse.ContentLength64; }
            set { mResponse.ContentLength64 = value; }
        }

        public bool KeepAlive
        {
            get { return mResponse.KeepAlive; }
            set { mResponse.KeepAlive = value; }
        }

        public bool SendChunked
        {
            get { return mResponse.SendChunked; }
            set { mResponse.SendChunked = value; }
        }

        public WebHeaderCollection Headers
        {
            // Changes here reach the response only when SendHeaders runs, on the first
            // OutputStream access or Close.
            get { return mHeaders; }
        }

        public Stream OutputStream
        {
            get
            {
                // Headers are copied before the stream is handed out, since the first write sends
                // them.
                SendHeaders();
                return mResponse.OutputStream;
            }
        }

        public void Redirect(string url)
        {
            mResponse.Redirect(url);
        }

        public void Close()
        {
            SendHeaders();
            mResponse.Close();
        }

        public void Close(byte[] responseEntity, bool willBlock)
        {
            SendHeaders();
            mResponse.Close(responseEntity, willBlock);
        }

        private void SendHeaders()
        {
            if (mHeadersSent)
                return;
            mHeadersSent = true;
            foreach (string name in mHeaders.AllKeys)
            {
                // Restricted response headers such as Content-Length or Keep-Alive are skipped,
                // because Set throws on them; their values come from the properties.
                if (!WebHeaderCollection.IsRestricted(name, true))
                    mResponse.Headers.Set(name, mHeaders[name]);
            }
        }
    }
}
