using System;
using SELMELIO.HttpProxy.Server;
using SELMELIO.HttpProxy.Handlers;
using System.IO;
using SELMELIO.Utilities;
using SELMELIO.NetBasisLib.Net;
using System.Threading.Tasks;
using SELMELIO.Logs;
using SELMELIO.HttpProxy.Cache;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Utils;

namespace SELMELIO.HttpProxy.Bootstrap
{
    using Logger = SELMELIO.Logs.Logger;

    public sealed class HttpProxyManager : IDisposable
    {
        #region - 字段 -

        /// <summary>
        /// Url前缀
        /// </summary>
        private readonly string mServerUrl;

        /// <summary>
        /// HTTP服务
        /// </summary>
        private HttpServer mHttpServer;

        /// <summary>
        /// 从互联网请求文件的处理程序
        /// </summary>
        private readonly IFileHandler mHttpFileHandler;

        /// <summary>
        /// 保存到本地文件的处理程序
        /// </summary>
        private readonly LocalFileHandler mLocalFileHandler;

        /// <summary>
        /// M3u8文件的处理程序
        /// </summary>
        private readonly M3u8FileHandler mM3u8FileHandler;

        private readonly EncryptorHelper mEncryptorHelper;

        #endregion

        #region - 初始化操作 -

        /// <summary>
        /// 初始（不启动代理服务，只读取资源）
        /// </summary>
        public HttpProxyManager()
        {
        }

        /// <summary>
        /// The resource at a web address or in a local file (a protected file decrypted), read into
        /// a MemoryStream at position 0.
        /// </summary>
        public Stream GetHttpStream(string src)
        {
            var ms = new MemoryStream();
            if (src.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                using (var web = new System.Net.WebClient())
                {
                    var data = web.DownloadData(src);
                    ms.Write(data, 0, data.Length);
                }
            }
            else
            {
                using (var file = new SELMELIO.HttpProxy.Files.FileDecryptedStream(File.OpenRead(src)))
                    file.CopyTo(ms);
            }
            ms.Position = 0;
            return ms;
        }


        /// <summary>
        /// 初始化代理HTTP服务
        /// </summary>
        public HttpProxyManager(CacheSetting setting)
        {
            //-生成目录-
            setting.Check();
            ServerContext.Init(setting);

            //-清理无效缓存-
            try { CacheCleaner.DeleteInvalidCaches(); } catch (Exception ex) { Logger.Error(ex); }

            //-Url前缀-
            this.mServerUrl = HttpProxyConfig.WorkingHost = "http://127.0.0.1:" + GetFreePort() + "/";

            //-保存到本地文件的处理程序-
            this.mLocalFileHandler = new LocalFileHandler(setting);

            //-MMu8文件的处理程序-
            this.mM3u8FileHandler = new M3u8FileHandler(setting);

            //-从互联网请求文件的处理程序-
            this.mHttpFileHandler = new HttpFileHandler(setting) { mNextHandler = mLocalFileHandler };

            //-HTTP服务-
            this.mHttpServer = new HttpServer(this.mServerUrl);

            //-客户端接入-
            this.mHttpServer.OnClientConnected += HttpServer_OnClientConnected;

            //-发生异常-
            this.mHttpServer.OnServerError += HttpServer_OnServerError;

            //-IP非法-拒绝策略-
            this.mHttpServer.OnClientRejected += this.HttpServer_OnClientRejected;

            this.mHttpServer.Start();
        }

        /// <summary>
        /// 从开始端口起第一个空闲的端口
        /// </summary>
        private static int GetFreePort()
        {
            for (int port = HttpConstants.START_PORT; ; port++)
            {
                try
                {
                    var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (System.Net.Sockets.SocketException)
                {
                }
            }
        }



        #endregion

        #region - Api -

        /// <summary>  
        /// 创建链接
        /// </summary>
        /// <param name="srcUrl">原始资源Url</param>
        /// <param name="id">需要删除指定id的时候传入，默认为""</param>
        /// <param name="secretKey">秘钥</param>
        [Obsolete("该方法已经废弃")]
        public string CreateProxyUrl(string srcUrl, string id = "", string secretKey = "") 
        {
            return CreateProxyUrl(new HttpProxyParas { Src = srcUrl, CacheId = id, SecretKey = secretKey });
        }

        /// <summary>
        /// 创建链接
        /// </summary>
        /// <param name="requestParas">请求参数</param>
        public string CreateProxyUrl(HttpProxyParas requestParas)
        {

            return UrlUtility.CreateUrl(this.mServerUrl, requestParas);
        }

        /// <summary>
        /// 清理缓存文件
        /// </summary>
        public void ClearCache()
        {
            DirectoryInfo cacheDirInfo = new DirectoryInfo(mLocalFileHandler.mRootDir);

            //-删除目录下全部文件-
            foreach (FileInfo file in cacheDirInfo.GetFiles())
            {
                Task.Factory.StartNew(() => { try { file.Delete(); } catch { } });
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            if (disposing && mHttpServer != null)
            {
                mHttpServer.OnClientConnected -= HttpServer_OnClientConnected;
                mHttpServer.OnServerError -= HttpServer_OnServerError;
                mHttpServer.Dispose();
                mHttpServer = null;
            }
        }

        #endregion

        #region - Handel -

        /// <summary>
        /// HTTP服务发生报错
        /// </summary>
        /// <param name="ex"></param>
        private void HttpServer_OnServerError(string reason, string ex)
        {
                Logger.Error(ex);
#if DEBUG
                System.Diagnostics.Debug.WriteLine("HTTP服务发生报错 " + Environment.StackTrace + "\r\n" + ex.ToString());
#endif
        }

        /// <summary>
        /// IP非法-拒绝策略
        /// </summary>
        /// <param name="client"></param>
        private void HttpServer_OnClientRejected(HttpListenerContext client, string reason)
        {
            Logger.Error("非法地址 " + client.Request.RemoteEndPoint.Address.ToString());
#if DEBUG
            System.Diagnostics.Debug.WriteLine("非法地址 " + client.Request.RemoteEndPoint.Address.ToString());
#endif
        }

        /// <summary>
        /// 客户端接入
        /// </summary>
        /// <param name="client"></param>
        private void HttpServer_OnClientConnected(HttpListenerContext client)
        {
            #region - 参数校验 -


            string url;
            try
            {

                //-URL请求的内容-
                url = client.Request.RawUrl.Substring(1);
                if (string.IsNullOrEmpty(url))
                {
                    HandleConnectionException(client, "URL不合法");
                    return;
                }

                //-播放器校验-
                if (!UrlUtility.IsAllowedAgent(client.Request.UserAgent))
                {
                    client.Response.Status403().SetText("不允许的播放器");
                    return;
                }

            }
            catch (Exception exh)
            {
                //-错误请求-
                HandleConnectionException(client, exh.Message);
                Logger.Error(exh);
                return;
            }

            #endregion

            //-处理文件请求-
            //-异步请求-
            Task.Factory.StartNew(() =>
            {
                //-URL请求-
                string cachePath = null;
                string remoteUrl = null;
                string fileName = null;
                string extension = null;
                string keyParameter = null;
                string ContentType = null;
                bool success = false;
                string m3u8FileName = null;
               
                try
                {

                    if (mLocalFileHandler.IsCached(url, out cachePath, out remoteUrl, out fileName, out extension, out keyParameter, out ContentType,out success))
                    {
                        client.Response.StatusCode = (int)System.Net.HttpStatusCode.OK;

                        EncryptorHelper encryptorHelper = null;


                        client.Response.SendChunked = false;//不使用数据块


                        //-包含密钥的文件-
                        if (extension == ".m3u8")
                        {
                            //-Test 该链接的名字-
                            m3u8FileName = Path.GetFileNameWithoutExtension(url);
                        }
                        else if (extension == ".ts")
                        {
                            encryptorHelper = new EncryptorHelper(new HttpListenerContextWithDBInfo(client, m3u8FileName).GetM3u8DecryptKey());
                        }


                        //-MP4文件特殊处理-
                        //-修改响应头-
                        if (extension == ".mp4" || extension == ".mp3")
                        {
                            //-分块回应-参加RFC2616-
                            client.Response.SendChunked = false;//不使用数据块
                            client.Response.ContentLength64 = new FileInfo(cachePath).Length;
                            client.Response.KeepAlive = true;//保持连接
                            client.Response.ContentType = ContentType;
                            if (extension == ".mp4")
                            {
                                client.Response.Headers.Add("Accept-Ranges", "bytes");
                                client.Response.Headers.Add("ETag", "PvfjwF9AShaqWpczjD74iw==");
                                client.Response.Headers.Add("Last-Modified", "2018-07-29T16:57:50.0000000Z");
                                client.Response.Headers.Add("Cache-Control", "no-cache");
                                client.Response.Headers.Add("P3P", "CP=\"OTI DSP COR DEVa TAIa PSAa PSDa IND COM \"");
                                client.Response.Headers.Add("Cache-Control", "no-store, no-cache, must-revalidate");
                            }
                        }

                        using (var stream = new BufferedStream(new FileStream(cachePath, FileMode.Open, FileAccess.Read, FileShare.Read,
                            1048576,FileOptions.SequentialScan), 1048576))//-FileOptions.SequentialScan 预缓存-
                        {


                           
                            if (extension == ".ts")
                            {
                                try
                                {
                                    client.Response.ContentLength64 = encryptorHelper.GetDecryptedLength(stream.Length);
                                    encryptorHelper.DecryptAESFile(stream, client.Response.OutputStream);
                                    Logger.Info("解密文件成功 文件名->" + fileName);
                                }
                                catch (Exception ex)
                                {
                                    SELMELIO.Logs.Logger.Error(fileName + " 解密失败");
                                    Logger.Error(ex);
                                    //-返回原始的请求流-
                                    client.Response.ContentLength64 = stream.Length;
                                    stream.CopyTo(client.Response.OutputStream, 1024 * 128);
                                }
                            }
                            else
                            {
                                client.Response.ContentLength64 = stream.Length;
                                stream.CopyTo(client.Response.OutputStream, 1024 * 128);
                            }


                        }


                        //-分开处理-
                        if (!m3u8FileName.IsEmptyOrNullOrWhiteSpace())
                        {
                            this.mM3u8FileHandler.OnFileHandle(url, out cachePath, out remoteUrl);
                            Logger.Info("已经缓存 " + client.Request.RawUrl + " 从 " + cachePath + " 输出到客户端");
                        }
                    }
                    else
                    {

                        HttpProxyParas requestParas = UrlUtility.GetParas(url);
                        if (requestParas == null)
                            client.Response.Status404().SetText("URL不合法或已过期");
                        else
                            this.mHttpFileHandler.Handle(client, requestParas);
                        Logger.Info("没有缓存，从互联网中读取" + url);
                    }


                }
                catch (IOException ex)
                {
                    if (ex.Message.Contains("远程主机强迫关闭了一个现有的连接。"))
                    {
                        return;
                    }
                    Logger.Error(ex);
                    HandleConnectionException(client, ex.Message);
                    return;
                }
                catch (Exception ex)
                {
                    //-请求错误-
                    Logger.Error(ex);
                    HandleConnectionException(client, ex.Message);
                }
                finally 
                {
                    try
                    {
                        client.Response.Close();
                    }
                    catch 
                    {
                    }
                }
            });
        }

        /// <summary>
        /// 请求错误 
        /// </summary>
        /// <param name="client"></param>
        /// <param name="message"></param>
        private void HandleConnectionException(HttpListenerContext client, string message)
        {
            client.Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
            client.Response.Close(message.ToBytes(), false);
        }

        #endregion
    }

    /// <summary>
    /// 缓存文件夹目录
    /// </summary>
    public class CacheSetting
    {
        private string mWorkingDir = "";


        /// <summary>
        /// 总缓存大小
        /// </summary>
        private long mTotalFileSize;


        /// <summary>
        /// 允许缓存的单个文件大小列表
        /// </summary>
        private long[] mAllowedSingleFileSize;

        /// <summary>
        /// 代理工作中心目录
        /// </summary>
        public string ProxyWorkingDir
        {
            get { return mWorkingDir; }
            set
            {
                mWorkingDir = value;
                CacheDir = mWorkingDir + "/Caches";
            }
        }

        /// <summary>
        /// 缓存目录
        /// </summary>
        internal string CacheDir { get; private set; }

        public long TotalFileSize
        {
            get
            {
                if (mTotalFileSize<=0)
                {
                    mTotalFileSize = 1024 * 512;
                }
                return mTotalFileSize;
            }

            set
            {
                mTotalFileSize = value;
            }
        }


        public long[] AllowedSingleFileSize
        {
            get
            {
                if (mAllowedSingleFileSize==null)
                {
                    mAllowedSingleFileSize = new long[] { 1000000, 1100000, 1250000, 1400000, 1500000, 2000000 };
                }
                return mAllowedSingleFileSize;
            }

            set
            {
                mAllowedSingleFileSize = value;
            }
        }

        /// <summary>
        /// 创建基础目录
        /// </summary>
        public CacheSetting Check()
        {
            if (!Directory.Exists(ProxyWorkingDir))
            {
                Directory.CreateDirectory(ProxyWorkingDir);
            }
            if (!Directory.Exists(CacheDir))
            {
                Directory.CreateDirectory(CacheDir);
            }

            return this;
        }

        /// <summary>
        /// 代理文件缓存配置
        /// </summary>
        public CacheSetting()
        {
            ProxyWorkingDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELMELIO", "HttpProxy");
        }
    }
}
