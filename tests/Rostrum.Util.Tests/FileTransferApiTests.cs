using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rostrum.Entity;
using Rostrum.Entity.Account;
using Rostrum.Util.FileTransferApi;
using Xunit;

namespace Rostrum.Util.Tests
{
    /// <summary>
    /// The personal cloud calls of the blackboard (save, list, delete) against a server on this
    /// machine.
    /// </summary>
    public class FileTransferApiTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly List<string> requests = new List<string>();
        private readonly List<string> tokens = new List<string>();
        private readonly Dictionary<string, string> replies = new Dictionary<string, string>();

        public FileTransferApiTests()
        {
            // Binding port 0 gets a free port from the system; it is then released for the HTTP
            // listener to take.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/api";
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            // GetContext blocks, so the server runs on its own thread.
            Task.Run(() => Serve());
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Closing the listener makes GetContext throw, which ends the loop.
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                // Requests are recorded with their query string, less the "/api" prefix.
                string path = context.Request.Url.PathAndQuery.Substring("/api".Length);
                // The test thread reads these lists while this thread adds to them.
                lock (requests)
                {
                    requests.Add(context.Request.HttpMethod + " " + path + " " + body);
                    tokens.Add(context.Request.Headers["Token"]);
                }
                string reply;
                // Looked up by path without the query, so a paged list call still finds its reply.
                if (!replies.TryGetValue(context.Request.Url.AbsolutePath.Substring("/api".Length), out reply))
                    reply = "{\"code\":404,\"msg\":\"no such call\"}";
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing sends the response.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Lets Serve return.
            listener.Close();
        }

        [Fact]
        public void Saving_a_page_uploads_the_picture_then_adds_it_and_later_updates_it()
        {
            replies["/file/upload"] = "{\"code\":0,\"data\":{\"fileUrl\":\"http://127.0.0.1/files/board.png\"}}";
            replies["/cloud/blackboard/add"] = "{\"code\":0,\"data\":{\"userResourceId\":42}}";
            replies["/cloud/blackboard/update"] = "{\"code\":0,\"data\":{}}";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllText(file, "PICTURE");
            // No trailing slash here and one in the list test; both give the same request paths.
            var api = new FileTransferApi.FileTransferApi(baseUrl);
            try
            {
                bool uploaded = false;
                var info = new UploadRespInfo();
                string errmsg = "";
                Assert.True(api.UploadFile(file, null, ref uploaded, ref info, ref errmsg));
                Assert.True(uploaded);
                Assert.Equal("http://127.0.0.1/files/board.png", info.Fileurl);
                // The upload is a multipart form carrying the file name and its content.
                Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"", requests[0]);
                Assert.Contains("PICTURE", requests[0]);

                var record = new UploadCloudFile { name = "board", url = info.Fileurl, uploadType = (int)FileTransferApi.FileTransferApi.UPLOAD_ENTITY_TYPE.Blackboard };
                Assert.True(api.AddAndUpdataCloud(record, out errmsg, out int id, false));
                Assert.Equal(42, id);
                Assert.StartsWith("POST /cloud/blackboard/add {", requests[1]);
                // Blackboard goes out as 1.
                Assert.Contains("\"uploadType\":1", requests[1]);

                record.userResourceId = id;
                // true sends update instead of add; the id stays 42.
                Assert.True(api.AddAndUpdataCloud(record, out errmsg, out id, true));
                Assert.Equal(42, id);
                Assert.StartsWith("POST /cloud/blackboard/update {", requests[2]);
                Assert.Contains("\"userResourceId\":42", requests[2]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void The_cloud_list_comes_a_page_at_a_time_for_the_signed_in_user()
        {
            // The signed-in user's token goes out in the Token header.
            GlobalData.User = new Account { Uuid = "t1", Token = "tok-1" };
            replies["/cloud/blackboard/list"] = "{\"code\":0,\"data\":{\"total\":31,\"records\":[{\"resourceId\":7,\"name\":\"黑板1\",\"pic\":\"http://127.0.0.1/p.png\",\"createTimeFormat\":\"2021-03-01 10:20:30\"}]}}";
            var api = new FileTransferApi.FileTransferApi(baseUrl + "/");
            PageResult<CloudWhiteboardRespData> result = null;
            string msg = "";

            Assert.True(api.QueryCloud(3, 15, ref result, ref msg));

            // The trailing space is the empty body of a GET.
            Assert.Equal("GET /cloud/blackboard/list?page=3&size=15 ", requests[0]);
            Assert.Equal("tok-1", tokens[0]);
            Assert.Equal(31, result.Total);
            Assert.Equal(7, result.Records[0].ResourceId);
            Assert.Equal("黑板1", result.Records[0].Name);
        }

        [Fact]
        public void A_refusal_or_an_unreachable_server_fails_with_its_reason()
        {
            // A nonzero code fails the call and hands back msg.
            replies["/cloud/blackboard/delete"] = "{\"code\":500,\"msg\":\"不存在\"}";
            var api = new FileTransferApi.FileTransferApi(baseUrl);

            Assert.False(api.DeleteCloud(9, out string errmsg));
            Assert.Equal("不存在", errmsg);
            // The id goes in a JSON body.
            Assert.Equal("POST /cloud/blackboard/delete {\"userResourceId\":9}", requests[0]);

            replies["/cloud/blackboard/delete"] = "{\"code\":0}";
            Assert.True(api.DeleteCloud(9, out errmsg));

            // With the listener closed the call cannot connect, and msg must say why.
            listener.Close();
            PageResult<CloudWhiteboardRespData> result = null;
            string msg = "";
            Assert.False(api.QueryCloud(1, 15, ref result, ref msg));
            Assert.False(string.IsNullOrEmpty(msg));
        }
    }
}
