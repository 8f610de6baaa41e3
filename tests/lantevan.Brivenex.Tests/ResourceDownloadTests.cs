using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using lantevan.Brivenex.Helpers;
using Xunit;

namespace lantevan.Brivenex.Tests
{
    [Collection("CoursewareServer")]
    public class ResourceDownloadTests
    {
        public ResourceDownloadTests()
        {
            CoursewareServer.Ensure();
        }

        [Fact]
        public void OfflinePackageResources_AreSavedInTheirFolder_PageImagesUnderTheirBook()
        {
            // A page image under pub_cloud/<n>/<book>/ is saved as the book id plus its file name:
            // bk1 and prev0.jpg give bk1prev0.jpg.
            CoursewareServer.Handlers["/pub_cloud/12/bk1/prev0.jpg"] = c => CoursewareServer.Write(c, "page");
            CoursewareServer.Handlers["/img/c.png"] = c => CoursewareServer.Write(c, "picture");
            CoursewareServer.Handlers["/exam/q1.json"] = c => CoursewareServer.Write(c, "{\"q\":1}");
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);

            // missing.png gets a 404 and leaves no file, while the other images are still saved.
            new List<string> { CoursewareServer.Url + "pub_cloud/12/bk1/prev0.jpg", CoursewareServer.Url + "img/c.png", CoursewareServer.Url + "img/missing.png" }
                .DownLoadImage(folder).Wait();
            new List<string> { CoursewareServer.Url + "exam/q1.json" }.DownloadExam(folder).Wait();

            Assert.Equal("page", File.ReadAllText(Path.Combine(folder, "bk1prev0.jpg")));
            Assert.Equal("picture", File.ReadAllText(Path.Combine(folder, "c.png")));
            Assert.Equal("{\"q\":1}", File.ReadAllText(Path.Combine(folder, "q1.json")));
            Assert.False(File.Exists(Path.Combine(folder, "missing.png")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RelativeImage_IsAskedForAtTheCoursewareServer_WithItsPort()
        {
            CoursewareServer.Handlers["/img/rel.png"] = c => CoursewareServer.Write(c, "relative");
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);

            // A relative path is asked for at the courseware server's host and port, taken from
            // the brivenexApi setting.
            new List<string> { "/img/rel.png" }.DownLoadImage(folder).Wait();

            Assert.Equal("relative", File.ReadAllText(Path.Combine(folder, "rel.png")));
            Directory.Delete(folder, true);
        }
    }
}
