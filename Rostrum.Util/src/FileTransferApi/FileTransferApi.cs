using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rostrum.Entity;

namespace Rostrum.Util.FileTransferApi
{
    /// <summary>
    /// Files and blackboard pages on the personal cloud. Every answer is JSON
    /// {"code":0,"msg":"...","data":...}, where a code other than 0 is a refusal with msg as the
    /// reason.
    /// </summary>
    public class FileTransferApi
    {
        /// <summary>
        /// What an uploaded file is, as the cloud records it.
        /// </summary>
        public enum UPLOAD_ENTITY_TYPE
        {
            Blackboard = 1
        }

        private readonly string serverUrl;

        /// <param name="serverUrl">The web API's base address, such as http://127.0.0.1:8080/api.</param>
        public FileTransferApi(string serverUrl)
        {
            this.serverUrl = (serverUrl ?? string.Empty).TrimEnd('/');
        }

        /// <summary>
        /// Uploads a file as the form field "file" to {server}/file/upload, under fileName or else
        /// its own name. On success uploadS is true and resultInfo.Fileurl is the file's address.
        /// </summary>
        public bool UploadFile(string filePath, string fileName, ref bool uploadS, ref UploadRespInfo resultInfo, ref string errmsg)
        {
            uploadS = false;
            try
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\""
                    + (fileName ?? Path.GetFileName(filePath)) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                byte[] file = File.ReadAllBytes(filePath);
                var body = new MemoryStream();
                body.Write(head, 0, head.Length);
                body.Write(file, 0, file.Length);
                body.Write(tail, 0, tail.Length);
                JToken data = Send("/file/upload", "multipart/form-data; boundary=" + boundary, body.ToArray(), ref errmsg);
                if (data == null)
                    return false;
                resultInfo = resultInfo ?? new UploadRespInfo();
                resultInfo.Fileurl = (string)data["fileUrl"];
                uploadS = !string.IsNullOrEmpty(resultInfo.Fileurl);
                if (!uploadS)
                    errmsg = "上传失败！";
                return uploadS;
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Adds the uploaded file to the personal cloud ({server}/cloud/blackboard/add), or with
        /// isUpdate replaces the record file.userResourceId ({server}/cloud/blackboard/update).
        /// userResourceId is the record's id.
        /// </summary>
        public bool AddAndUpdataCloud(UploadCloudFile file, out string errmsg, out int userResourceId, bool isUpdate)
        {
            errmsg = string.Empty;
            userResourceId = file.userResourceId;
            JToken data = Post(isUpdate ? "/cloud/blackboard/update" : "/cloud/blackboard/add", file, ref errmsg);
            if (data == null)
                return false;
            if (data.Type == JTokenType.Object && data["userResourceId"] != null)
                userResourceId = (int)data["userResourceId"];
            return true;
        }

        /// <summary>
        /// One page of the saved blackboards ({server}/cloud/blackboard/list?page=&amp;size=),
        /// counted from page 1.
        /// </summary>
        public bool QueryCloud(int page, int pageSize, ref PageResult<CloudWhiteboardRespData> result, ref string msg)
        {
            try
            {
                JToken data = Send("/cloud/blackboard/list?page=" + page + "&size=" + pageSize, null, null, ref msg);
                if (data == null)
                    return false;
                result = data.ToObject<PageResult<CloudWhiteboardRespData>>();
                return result != null;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes a saved blackboard ({server}/cloud/blackboard/delete).
        /// </summary>
        public bool DeleteCloud(int userResourceId, out string errmsg)
        {
            errmsg = string.Empty;
            return Post("/cloud/blackboard/delete", new { userResourceId }, ref errmsg) != null;
        }

        private JToken Post(string path, object body, ref string errmsg)
        {
            try
            {
                return Send(path, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), ref errmsg);
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// GET when body is null, else POST, with the signed-in user's token; the answer's data, or
        /// null with errmsg when the server refuses.
        /// </summary>
        private JToken Send(string path, string contentType, byte[] body, ref string errmsg)
        {
            var request = (HttpWebRequest)WebRequest.Create(serverUrl + path);
            string token = GlobalData.User?.Token;
            if (!string.IsNullOrEmpty(token))
                request.Headers["Token"] = token;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            string text;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            JObject reply = JObject.Parse(text);
            if ((int?)reply["code"] != 0)
            {
                errmsg = (string)reply["msg"];
                return null;
            }
            return reply["data"] ?? new JObject();
        }
    }
}
