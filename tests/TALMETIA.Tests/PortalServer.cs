using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using TALMETIA.Mellara;

namespace TALMETIA.Tests
{
    /// <summary>
    /// The textbook portal on 127.0.0.1 (CU.ApiUrl points at it): each path answers with its
    /// reply, or 404; the form and the access-token header of each request are kept.
    /// </summary>
    public sealed class PortalServer : IDisposable
    {
        /// <summary>
        /// Replies is keyed by the path after "/api/" and is never cleared, so a reply set by one
        /// test is still served to later tests of the same class.
        /// </summary>
        public readonly ConcurrentDictionary<string, string> Replies = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentDictionary<string, NameValueCollection> Posted = new ConcurrentDictionary<string, NameValueCollection>();
        public readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();
        public int Requests;
        private readonly HttpListener mListener = new HttpListener();

        public PortalServer()
        {
            // Port 0 makes the system choose a free loopback port. The probe is stopped before
            // HttpListener binds that same port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            // Every call then goes to "/api/" plus its API id, and the loop strips that prefix to
            // find the key.
            CU.ApiUrl = url + "api/";
            mListener.Prefixes.Add(url);
            mListener.Start();
            new Thread(() =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, so Dispose ends this thread
                    // here.
                    try { context = mListener.GetContext(); } catch { return; }
                    // Every request is counted, including those answered with 404, so a test can
                    // prove that no request was made.
                    Interlocked.Increment(ref Requests);
                    string id = context.Request.Url.AbsolutePath.Substring("/api/".Length);
                    // Each request overwrites the form and token kept for its id, so a test sees
                    // only the latest call to each path.
                    Posted[id] = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    Tokens[id] = context.Request.Headers["access-token"];
                    string reply;
                    if (Replies.TryGetValue(id, out reply))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(reply);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing can throw when the client has already gone, and that must not stop
                    // the loop.
                    try { context.Response.Close(); } catch { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
