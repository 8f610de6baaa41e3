using System.Collections.Generic;
using System.IO;
using System.Linq;
using lantevan.sdk.reader.ViewModel;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Xunit;

namespace lantevan.sdk.reader.Tests.Packages
{
    /// <summary>The cloud sync diff the reader runs on closing a book (SyncFDFBookmarkData).</summary>
    [Collection("reader store")]
    public class SyncDiffTests
    {
        private readonly PackagesFixture mStore;

        public SyncDiffTests(PackagesFixture store)
        {
            mStore = store;
        }

        /// <summary>
        /// Every mark has the same book and user, so cloud and local copies with the same ID meet
        /// in the diff.
        /// </summary>
        private static BookMarkModel Mark(string id, string name, string time)
        {
            return new BookMarkModel { ID = id, TbID = "sync-book", UsreID = "sync-user", MarkName = name, LastModifyTime = time };
        }

        [Fact]
        public void TheNewerSideOfEachBookmarkAndOfTheAnnotationsWins()
        {
            const string url = "/my_cloud/o1/sync-user/sys/annot/sync-book";
            // The cloud annotation is dated far earlier than the local FDF, so the local file wins
            // and must be uploaded. The upload list then carries the local lower-case file name.
            mStore.SetText(url + "/TextBookAnnot.json", "[{\"fdf_name\":\"SYNC-BOOK.FDF\",\"last_modify_time\":\"2000-01-01 00:00:00\"}]");
            // Either side wins by five seconds: b1 is newer in the cloud, b2 newer locally. The
            // local-only b3 is kept, so the uploaded list holds 3 marks.
            mStore.SetText(url + "/TextBookmarkList.json", new JsonHelper().ListToJson(new[]
            {
                Mark("b1", "cloud", "2020-01-01 10:00:05"), Mark("b2", "cloud", "2020-01-01 10:00:00")
            }));
            var folder = LantevanPathHelper.GetAnnotFolderPath("sync-user", "sync-book");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "sync-book.fdf"), "%FDF");
            new BookmarkDataAccess().InsertBookMarks(new List<BookMarkModel>
            {
                Mark("b1", "local", "2020-01-01 10:00:00"), Mark("b2", "local", "2020-01-01 10:00:05"), Mark("b3", "local", "2020-01-01 09:00:00")
            });
            var transfer = new TransferListDataAccess();

            var fdf = transfer.GetSyncFDFData(url, "sync-book", "sync-user");
            var marks = transfer.GetSyncBookmarkData(url, "sync-book", "sync-user");

            Assert.True(fdf.UploadFlg);
            Assert.Equal("sync-book.fdf", new JsonHelper().JSONStringToList<AnnotInfoModel>(File.ReadAllText(fdf.FDFJsonFilePath)).Single().FDFName);
            var kept = new BookmarkDataAccess().GetBookMarkByTbid("sync-book", "sync-user").ToDictionary(b => b.ID, b => b.MarkName);
            Assert.Equal(new Dictionary<string, string> { { "b1", "cloud" }, { "b2", "local" }, { "b3", "local" } }, kept);
            Assert.Equal(3, new JsonHelper().JSONStringToList<BookMarkModel>(File.ReadAllText(marks.BookmarkJsonFilePath)).Count);
        }

        [Fact]
        public void ACloudBookmarkListCutOffMidwayLeavesTheBookmarksOutOfTheSync()
        {
            const string url = "/my_cloud/o1/cut-user/sys/annot/cut-book";
            // The cloud list is cut mid-string. Unparsable JSON must make the whole bookmark sync
            // return null.
            mStore.SetText(url + "/TextBookmarkList.json", "[{\"id\":\"b9\",\"mark_name\":\"cl");
            new BookmarkDataAccess().InsertBookMarks(new List<BookMarkModel> { new BookMarkModel { ID = "b1", TbID = "cut-book", UsreID = "cut-user", MarkName = "local", LastModifyTime = "2020-01-01 10:00:00" } });

            Assert.Null(new TransferListDataAccess().GetSyncBookmarkData(url, "cut-book", "cut-user"));
        }

        [Fact]
        public void AFailedCloudNoteListDeletesNoSyncedLocalNote()
        {
            var notes = new UserResourceDataAccess();
            // The store holds no note list for note-book, so the cloud request fails, and n1 must
            // still be there afterwards.
            notes.InsertUserResurce(new UserResourceModel { ID = "n1", Tbid = "note-book", Creator = "u1", PvtbizType = "1", PosType = 3, ModifyTime = "2020-01-01 10:00:00" });

            NoteSyncManager.Instance.Start("note-book");
            // The syncs run one at a time, so the request of the next one shows the first is done.
            NoteSyncManager.Instance.Start("note-book-2");
            // Polls at most 300 × 100 ms, about 30 seconds.
            for (int i = 0; i < 300 && !mStore.Requests.Any(r => r.Contains("tbId=note-book-2")); i++)
            {
                System.Threading.Thread.Sleep(100);
            }

            Assert.Contains(mStore.Requests, r => r.Contains("tbId=note-book-2"));
            Assert.NotNull(notes.GetUserResByID("n1"));
        }
    }
}
