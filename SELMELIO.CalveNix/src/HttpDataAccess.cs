using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Security;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// Uploads a file in parts over HTTP: each part is POSTed to the upload address with its
    /// place in the file in the query (destPath, destName, fileLength, partCount, partNum,
    /// cacheName, lastWriteTime, user), its body XXTEA-encrypted with the profile's key, which
    /// travels in the "aeskey" header; a last call (partNum 0) tells the server the file is whole.
    /// A 2xx answer is a success. The httptransferinfos table keeps how far a download got
    /// and which parts of an upload the server has (断点续传记录).
    /// </summary>
    public class HttpDataAccess
    {
        public FileProfile _FileProfile { get; } = new FileProfile();

        /// <summary>
        /// The signed-in user the parts are uploaded for.
        /// </summary>
        public string LogonUserName { get; set; } = Environment.UserName;

        public HttpFilePartUploadResponse HttpPostFilePart(string destUrl, string srcFile, string destPath, string destName,
            long fileLength, int partCount, int partNum, byte[] buffer, int partSize, string cacheFileName,
            string lastWriteTime, string userName)
        {
            // The buffer holds a whole part; the last one ends where the file does.
            long start = (long)(partNum - 1) * partSize;
            int length = (int)Math.Max(0, Math.Min(partSize, fileLength - start));
            byte[] part = new byte[length];
            Array.Copy(buffer, part, length);
            return Post(destUrl, destPath, destName, fileLength, partCount, partNum, cacheFileName, lastWriteTime, userName,
                XxteaHelper.Encrypt(part, _FileProfile.AesKey));
        }

        public bool FileHandlePartBeClosed(string destUrl, string srcFile, string destPath, string destName,
            long fileLength, int partCount, string cacheFileName, string lastWriteTime, string userName)
        {
            return Post(destUrl, destPath, destName, fileLength, partCount, 0, cacheFileName, lastWriteTime, userName, new byte[0])
                .IsActionSuccessfully;
        }

        private HttpFilePartUploadResponse Post(string destUrl, string destPath, string destName, long fileLength, int partCount,
            int partNum, string cacheFileName, string lastWriteTime, string userName, byte[] body)
        {
            var response = new HttpFilePartUploadResponse();
            try
            {
                string url = destUrl + (destUrl.Contains("?") ? "&" : "?")
                    + "destPath=" + Uri.EscapeDataString(destPath ?? "")
                    + "&destName=" + Uri.EscapeDataString(destName ?? "")
                    + "&fileLength=" + fileLength + "&partCount=" + partCount + "&partNum=" + partNum
                    + "&cacheName=" + Uri.EscapeDataString(cacheFileName ?? "")
                    + "&lastWriteTime=" + Uri.EscapeDataString(lastWriteTime ?? "")
                    + "&user=" + Uri.EscapeDataString(userName ?? "");
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/octet-stream";
                request.Headers["aeskey"] = _FileProfile.AesKey ?? "";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var reply = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(reply.GetResponseStream()))
                {
                    response.Message = reader.ReadToEnd();
                    response.IsActionSuccessfully = (int)reply.StatusCode / 100 == 2;
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        private const int DOWNLOAD = 0;
        private const int UPLOAD = 1;
        private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 已下载的长度，没有记录时为0
        /// </summary>
        public long SearchDownFileDataInfo(string requestUrl, string srcFile, string savePath, long fileLength, string userName)
        {
            var row = this.GetModel<HttpTransferInfosModel>((a, b) => 0, x => IsDownload(x, requestUrl, srcFile, savePath, fileLength));
            return row == null ? 0 : row.TransferFileSize;
        }

        public void InsertDownFileDataInfo(string requestUrl, string srcFile, string savePath, long fileLength, string userName, long finishedLength)
        {
            DeleteDownFileDataInfo(requestUrl, srcFile, savePath, fileLength, userName);
            this.Insert(new HttpTransferInfosModel
            {
                RequestUrl = requestUrl,
                SrcFile = srcFile,
                FileDestPath = savePath,
                FileLength = fileLength,
                FileLastWriteTime = DateTime.Now,
                TransferType = DOWNLOAD,
                TransferFileSize = finishedLength
            });
        }

        public void DeleteDownFileDataInfo(string requestUrl, string srcFile, string savePath, long fileLength, string userName)
        {
            this.Delete<HttpTransferInfosModel>(x => IsDownload(x, requestUrl, srcFile, savePath, fileLength));
        }

        /// <summary>
        /// 已上传的分片序号
        /// </summary>
        public List<int> SearchUploadedFilePartNums(string destUrl, string destPath, string srcFile, long fileLength, string lastWriteTime, long filePartSizeK)
        {
            DateTime time = ParseTime(lastWriteTime);
            return this.GetModels<HttpTransferInfosModel>((a, b) => a.FilePartNum.CompareTo(b.FilePartNum),
                    x => IsUpload(x, destUrl, destPath, srcFile, fileLength, time, filePartSizeK))
                .Select(x => x.FilePartNum).Distinct().ToList();
        }

        public void InsertUploadFilePartInfo(string destUrl, string destPath, string srcFile, long fileLength, string lastWriteTime, long filePartSizeK, int partNum)
        {
            this.Insert(new HttpTransferInfosModel
            {
                RequestUrl = destUrl,
                FileDestPath = destPath,
                SrcFile = srcFile,
                FileLength = fileLength,
                FileLastWriteTime = ParseTime(lastWriteTime),
                FilePartSizeK = filePartSizeK,
                FilePartNum = partNum,
                TransferType = UPLOAD,
                TransferFileSize = fileLength
            });
        }

        public void DeleteUploadedFilePartInfos(string destUrl, string destPath, string srcFile, long fileLength, string lastWriteTime, long filePartSizeK)
        {
            DateTime time = ParseTime(lastWriteTime);
            this.Delete<HttpTransferInfosModel>(x => IsUpload(x, destUrl, destPath, srcFile, fileLength, time, filePartSizeK));
        }

        private static bool IsDownload(HttpTransferInfosModel x, string requestUrl, string srcFile, string savePath, long fileLength)
        {
            return x.TransferType == DOWNLOAD && x.RequestUrl == requestUrl && x.SrcFile == srcFile
                && x.FileDestPath == savePath && x.FileLength == fileLength;
        }

        private static bool IsUpload(HttpTransferInfosModel x, string destUrl, string destPath, string srcFile, long fileLength, DateTime time, long filePartSizeK)
        {
            return x.TransferType == UPLOAD && x.RequestUrl == destUrl && x.FileDestPath == destPath && x.SrcFile == srcFile
                && x.FileLength == fileLength && x.FileLastWriteTime == time && x.FilePartSizeK == filePartSizeK;
        }

        private static DateTime ParseTime(string time)
        {
            DateTime value;
            return DateTime.TryParseExact(time, TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }
    }
}
