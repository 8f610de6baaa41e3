using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 for the reader's HTTP jobs (answers by path), with the
    /// program's appSettings (WebServerUrl, ResServerUrl) pointed at it.
    /// </summary>
    public sealed class CoreTestHost : IDisposable
    {
        public readonly string Url;
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
        private readonly HttpListener mListener = new HttpListener();

        public CoreTestHost()
        {
            // Binding port 0 lets the system pick a free port. It is released at once so
            // HttpListener can claim that number.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            // The settings point at this URL before any reader code reads WebServerUrl or
            // ResServerUrl.
            TestConfigSystem.Install(new NameValueCollection { { "WebServerUrl", Url }, { "ResServerUrl", Url } });
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // A background thread blocked in GetContext does not keep the test process alive.
            new Thread(() =>
            {
                // Dispose closes the listener, GetContext then throws, and the thread returns.
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = mListener.GetContext(); } catch { return; }
                    byte[] body;
                    // Lookup is by exact path with the query ignored. Any path not in Files gets
                    // 404.
                    if (Files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                    {
                        // The length is set before writing, because the headers go out with the
                        // first write.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // A client that has already gone away must not end the serving loop.
                    try { context.Response.Close(); } catch { }
                }
            }) { IsBackground = true }.Start();
        }

        public void SetText(string path, string text)
        {
            // This replaces any earlier body for the path, encoded as UTF-8.
            Files[path] = Encoding.UTF8.GetBytes(text);
        }

        public void Dispose()
        {
            mListener.Close();
        }

        /// <summary>Answers appSettings with the given values, and every other section as before.</summary>
        private sealed class TestConfigSystem : IInternalConfigSystem
        {
            private readonly IInternalConfigSystem mInner;
            private readonly NameValueCollection mSettings;

            private TestConfigSystem(IInternalConfigSystem inner, NameValueCollection settings)
            {
                mInner = inner;
                mSettings = settings;
            }

            public static void Install(NameValueCollection settings)
            {
                // Reading AppSettings first makes ConfigurationManager load its configuration
                // system, so the private field holds it before it is read. The field is found by
                // its type, not its name.
                var loaded = ConfigurationManager.AppSettings;
                var field = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                    .First(f => typeof(IInternalConfigSystem).IsAssignableFrom(f.FieldType));
                var inner = (IInternalConfigSystem)field.GetValue(null);
                // A second host in the same process updates the installed wrapper's keys instead
                // of nesting another wrapper around it.
                var current = inner as TestConfigSystem;
                if (current != null)
                {
                    foreach (string key in settings.AllKeys)
                        current.mSettings[key] = settings[key];
                    return;
                }
                // Keys from the real config that are not given here are copied in, so other
                // appSettings stay readable.
                foreach (string key in loaded.AllKeys.Where(k => settings[k] == null))
                    settings[key] = loaded[key];
                field.SetValue(null, new TestConfigSystem(inner, settings));
            }

            public object GetSection(string configKey)
            {
                // Only appSettings is redirected. Every other section comes from the wrapped
                // system.
                return configKey == "appSettings" ? mSettings : mInner.GetSection(configKey);
            }

            public void RefreshConfig(string sectionName)
            {
                mInner.RefreshConfig(sectionName);
            }

            public bool SupportsUserConfig => mInner.SupportsUserConfig;
        }
    }
}
