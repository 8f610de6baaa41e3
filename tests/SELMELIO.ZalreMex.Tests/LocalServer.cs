using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SELMELIO.ZalreMex.Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 for the client's HTTP jobs: GET answers the bytes set for the path
    /// (repeated slashes read as one, as web servers read them, so "//a/b" finds "/a/b"); POST hands
    /// the request to Upload and keeps its body. Requests keeps each method, path and query.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        public readonly string Url;
        public readonly int Port;
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        public Func<HttpListenerRequest, byte[], string> Upload;

        public LocalServer()
        {
            // Port 0 lets the OS pick a free port. The TcpListener is stopped at once so that
            // HttpListener can bind the same port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Url = "http://127.0.0.1:" + Port + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // GetContext throws once Dispose closes the listener, and that ends this loop.
            Task.Run(() =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = mListener.GetContext(); } catch { return; }
                    // An exception while serving one request is dropped so the loop keeps taking
                    // requests.
                    try { Serve(ctx); } catch { }
                }
            });
        }

        public void SetText(string path, string text)
        {
            // The lock matters because Serve reads Files on the listener's thread.
            lock (Files) Files[path] = Encoding.UTF8.GetBytes(text);
        }

        private void Serve(HttpListenerContext ctx)
        {
            // Requests logs the collapsed path, not the raw one, followed by the query string.
            string path = Regex.Replace(ctx.Request.Url.AbsolutePath, "/+", "/");
            Requests.Enqueue(ctx.Request.HttpMethod + " " + path + ctx.Request.Url.Query);
            byte[] reply = null;
            // A POST with no Upload handler set falls through to the Files lookup like a GET.
            if (ctx.Request.HttpMethod == "POST" && Upload != null)
            {
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                // A null from Upload becomes an empty 200 reply.
                reply = Encoding.UTF8.GetBytes(Upload(ctx.Request, body.ToArray()) ?? string.Empty);
            }
            else
            {
                lock (Files) Files.TryGetValue(path, out reply);
            }
            if (reply == null)
            {
                ctx.Response.StatusCode = 404;
                reply = new byte[0];
            }
            // The length is set before writing, so the reply is sent sized rather than chunked.
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
