using System;
using System.IO;
using System.Linq;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using lantevan.sdk.reader.Transfer;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// The reader's core plain jobs (area A: the textbook download manager), each
    /// against a new SQLite file, a temporary program folder and a web server on 127.0.0.1 that
    /// WebServerUrl and ResServerUrl point at.
    /// </summary>
    public class CoreTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "reader_" + Guid.NewGuid().ToString("N"));
        private readonly SQLiteConnection mConn;
        private readonly CoreTestHost mHost = new CoreTestHost();

        public CoreTests()
        {
            Directory.CreateDirectory(mDir);
            SdkConstants.SdkDirectory = mDir;
            mConn = new SQLiteConnection(Path.Combine(mDir, "reader.s3db"));
            SQLiteHelper.SqliteConn = mConn;
        }

        public void Dispose()
        {
            mHost.Dispose();
            mConn.Close();
            SQLiteHelper.SqliteConn = null;
            try { Directory.Delete(mDir, true); } catch { }
        }

        [Fact]
        public void ADownloadFetchesTheBookItsChapterTreeAndItsResourcesByPage()
        {
            mHost.SetText("/api/v2/product_transfers/tb1/json",
                "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"tb1\",\"name\":\"Book\"},\"filePC\":{\"path\":\"/pub_cloud/51/tb1\",\"size\":2048,\"preview\":\"p.jpg\"}}");
            mHost.SetText("/api/v2/product_transfers/tb1/chapters",
                "{\"_APP_RESULT_OPT_CODE\":110,\"chapterList\":[{\"id\":\"c2\",\"name\":\"Lesson\",\"tb_id\":\"tb1\",\"pid\":\"c1\",\"index_s\":\"1\",\"index_e\":\"5\",\"level\":2},"
                + "{\"id\":\"c1\",\"name\":\"Unit\",\"tb_id\":\"tb1\",\"pid\":\"0\",\"index_s\":\"1\",\"index_e\":\"10\",\"level\":1}]}");
            mHost.SetText("/api/v2/product_transfers/tb1/assets",
                "{\"_APP_RESULT_OPT_CODE\":110,\"resList\":[{\"resid\":\"r0\",\"title\":\"Map\",\"ori_tree_pos\":\"book,x\"},{\"resid\":\"r1\",\"title\":\"Song\",\"ori_tree_pos\":\"book,12,1,2,3,4\"}]}");
            var infos = new TransTBInfos();

            var book = infos.GetTextbookInfoFromWeb("tb1");
            infos.SaveTextbook(book.TextbookInfo);
            infos.SaveChaptersByTbid("tb1", infos.GetChaptersInfoFromWeb("tb1"));
            infos.SaveResources("tb1", infos.GetResourcesInfoFromWeb("tb1"));

            Assert.Equal(2048, book.FilePC.Size);
            Assert.Equal("/pub_cloud/51/tb1", book.FilePC.Path);
            Assert.True(new TextbooksDataAccess().CheckBookExistByID("tb1"));
            var chapters = infos.GetChaptersByTbId("tb1");
            var tree = infos.GetChaptersListTree(chapters);
            Assert.Equal("c1", tree.Single().ID);
            Assert.Equal("c1", chapters.Single(c => c.ID == "c2").ParentChapter.ID);
            var res = infos.GetResourcesByTbid("tb1").Single(r => r.ResID == "r1");
            Assert.Equal("tb1", res.TbId);
            Assert.Equal(12, res.PageNum);
        }

        [Fact]
        public void ARefusedBookInfoReplyGivesNothingToDownload()
        {
            mHost.SetText("/api/v2/product_transfers/tb2/json", "{\"_APP_RESULT_OPT_CODE\":500,\"textbook\":{\"id\":\"tb2\"}}");

            Assert.Null(new TransTBInfos().GetTextbookInfoFromWeb("tb2"));
            Assert.Null(new TransTBInfos().GetChaptersInfoFromWeb("tb3"));
        }

        [Fact]
        public void TheCoverIsDownloadedOnceAndAFileThatIsNoImageIsDropped()
        {
            var cover = new MemoryStream();
            using (var bitmap = new System.Drawing.Bitmap(4, 3))
                bitmap.Save(cover, System.Drawing.Imaging.ImageFormat.Jpeg);
            mHost.Files["/pub_cloud/11/tb1/1001.JPG"] = cover.ToArray();
            mHost.SetText("/pub_cloud/11/tb2/1001.JPG", "not an image");

            string path = TBDownloadOperate.DownLoadTextBookThumb("tb1");

            Assert.Equal(Path.Combine(LantevanPathHelper.GetDataFolderPath("10", "tb1"), "1001.JPG"), path);
            Assert.Equal(cover.ToArray(), File.ReadAllBytes(path));
            Assert.Equal(string.Empty, TBDownloadOperate.DownLoadTextBookThumb("tb2"));
            Assert.Empty(Directory.GetFiles(LantevanPathHelper.GetDataFolderPath("10", "tb2")));
        }

        [Fact]
        public void TheChapterListHangsEachChapterBelowItsParent()
        {
            mConn.InsertOrReplace(new ChaptersModel { ID = "c1", TbId = "tb4", PId = "0", Name = "Unit", DBStartIndex = 1 });
            mConn.InsertOrReplace(new ChaptersModel { ID = "c2", TbId = "tb4", PId = "c1", Name = "Lesson", DBStartIndex = 2 });
            var chapters = new lantevan.sdk.reader.ViewModel.TextbookChapterViewModel();

            chapters.InitData("tb4");

            var unit = chapters.ChapterList.Single();
            Assert.Equal("c2", unit.SubChaptersList.Single().ID);
            Assert.Same(unit, unit.SubChaptersList.Single().ParentChapter);
        }
    }
}
