using System;
using System.Collections.Specialized;
using System.Net;

namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// 客户端请求
    /// </summary>
    public sealed class HttpListenerRequest
    {
        /// <summary>
        /// Each property reads through to the System.Net request when called.
        /// </summary>
        private readonly System.Net.HttpListenerRequest mRequest;

        internal HttpListenerRequest(System.Net.HttpListenerRequest request)
        {
            mRequest = request;
        }

        public string RawUrl
        {
            // RawUrl is the path and query as sent; Url is the absolute address.
            get { return mRequest.RawUrl; }
        }

        public Uri Url
        {
            get { return mRequest.Url; }
        }

        public string HttpMethod
        {
            get { return mRequest.HttpMethod; }
        }

        public string UserAgent
        {
            get { return mRequest.UserAgent; }
        }

        public NameValueCollection Headers
        {
            get { return mRequest.Headers; }
        }

        public IPEndPoint RemoteEndPoint
        {
            get { return mRequest.RemoteEndPoint; }
        }
    }
}
