using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Student.Util.Tests
{
    /// <summary>
    /// The web API and object store on 127.0.0.1: answers each path as set (404 otherwise) and
    /// records the requests.
    /// </summary>
    internal sealed class LocalApi : IDisposable
    {
        public class Req
        {
            public string Method, Path, Query, Token;
            public byte[] Bytes;
            public string Body => Encoding.UTF8.GetString(Bytes);
        }

        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Keyed by absolute path. The query is not part of the key.
        /// </summary>
        private readonly Dictionary<string, (int status, string body, string token)> answers = new Dictionary<string, (int, string, string)>();
        public readonly string Root;
        public readonly List<Req> Requests = new List<Req>();

        public LocalApi()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can
            // take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            // A background thread, so a server left running doesn't keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Answer(string path, string body, string token = null, int status = 200)
        {
            // Setting a path again replaces its answer, so a test can change the reply between
            // calls.
            lock (answers) answers[path] = (status, body, token);
        }

        public Req Single(string path)
        {
            // Single throws unless exactly one request was made to the path.
            lock (Requests) return Requests.Single(r => r.Path == path);
        }

        private void Serve()
        {
            // GetContext throws once Dispose closes the listener. That exception ends this thread.
            try
            {
                while (true)
                {
                    // Requests are served one at a time on this thread.
                    HttpListenerContext ctx = listener.GetContext();
                    var ms = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(ms);
                    var req = new Req
                    {
                        Method = ctx.Request.HttpMethod,
                        Path = ctx.Request.Url.AbsolutePath,
                        Query = Uri.UnescapeDataString(ctx.Request.Url.Query),
                        Token = ctx.Request.Headers["token"],
                        Bytes = ms.ToArray()
                    };
                    lock (Requests) Requests.Add(req);
                    (int status, string body, string token) answer;
                    lock (answers)
                        if (!answers.TryGetValue(req.Path, out answer))
                        {
                            // A path ending in "/" answers everything below it.
                            string below = answers.Keys.FirstOrDefault(k => k.EndsWith("/") && req.Path.StartsWith(k));
                            answer = below != null ? answers[below] : (404, "", null);
                        }
                    // The token goes back in a header, where login replies carry it.
                    if (answer.token != null) ctx.Response.Headers["token"] = answer.token;
                    byte[] bytes = Encoding.UTF8.GetBytes(answer.body);
                    ctx.Response.StatusCode = answer.status;
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        }

        public void Dispose() { listener.Close(); }
    }
}
