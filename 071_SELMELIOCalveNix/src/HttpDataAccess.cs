using System;
using System.IO;
using System.Net;
using SELMELIO.Security;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// Uploads a file in parts over HTTP: each part is POSTed to the upload address with its
    /// place in the file in the query (destPath, destName, fileLength, partCount, partNum,
    /// cacheName, lastWriteTime, user), its body XXTEA-encrypted with the profile's key, which
    /// travels in the "aeskey" header; a last call (partNum 0) tells the server the file is whole.
    /// A 2xx answer is a success.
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
    }
}
