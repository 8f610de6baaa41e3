using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rostrum.Entity;
using Rostrum.Entity.Account;
using Rostrum.Util.HttpEngine;
using Xunit;

namespace Rostrum.Util.Tests
{
    /// <summary>
    /// The teacher client's web API calls (class status, ending a class, share codes), the page
    /// links they lead to, and the per-user settings, against a server on this machine.
    /// </summary>
    public class HttpEngineTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private readonly Dictionary<string, string> replies = new Dictionary<string, string>();

        public HttpEngineTests()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            // ServerUrl and GlobalData.User are static, so each test sets them again.
            HttpEngine.HttpEngine.ServerUrl = "http://127.0.0.1:" + port + "/api";
            listener.Prefixes.Add(HttpEngine.HttpEngine.ServerUrl + "/");
            listener.Start();
            // Every call here sends this token.
            GlobalData.User = new Account { Uuid = "t1", Token = "tok-1" };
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
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (requests)
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery.Substring("/api".Length) + " " + context.Request.Headers["Token"] + " " + body);
                string reply;
                // Looked up by path without the query.
                if (!replies.TryGetValue(context.Request.Url.AbsolutePath.Substring("/api".Length), out reply))
                    reply = "{\"code\":404,\"msg\":\"no such call\"}";
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public void The_class_heartbeat_reads_the_class_in_progress_with_the_users_token()
        {
            replies["/class/status"] = "{\"code\":0,\"data\":{\"inTime\":true,\"gradeName\":\"七年级\",\"className\":\"2班\"}}";

            Assert.True(ClassApi.CheckTeacherClassStatus(out bool inTime, out string grade, out string name, out string err));

            Assert.True(inTime);
            Assert.Equal("七年级", grade);
            Assert.Equal("2班", name);
            // The token, then the empty body of a GET.
            Assert.Equal("GET /class/status tok-1 ", requests[0]);
        }

        [Fact]
        public void A_refusal_or_no_server_fails_the_call_with_the_reason()
        {
            replies["/class/over"] = "{\"code\":1,\"msg\":\"当前没有课程\"}";
            string err = null;

            // A nonzero code fails the call with msg as err.
            Assert.False(ClassApi.ClassOver(ref err));
            Assert.Equal("当前没有课程", err);

            // Once stopped, the listener takes no calls, so the call fails, count stays 0 and err
            // says why.
            listener.Stop();
            Assert.False(OnlineMsgApi.QueryUnReadCount(out int count, ref err));
            Assert.Equal(0, count);
            Assert.False(string.IsNullOrEmpty(err));
        }

        [Fact]
        public void An_unread_count_answer_without_its_number_counts_none()
        {
            // The toolbar's message timer asks this at start; the answer has no data.
            replies["/message/unread/count"] = "{\"code\":0,\"msg\":\"ok\"}";
            string err = null;

            // Success with no data counts 0.
            Assert.True(OnlineMsgApi.QueryUnReadCount(out int count, ref err));
            Assert.Equal(0, count);
        }

        [Fact]
        public void A_shared_plan_is_checked_and_taken_by_its_encoded_code()
        {
            replies["/share/plan/check"] = "{\"code\":0,\"data\":true}";
            replies["/share/plan/extract"] = "{\"code\":0,\"data\":{\"id\":\"L9\",\"name\":\"第一课\"}}";
            string msg = null, id = null, name = null;

            // The recorded query reads code=ab for the code given as "%61%62".
            Assert.True(SharePlanApi.CheckCode("%61%62", ref msg));
            Assert.True(SharePlanApi.ExtractPlan("%61%62", "3", ref id, ref name, ref msg));

            Assert.Equal("L9", id);
            Assert.Equal("第一课", name);
            Assert.Equal("GET /share/plan/check?code=ab tok-1 ", requests[0]);
            // Extract posts an empty JSON object, with code and source in the query.
            Assert.Equal("POST /share/plan/extract?code=ab&source=3 tok-1 {}", requests[1]);
        }

        [Fact]
        public void A_messages_page_link_is_taken_under_the_pages_root()
        {
            string page = "http://127.0.0.1:8090/web/personalInfo.html";

            // A link starting with "/" goes under the page's folder "/web", not the host root.
            Assert.Equal("http://127.0.0.1:8090/web/personalInfo.html#/message/myMsg", HttpEngine.HttpEngine.ReassembleNavUrl(page, "/personalInfo.html#/message/myMsg"));
            // A relative link lands in that folder too.
            Assert.Equal("http://127.0.0.1:8090/web/task.html?id=3", HttpEngine.HttpEngine.ReassembleNavUrl(page, "task.html?id=3"));
            // A full link is kept as it is.
            Assert.Equal("https://other.example/a", HttpEngine.HttpEngine.ReassembleNavUrl(page, "https://other.example/a"));
        }

        [Fact]
        public void A_users_settings_are_kept_for_that_user()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Settings go to a fresh folder of their own.
            var helper = new UserSettingHelper { Folder = folder };
            try
            {
                var setting = new UserSetting { ShowNewBanner_Task = false };
                setting.DicWebStorage["lastBook"] = "b7";

                // true also makes this the current user's setting, as the next check shows.
                helper.MakeSetting("t1", setting, true);

                Assert.Same(setting, GlobalData.CurrentUserSettings.Setting);
                UserSetting read = helper.GetSetting("t1").Setting;
                Assert.False(read.ShowNewBanner_Task);
                // Fields left unset keep their defaults.
                Assert.True(read.ShowNewBanner);
                Assert.Equal("b7", read.DicWebStorage["lastBook"]);
                // Another user gets the defaults.
                Assert.True(helper.GetSetting("t2").Setting.ShowNewBanner_Task);
            }
            finally
            {
                // Removes the folder and what was written in it.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
