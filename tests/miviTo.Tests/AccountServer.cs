using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using SELMELIO.SelvaRa.Common;

namespace miviTo.Tests
{
    /// <summary>
    /// The account server on 127.0.0.1 (AppConstants.SERVER_PERSONAL_HOST points at it): each
    /// path answers with its reply; the form fields each request posted are kept.
    /// </summary>
    public sealed class AccountServer : IDisposable
    {
        public readonly string Url;
        public readonly ConcurrentDictionary<string, string> Replies = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentDictionary<string, NameValueCollection> Posted = new ConcurrentDictionary<string, NameValueCollection>();
        private readonly HttpListener mListener = new HttpListener();

        public AccountServer()
        {
            // Port 0 makes the OS pick a free loopback port; it is released at once so
            // HttpListener can bind the same number.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            AppConstants.SERVER_PERSONAL_HOST = Url;
            // Each server gets a config path no earlier run used.
            SystemConfigHelper.SystemConfigPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // Background, so the thread never keeps the test process alive.
            new Thread(() =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener; returning ends the
                    // thread.
                    try { context = mListener.GetContext(); } catch { return; }
                    string path = context.Request.Url.AbsolutePath;
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // With no '?', IndexOf gives -1 and the whole body is parsed. Only the last
                    // request per path is kept.
                    Posted[path] = HttpUtility.ParseQueryString(body.Substring(body.IndexOf('?') + 1));
                    string reply;
                    if (Replies.TryGetValue(path, out reply))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(reply);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        // Unknown paths get 404 with an empty body.
                        context.Response.StatusCode = 404;
                    }
                    // A failed close, as when the client has gone, is ignored so the loop keeps
                    // serving.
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
