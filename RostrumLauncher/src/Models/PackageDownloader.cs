using NLog;
using System;
using System.IO;
using System.Net;

namespace RostrumLauncher.Models
{
    /// <summary>
    /// 下载一个补丁包到本地路径，并按百分比回报进度
    /// </summary>
    public class PackageDownloader
    {
        private static Logger logger = LogManager.GetLogger("Nlogs");
        private readonly string url;
        private readonly string path;
        private readonly Action<int> progress;

        public PackageDownloader(string url, string path, Action<int> progress)
        {
            this.url = url;
            this.path = path;
            this.progress = progress;
        }

        /// <summary>
        /// 开始下载（阻塞至下载结束）
        /// </summary>
        /// <returns>下载成功</returns>
        public bool Start()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // ContentLength is -1 when the server sends no length; then only the final 100
                    // is reported.
                    long total = response.ContentLength;
                    long received = 0;
                    int last = -1;
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        received += read;
                        // Reports only when the whole percent changes; the long product avoids
                        // overflow, e.g. 30 MB of 50 MB gives 60.
                        if (total > 0 && (int)(received * 100 / total) != last)
                        {
                            last = (int)(received * 100 / total);
                            progress?.Invoke(last);
                        }
                    }
                    // 100 is always sent at the end, even for unknown length or a short read.
                    if (last != 100)
                        progress?.Invoke(100);
                    // Unknown length counts as success; a known length must match the bytes
                    // received exactly.
                    return total <= 0 || received == total;
                }
            }
            catch (Exception ex)
            {
                logger.Error("下载失败： " + url + " " + ex.Message);
                return false;
            }
        }
    }
}
