using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace lantevan.Brivenex.Tests
{
    /// <summary>
    /// This collection runs the courseware classes one after another, since they share the static
    /// Handlers and the static login.
    /// </summary>
    [Collection("CoursewareServer")]
    public class BrivenexServiceTests
    {
        public BrivenexServiceTests()
        {
            CoursewareServer.Ensure();
            // The service asks nothing without a signed-in user, so each test signs in first.
            BrivenexService.Login();
        }

        [Fact]
        public void CoursewareList_SendsTheFilterAndDropsFolders()
        {
            string query = null;
            JObject body = null;
            // Handlers are matched by absolute path, so the query string does not take part.
            CoursewareServer.Handlers["/api/physics-coursewares/fs/files/getList"] = c =>
            {
                query = c.Request.Url.Query;
                body = JObject.Parse(Encoding.UTF8.GetString(CoursewareServer.ReadBody(c)));
                // Total counts the folder too: 3 here, while two coursewares come back.
                CoursewareServer.Write(c, "{\"total\":3,\"pageSize\":20,\"page\":1,\"data\":[{\"id\":\"a\",\"title\":\"A\"},{\"id\":\"f\",\"isFolder\":true},{\"id\":\"b\",\"title\":\"B\"}]}");
            };

            var filter = new CourseWareFilterModel { Keyword = "力学" };
            // The page index starts at 0 here but goes out one-based: index 0 is sent as page=1.
            var page = BrivenexService.PhysicsCoursewares(filter, CoursewareSort.LastUpdateTime, 20, 0);

            Assert.Equal(new[] { "a", "b" }, page.Coursewares.Select(p => p.Id));
            Assert.Equal(3, page.Total);
            Assert.Contains("_uid_=" + CoursewareServer.UserId, query);
            Assert.Contains("page=1", query);
            Assert.Contains("isLogicDeleted=0", query);
            Assert.Equal("力学", (string)body["Keyword"]);
        }

        [Fact]
        public void WithoutASignedInUser_NothingIsAsked()
        {
            bool asked = false;
            CoursewareServer.Handlers["/api/physics-coursewares/fs/files/getList"] = c => asked = true;
            // A blank LoginResponse counts as signed out. The real login is restored so later
            // tests stay signed in.
            var login = ConstValues.BrivenexLogin;
            ConstValues.BrivenexLogin = new LoginResponse();
            try
            {
                var page = BrivenexService.PhysicsCoursewares(new CourseWareFilterModel(), CoursewareSort.LastUpdateTime, 20, 1);
                Assert.Empty(page.Coursewares);
                Assert.False(BrivenexService.DeleteFolderOrCoursewares("a"));
            }
            finally
            {
                ConstValues.BrivenexLogin = login;
            }
            Assert.False(asked);
        }

        [Fact]
        public void Withdraw_KeepsOnlyTheTeacherSharedGroups()
        {
            JObject body = null;
            CoursewareServer.Handlers["/api/physics-coursewares/fs/updatefiles/c9"] = c =>
            {
                body = JObject.Parse(Encoding.UTF8.GetString(CoursewareServer.ReadBody(c)));
                CoursewareServer.Write(c, "{\"data\":{\"id\":\"c9\"}}");
            };
            var groups = new List<SharedGroupInfoModel>
            {
                new SharedGroupInfoModel { GroupID = "g1", ShareGourp = ShareGourpType.TeacherShared },
                new SharedGroupInfoModel { GroupID = "g2", ShareGourp = ShareGourpType.PublisherShared },
            };

            // Only TeacherShared groups are sent back: g1 stays and the publisher's g2 is dropped.
            Assert.True(BrivenexService.DoWithdrew("c9", groups));

            var sent = body["fileInfo"]["lantevanSharedGroups"].Select(p => (string)p["g_id"]);
            Assert.Equal(new[] { "g1" }, sent);
            Assert.Equal(100, (int)body["fileInfo"]["is_folder"]);
        }

        [Fact]
        public void Rename_SavesTheNewName_AndARefusalAnswersNoCourseware()
        {
            JObject body = null;
            CoursewareServer.Handlers["/api/physics-coursewares/fs/updatefiles/c3"] = c =>
            {
                body = JObject.Parse(Encoding.UTF8.GetString(CoursewareServer.ReadBody(c)));
                CoursewareServer.Write(c, "{\"data\":{\"id\":\"c3\",\"title\":\"第二课\"}}");
            };
            CoursewareServer.Handlers["/api/physics-coursewares/fs/updatefiles/c4"] = c =>
                CoursewareServer.Write(c, "{\"error\":\"no right\",\"data\":{\"id\":\"c4\"}}");

            var renamed = BrivenexService.RenameFolderOrCourse("c3", "第二课");

            Assert.Equal("c3", renamed.Id);
            Assert.Equal("第二课", (string)body["fileInfo"]["name"]);
            Assert.True(BrivenexService.RenameFolderOrCourse("c4", "x").IsEmpty);
        }

        [Fact]
        public void ACoursewaresRecord_IsReadByItsId()
        {
            string filter = null;
            CoursewareServer.Handlers["/api/physics-coursewares"] = c =>
            {
                // The record is asked for through a JSON filter whose where._id is the courseware
                // id.
                filter = c.Request.QueryString["filter"];
                CoursewareServer.Write(c, "[{\"id\":\"c5\",\"title\":\"第五课\"}]");
            };

            var course = BrivenexService.GetCoursewareInfo("c5");

            Assert.Equal("第五课", course.Title);
            Assert.Equal("c5", (string)JObject.Parse(filter)["where"]["_id"]);
        }

        [Fact]
        public void ARefusedDelete_IsReportedAsFailed()
        {
            // A 500 status makes the delete fail, while a 200 reply with a count succeeds.
            CoursewareServer.Handlers["/api/physics-coursewares/fs/deletefiles/gone"] = c => c.Response.StatusCode = 500;
            CoursewareServer.Handlers["/api/physics-coursewares/fs/deletefiles/kept"] = c => CoursewareServer.Write(c, "{\"count\":1}");

            Assert.False(BrivenexService.DeleteFolderOrCoursewares("gone"));
            Assert.True(BrivenexService.DeleteFolderOrCoursewares("kept"));
        }

        [Fact]
        public void PepcxExportedThenImported_UploadsThePackageWhole()
        {
            // At 70000 bytes the package is larger than 65536, so a copy cut at one 64 KiB buffer
            // would fail the equality.
            var package = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            string query = null;
            // The ids go in the path, joined by a comma.
            CoursewareServer.Handlers["/api/physics-coursewares/fs/files/download-offline/c1,c2"] = c =>
            {
                query = c.Request.Url.Query;
                c.Response.OutputStream.Write(package, 0, package.Length);
            };
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ConstValues.COURSE_FILE_EXT);

            Assert.True(BrivenexService.ExportCourses(new[] { "c1", "c2" }, file));

            Assert.Equal(package, File.ReadAllBytes(file));
            Assert.Contains("ext=.pepcx", query);

            // The import's upload, as BrivenexService.ImportCourses sends it (its field reset reads
            // NbParameters, which holds a WPF type and doesn't load under Mono).
            byte[] uploaded = null;
            CoursewareServer.Handlers["/api/physics-coursewares/fs/files/upload"] = c =>
            {
                uploaded = CoursewareServer.ReadBody(c);
                CoursewareServer.Write(c, "[{\"data\":{\"id\":\"c7\"}}]");
            };
            var reply = HttpHelper.Upload<List<ResultPhyscisResponse>>(ConstValues.BrivenexApiUrl + "physics-coursewares/fs/files/upload?uid=" + ConstValues.BrivenexLogin.Uid, "Post", file);

            Assert.Equal("c7", reply.Single().Courseware.Id);
            var text = Encoding.UTF8.GetString(uploaded);
            // The package begins after the blank line that ends the headers of the "file" part.
            // The text before it is headers, so its UTF-8 byte count is the package's offset in
            // the raw body.
            var start = text.IndexOf("\r\n\r\n", text.IndexOf("name=\"file\"")) + 4;
            Assert.Equal(package, uploaded.Skip(Encoding.UTF8.GetByteCount(text.Substring(0, start))).Take(package.Length));
            File.Delete(file);
        }
    }
}
