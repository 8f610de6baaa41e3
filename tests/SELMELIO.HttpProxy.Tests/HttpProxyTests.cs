using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Cache;
using Xunit;

namespace SELMELIO.HttpProxy.Tests
{
    /// <summary>
    /// One proxy and one origin on 127.0.0.1 for all tests: the proxy's cache database is process-wide.
    /// </summary>
    public class ProxyFixture : IDisposable
    {
        public readonly HttpListener Origin = new HttpListener();
        public readonly ConcurrentDictionary<string, int> OriginHits = new ConcurrentDictionary<string, int>();
        public readonly ConcurrentDictionary<string, byte[]> OriginFiles = new ConcurrentDictionary<string, byte[]>();
        public readonly ConcurrentDictionary<string, bool> FailOnce = new ConcurrentDictionary<string, bool>();
        public readonly string OriginUrl;
        public readonly string WorkingDir = Path.Combine(Path.GetTempPath(), "proxy_" + Path.GetRandomFileName());
        public readonly HttpProxyManager Proxy;

        public ProxyFixture()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            OriginUrl = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            Origin.Prefixes.Add(OriginUrl);
            Origin.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            Proxy = new HttpProxyManager(new CacheSetting { ProxyWorkingDir = WorkingDir, TotalFileSize = 1 });
        }

        public static byte[] Content(string path)
        {
            return Enumerable.Range(0, 100000).Select(i => (byte)(i * 7 + path.GetHashCode())).ToArray();
        }

        private void Serve()
        {
            while (Origin.IsListening)
            {
                HttpListenerContext context;
                try { context = Origin.GetContext(); } catch { return; }
                OriginHits.AddOrUpdate(context.Request.Url.AbsolutePath, 1, (k, v) => v + 1);
                bool failed;
                if (context.Request.Headers["Range"] == null && FailOnce.TryRemove(context.Request.Url.AbsolutePath, out failed))
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                    continue;
                }
                byte[] data;
                if (!OriginFiles.TryGetValue(context.Request.Url.AbsolutePath, out data))
                    data = Content(context.Request.Url.AbsolutePath);
                long start = 0, end = data.Length - 1;
                string range = context.Request.Headers["Range"];
                if (range != null)
                {
                    string[] parts = range.Substring(6).Split('-');
                    start = long.Parse(parts[0]);
                    end = Math.Min(long.Parse(parts[1]), end);
                    context.Response.StatusCode = 206;
                    context.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, end, data.Length));
                }
                context.Response.ContentLength64 = end - start + 1;
                try { context.Response.OutputStream.Write(data, (int)start, (int)(end - start + 1)); } catch { }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            Proxy.Dispose();
            Origin.Close();
        }
    }

    public class HttpProxyTests : IClassFixture<ProxyFixture>
    {
        private readonly ProxyFixture mFixture;

        public HttpProxyTests(ProxyFixture fixture)
        {
            mFixture = fixture;
        }

        private static HttpWebResponse Get(string url, int[] range = null, string agent = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 20000;
            request.UserAgent = agent;
            if (range != null)
                request.AddRange(range[0], range[1]);
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        private static byte[] Body(HttpWebResponse response)
        {
            using (response)
            using (var memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
            // The download writes its record once more after the size; let it finish.
            Thread.Sleep(300);
        }

        [Fact]
        public void ServesFromOriginThenRangesFromTheCache()
        {
            string src = mFixture.OriginUrl + "video/a.mp4";
            string url = mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = src });
            Assert.StartsWith("http://127.0.0.1:", url);
            byte[] data = ProxyFixture.Content("/video/a.mp4");

            // Not cached yet: the whole file passes through, a Range included.
            using (var response = Get(url, new[] { 10, 19 }, "JXPiOSPlayer/1.0"))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(data, Body(response));
            }

            string id = SELMELIO.HttpProxy.Utils.UrlUtility.GetCacheId(new HttpProxyParas { Src = src });
            WaitFor(() => CacheDAO.Instance.Get(id)?.FileSize == data.Length);
            int hits = mFixture.OriginHits["/video/a.mp4"];

            using (var response = Get(url, new[] { 10, 19 }))
            {
                Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
                Assert.Equal("bytes 10-19/100000", response.Headers["Content-Range"]);
                Assert.Equal(data.Skip(10).Take(10).ToArray(), Body(response));
            }
            Assert.Equal(data, Body(Get(url)));
            Assert.Equal(hits, mFixture.OriginHits["/video/a.mp4"]);
        }

        [Fact]
        public void DownloadsAgainAfterTheOriginFailedADownload()
        {
            // The origin fails the first whole-file download; a later request downloads it anew.
            string src = mFixture.OriginUrl + "video/flaky.mp4";
            mFixture.FailOnce["/video/flaky.mp4"] = true;
            string url = mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = src });
            byte[] data = ProxyFixture.Content("/video/flaky.mp4");
            string id = SELMELIO.HttpProxy.Utils.UrlUtility.GetCacheId(new HttpProxyParas { Src = src });

            WaitFor(() => Body(Get(url)).SequenceEqual(data) && CacheDAO.Instance.Get(id)?.FileSize == data.Length);
        }

        [Fact]
        public void CopiesAFileSourceOfKnownSizeIntoTheCache()
        {
            // A FILE source is a local file: its size is known, so the download seeks and resumes.
            byte[] data = ProxyFixture.Content("/file");
            string path = Path.Combine(mFixture.WorkingDir, "source.mp4");
            File.WriteAllBytes(path, data);
            string cacheFile = Path.Combine(mFixture.WorkingDir, "Caches", "file.cache");
            File.Create(cacheFile).Dispose();
            var meta = new SELMELIO.HttpProxy.Files.FileMeta { CacheData = new CacheData { Id = "file", Src = path, HttpFormat = HttpFormat.FILE } };
            meta.Data.Format = HttpFormat.FILE;

            new CacheDownloader().Download("file", new HttpProxyParas(), meta);

            WaitFor(() => meta.Data.Status != 2);
            Assert.Equal(1, meta.Data.Status);
            Assert.Equal(data, File.ReadAllBytes(cacheFile));
            Assert.Equal(data.Length, CacheDAO.Instance.Get("file").FileSize);
        }

        [Fact]
        public void CleansAnOldCacheEntryWhenTheCacheIsFull()
        {
            string oldSrc = mFixture.OriginUrl + "old.mp3";
            Body(Get(mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = oldSrc, CacheId = "old" })));
            WaitFor(() => CacheDAO.Instance.Get("old")?.FileSize > 0);
            CacheData old = CacheDAO.Instance.Get("old");
            old.LocalLastAccess = DateTime.Today.AddDays(-2);
            CacheDAO.Instance.Set(old);
            string oldFile = Path.Combine(mFixture.WorkingDir, "Caches", "old.cache");
            Assert.True(File.Exists(oldFile));

            // A new download checks the cache size and removes entries last used before today.
            Body(Get(mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = mFixture.OriginUrl + "new.mp3", CacheId = "new" })));
            WaitFor(() => CacheDAO.Instance.Get("old") == null && !File.Exists(oldFile));
            Assert.NotNull(CacheDAO.Instance.Get("new"));
        }

        [Fact]
        public void RefusesDisallowedAgentsAndBadUrls()
        {
            string url = mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = mFixture.OriginUrl + "b.mp4" });
            using (var response = Get(url, agent: "Mozilla/5.0"))
                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.False(mFixture.OriginHits.ContainsKey("/b.mp4"));

            using (var response = Get(url.Substring(0, url.IndexOf('?')) + "?data=abc"))
                Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }

        [Fact]
        public void DecryptsAProtectedLocalFileOnTheFly()
        {
            byte[] plain = ProxyFixture.Content("/local");
            string path = Path.Combine(mFixture.WorkingDir, "protected.mp4");
            File.WriteAllBytes(path, new byte[] { 0xE5, 12, 0x5A, 0, 0 }.Concat(plain.Select(b => (byte)(b ^ 0x5A))).ToArray());
            string url = mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { Src = path });

            using (var response = Get(url, new[] { 100, 199 }))
            {
                Assert.Equal("bytes 100-199/100000", response.Headers["Content-Range"]);
                Assert.Equal(plain.Skip(100).Take(100).ToArray(), Body(response));
            }
            Assert.Equal(plain, Body(Get(url)));
        }
    
        [Fact]
        public void ReadsACoverWholeFromAFileOrTheWeb()
        {
            // The mask windows read a cover through GetHttpStream or a whole-file FileDecryptedStream:
            // a protected file comes back decrypted, a plain one and a web address unchanged.
            byte[] plain = ProxyFixture.Content("/cover");
            string protectedPath = Path.Combine(mFixture.WorkingDir, "cover.jpg");
            File.WriteAllBytes(protectedPath, new byte[] { 0xE5, 12, 0x21, 0, 0 }.Concat(plain.Select(b => (byte)(b ^ 0x21))).ToArray());
            string plainPath = Path.Combine(mFixture.WorkingDir, "cover2.jpg");
            File.WriteAllBytes(plainPath, plain);
            var reader = new HttpProxyManager();

            Assert.Equal(plain, ((MemoryStream)reader.GetHttpStream(protectedPath)).ToArray());
            Assert.Equal(plain, ((MemoryStream)reader.GetHttpStream(plainPath)).ToArray());
            Assert.Equal(plain, ((MemoryStream)reader.GetHttpStream(mFixture.OriginUrl + "cover")).ToArray());
            using (var stream = new SELMELIO.HttpProxy.Files.FileDecryptedStream(File.OpenRead(protectedPath)))
            {
                var first = new byte[10];
                stream.Read(first, 0, 10);
                Assert.Equal(plain.Take(10).ToArray(), first);
            }
        }
    
        [Fact]
        public void PlaysAnEncryptedM3u8FromTheCacheWithItsKey()
        {
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] iv = new byte[16];
            iv[15] = 5;
            byte[] plain = ProxyFixture.Content("/hls/seg").Take(1600).ToArray();
            using (var aes = Aes.Create())
            {
                aes.Padding = PaddingMode.None;
                mFixture.OriginFiles["/hls/s.ts"] = aes.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length);
            }
            mFixture.OriginFiles["/hls/key"] = key;
            mFixture.OriginFiles["/hls/index.m3u8"] = Encoding.UTF8.GetBytes(
                "#EXTM3U\n#EXT-X-MEDIA-SEQUENCE:5\n#EXT-X-KEY:METHOD=AES-128,URI=\"key\"\n#EXTINF:4,\ns.ts\n#EXT-X-ENDLIST\n");

            string url = mFixture.Proxy.CreateProxyUrl(new HttpProxyParas { IsM3u8 = true, Src = mFixture.OriginUrl + "hls/index.m3u8", CacheId = "hls" });
            Uri playlistUri;
            string playlist;
            using (var response = Get(url))
            {
                playlistUri = response.ResponseUri;
                playlist = Encoding.UTF8.GetString(Body(response));
            }
            Assert.EndsWith("/m3u8/hls/index.m3u8", playlistUri.AbsolutePath);
            Assert.Contains("\n0.ts\n", playlist);
            Assert.DoesNotContain("EXT-X-KEY", playlist);

            Assert.Equal(plain, Body(Get(new Uri(playlistUri, "0.ts").ToString())));
        }
    }
}
