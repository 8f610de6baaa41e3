using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using SELMELIO.Logs;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Sends file parts to the upload address: each part is POSTed to the file's TransferUrl with
    /// name, ext, path (where the server keeps it), size and part in the query. Part 1 starts the
    /// file, the next numbers follow it in order, -1 is a file sent whole and -2 ends an upload
    /// whose source went away. A 2xx answer accepts the part, and the part number is then set to 0.
    /// </summary>
    public class TransportService
    {
        private static readonly Lazy<TransportService> mInstance = new Lazy<TransportService>(() => new TransportService());

        public static TransportService Instance => mInstance.Value;

        /// <summary>
        /// Whether a network is up to send on.
        /// </summary>
        public bool IsConnect
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        public TransportAddFileResponse AddSendFileData(TransferFileModel transFile, byte[] data, ref int partNum)
        {
            var response = new TransportAddFileResponse();
            try
            {
                string url = transFile.TransferUrl + (transFile.TransferUrl.Contains("?") ? "&" : "?")
                    + "name=" + Uri.EscapeDataString(transFile.TraFileName ?? "")
                    + "&ext=" + Uri.EscapeDataString(transFile.TraFileExt ?? "")
                    + "&path=" + Uri.EscapeDataString(transFile.SourceFile ?? "")
                    + "&size=" + transFile.Size + "&part=" + partNum;
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/octet-stream";
                request.UserAgent = HttpHelper.USER_AGENT;
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (var reply = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(reply.GetResponseStream()))
                {
                    response.Message = reader.ReadToEnd();
                    response.IsSuccess = (int)reply.StatusCode / 100 == 2;
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                FileLogger.WriteLog(string.Format("上传文件分片{0}失败:{1}", partNum, ex), "Sys_HttpHelp");
            }
            if (response.IsSuccess)
                partNum = 0;
            return response;
        }
    }
}
