using Newtonsoft.Json.Linq;
using Student.BusinessContext;
using Student.Entity;
using Student.Util.Download;
using Student.Util.Download.Entity;
using Student.Util.HttpEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Xunit;

namespace Student.Util.Tests
{
    /// <summary>
    /// Calls the real API helpers against a LocalApi. Each test gets a fresh server on its own
    /// port.
    /// </summary>
    public class HttpEngineTests : IDisposable
    {
        private readonly LocalApi api = new LocalApi();

        public HttpEngineTests()
        {
            // Every API call in these tests goes to the local server.
            BusinessUrl.WebServerUrl = api.Root;
            // Installs the interceptor that adds the signed-in user's token to each request. The
            // token check after the homework call relies on it.
            StudentContext.SetHttpInterceptor();
            GlobalData.User = new StudentAccount { Uuid = "u1", Token = "t-user" };
        }

        public void Dispose() { api.Dispose(); }

        [Fact]
        public void ClassState_ReadsMembershipLessonAndHomeworkAuthorisation()
        {
            // As MainViewModel.CheckOnClass reads them.
            api.Answer("/class/information", "{\"code\":200,\"data\":{\"auditCode\":1,\"classId\":\"c1\"}}");
            api.Answer("/class/begin", "{\"code\":200,\"data\":{\"isBeginClass\":1,\"teacherName\":\"王老师\"}}");
            // A 201 reply doesn't fail this check. The check succeeds and hands the code and
            // message back.
            api.Answer("/homework/authorize/state", "{\"code\":201,\"message\":\"未授权\"}");
            UserAuth userAuth = null;
            string msg = null, desc = null, data = null;
            int statusCode = 0;
            Assert.True(ClassApi.CheckOnclassInformation(ref userAuth, ref msg));
            Assert.Equal(1, userAuth.auditCode);
            Assert.True(ClassApi.CheckIsBeginClass(ref userAuth, ref msg));
            Assert.Equal((true, "王老师"), (userAuth.isBeginClass, userAuth.teacherName));
            // The lesson check takes the class id from the membership reply, through the same
            // userAuth.
            Assert.Equal("?classId=c1", api.Single("/class/begin").Query);
            Assert.True(ClassApi.CheckHomeworkAuthorize(ref statusCode, ref desc, ref data));
            Assert.Equal((201, "未授权"), (statusCode, desc));
            Assert.All(api.Requests, r => Assert.Equal("t-user", r.Token));

            // A code other than 200 fails the check and passes the server's message on.
            api.Answer("/class/information", "{\"code\":401,\"message\":\"登录已过期\"}");
            Assert.False(ClassApi.CheckOnclassInformation(ref userAuth, ref msg));
            Assert.Equal("登录已过期", msg);
        }

        [Fact]
        public void OpenBookTask_ReportsTaskAsResourceLooked()
        {
            api.Answer("/task/complete", "{\"code\":200,\"data\":null}");
            Assert.True(ClassApi.CompleteOpenBookTask(new OpenBookCompletedModel { classId = "c1", taskChildId = "ch1", taskId = "k1" }, out string msg));
            JObject body = JObject.Parse(api.Single("/task/complete").Body);
            // Completing an open-book task is sent as the look_resource action with resource type
            // 4.
            Assert.Equal("c1|ch1|k1|look_resource|4", string.Join("|", body["classId"], body["taskChildId"], body["taskId"], body["actionType"], body["resourceType"]));
        }

        [Fact]
        public void Feedback_PacksLogsUploadsZipThenAddsRecord()
        {
            string logs = Path.Combine(Path.GetTempPath(), "su-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logs);
            BuryDataApi.LogFolder = logs;
            // Uploads go to the local server under /obs, so object paths start with /obs/app/.
            ObsConstant.ObsServerUrl = api.Root + "/obs";
            ObsConstant.ApplicationBucketName = "app";
            // The trailing slash answers every object PUT below the bucket with 200 and an empty
            // body.
            api.Answer("/obs/app/", "");
            api.Answer("/feedback/add", "{\"code\":200,\"data\":null}");
            var done = new ManualResetEventSlim();
            bool added = false;
            string zipname = null;
            var content = new Dictionary<string, object> { { "content", "程序错误" }, { "userId", "u1" } };
            try
            {
                // The log being written is held open, as the logger holds it.
                using (var log = new FileStream(Path.Combine(logs, "today.log"), FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    log.Write(new byte[] { 65, 66 }, 0, 2);
                    log.Flush();
                    // As ucHelpViewModel.UploadFeedbackLogsStart uses them.
                    Assert.True(BuryDataApi.UploadLogFiles("{\"content\":\"程序错误\"}", (folder, name) =>
                    {
                        zipname = name;
                        var obj = new BookObject { UserData = "u1", ObsInfo = new ObsInfo { BucketName = DigiContants.ApplicationBucketName, ObjectKey = DigiContants.LogFilesBucketName + "/u1/PC/" + name, DownloadUploadFile = Path.Combine(folder, name) } };
                        var work = BookDownloadEngine.CreateBookObjectUploadWithoutProgressReport("logfile", new List<BookObject> { obj });
                        work.DownloadUploadCompleted += (s, e) =>
                        {
                            content["fileName"] = name;
                            // The record is added only on Success, so it never names a zip the
                            // store lacks.
                            added = e.State == DownloadUploadCompleteState.Success && BuryDataApi.FeedbackAdd(content, out object data, out string msg);
                            done.Set();
                        };
                        work.Start();
                        return true;
                    }));
                    // The upload runs on another thread. The wait keeps the log file open until it
                    // finishes.
                    Assert.True(done.Wait(10000));
                }
                Assert.True(added);
                // The PUT path is /obs, then the bucket, then the object key built in the
                // callback.
                LocalApi.Req put = api.Single("/obs/app/feedback-log/u1/PC/" + zipname);
                Assert.Equal("PUT", put.Method);
                using (var zip = new ZipArchive(new MemoryStream(put.Bytes)))
                {
                    // The zip holds the feedback text as feedback.json beside the log files.
                    Assert.Equal(new[] { "feedback.json", "today.log" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
                    // Both bytes written and flushed before packing are in the zip, although the
                    // writer still holds the file.
                    Assert.Equal(2, zip.GetEntry("today.log").Length);
                }
                Assert.Equal(zipname, (string)JObject.Parse(api.Single("/feedback/add").Body)["fileName"]);

                // A failed upload reports Failed and adds no record.
                done.Reset();
                // No answer is set below /none, so the PUT gets 404 and the upload must end as
                // Failed.
                ObsConstant.ObsServerUrl = api.Root + "/none";
                var failing = BookDownloadEngine.CreateBookObjectUploadWithoutProgressReport("logfile", new List<BookObject> { new BookObject { ObsInfo = new ObsInfo { BucketName = "app", ObjectKey = "k", DownloadUploadFile = Path.Combine(logs, "today.log") } } });
                DownloadUploadCompleteState state = DownloadUploadCompleteState.Success;
                failing.DownloadUploadCompleted += (s, e) => { state = e.State; done.Set(); };
                failing.Start();
                Assert.True(done.Wait(10000));
                Assert.Equal(DownloadUploadCompleteState.Failed, state);
            }
            finally
            {
                Directory.Delete(logs, true);
            }
        }
    }
}
