using NLog;
using Student.BusinessContext;
using Student.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace Student.Util.HttpEngine
{
    /// <summary>
    /// Feedback: the log files packed for upload, and the feedback record.
    /// </summary>
    public static class BuryDataApi
    {
        private static Logger logger = LogManager.GetLogger(typeof(BuryDataApi).FullName);

        /// <summary>
        /// Where the program writes its logs.
        /// </summary>
        public static string LogFolder = Path.Combine(GlobalData.GetCurrentPath(), "logs");

        /// <summary>
        /// Packs the log files and info (as feedback.json) into a zip in the temp folder, then hands
        /// the zip's folder and name to callback, on a worker thread. Returns at once.
        /// </summary>
        public static bool UploadLogFiles(string info, Func<string, string, bool> callback = null)
        {
            Task.Run(() =>
            {
                try
                {
                    string folder = Path.Combine(Path.GetTempPath(), "StudentFeedback");
                    Directory.CreateDirectory(folder);
                    string zipname = "log_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".zip";
                    using (ZipArchive zip = ZipFile.Open(Path.Combine(folder, zipname), ZipArchiveMode.Create))
                    {
                        using (Stream entry = zip.CreateEntry("feedback.json").Open())
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes(info ?? "");
                            entry.Write(bytes, 0, bytes.Length);
                        }
                        if (Directory.Exists(LogFolder))
                        {
                            foreach (string file in Directory.GetFiles(LogFolder, "*", SearchOption.AllDirectories))
                            {
                                // The log being written stays open, so it is read shared.
                                using (FileStream source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (Stream entry = zip.CreateEntry(file.Substring(LogFolder.Length).TrimStart('\\', '/').Replace('\\', '/')).Open())
                                {
                                    source.CopyTo(entry);
                                }
                            }
                        }
                    }
                    return callback == null || callback(folder, zipname);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    return false;
                }
            });
            return true;
        }

        /// <summary>
        /// Adds the feedback record (content, contact, type, userId and the uploaded zip's fileName).
        /// </summary>
        public static bool FeedbackAdd(Dictionary<string, object> content, out object data, out string msg)
        {
            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.FeedbackAdd,
                Data = content
            };
            data = HttpUtil.Request<object>(reqInfo, out HttpRespInfo respInfo, out msg);
            return string.IsNullOrEmpty(msg);
        }
    }
}
