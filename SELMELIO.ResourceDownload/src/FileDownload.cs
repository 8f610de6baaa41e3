using System;
using System.IO;
using System.Net;

namespace SELMELIO.ResourceDownload
{
    /// <summary>
    /// Progress of a download: completed, cancelled, total length, bytes so far, bytes of this
    /// step, and the file being written.
    /// </summary>
    public delegate void DownloadProgress(bool isCompleted, bool isCancelled, long totalLength, long completedLength, long downloadedBytes, string currentFileName);

    /// <summary>
    /// 文件下载: fetches a file over HTTP, falling back to a second address when the first fails.
    /// </summary>
    public class FileDownload
    {
        /// <summary>
        /// Downloads <paramref name="url"/> (or, when it fails, <paramref name="backupUrl"/>, which
        /// <paramref name="url"/> is then set to) into <paramref name="savePath"/>, reporting each
        /// step; the last report says whether it completed.
        /// </summary>
        public void Download(ref string url, string savePath, string backupUrl, DownloadProgress progress, int timeoutMs)
        {
            if (TryDownload(url, savePath, progress, timeoutMs))
            {
                return;
            }
            if (!string.IsNullOrEmpty(backupUrl) && backupUrl != url && TryDownload(backupUrl, savePath, progress, timeoutMs))
            {
                url = backupUrl;
                return;
            }
            progress?.Invoke(false, false, 0, 0, 0, savePath);
        }

        private static bool TryDownload(string url, string savePath, DownloadProgress progress, int timeoutMs)
        {
            try
            {
                var request = WebRequest.Create(url);
                request.Timeout = timeoutMs;
                using (var response = request.GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(savePath))
                {
                    long total = response.ContentLength;
                    long done = 0;
                    var buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        progress?.Invoke(false, false, total, done, read, savePath);
                    }
                    output.Flush();
                    progress?.Invoke(true, false, total, done, 0, savePath);
                }
                return true;
            }
            catch (Exception)
            {
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                return false;
            }
        }
    }
}
