using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using Xunit;

namespace SELMELIO.Data.Tests
{
    /// <summary>
    /// Each test runs the data-access classes against a new SQLite file.
    /// </summary>
    public class DataAccessTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own database file, so no state is shared between tests.
        /// </summary>
        private readonly string mPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        private readonly SQLiteConnection mConn;

        public DataAccessTests()
        {
            mConn = new SQLiteConnection(mPath);
            // The data-access classes read this static connection, so each test must set it before
            // creating them.
            SQLiteHelper.SqliteConn = mConn;
        }

        public void Dispose()
        {
            mConn.Close();
            // The connection is closed first, because the file cannot be deleted while it is open.
            File.Delete(mPath);
        }

        private static string Time(int daysAgo)
        {
            // This format sorts as text in date order. For example, Time(10) is ten days before
            // now.
            return DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static TextbookCatalogModel Catalog(string id, string remark = null)
        {
            // The catalog table's columns are NOT NULL.
            return new TextbookCatalogModel
            {
                Id = id, TbId = "b", Remark = remark, AnnotPage = "1", AnnotPosition = "p", AnnotSkipPage = "2", AnnotType = "t", State = "0",
                Creator = "c", CreatorName = "c", CreateTime = "t", Modifier = "m", ModifierName = "m", ModifyTime = "t"
            };
        }

        [Fact]
        public void BookmarksAreKeptPerUserAndSoftDeleted()
        {
            var da = new BookmarkDataAccess();
            da.InsertBookMarks(new List<BookMarkModel>
            {
                new BookMarkModel { ID = "tb1p1", TbID = "tb1", UsreID = "u1", PageNum = 1, FileName = "001", MarkName = "one" },
                new BookMarkModel { ID = "tb1p2", TbID = "tb1", UsreID = "u1", PageNum = 2, FileName = "002", MarkName = "two" },
                new BookMarkModel { ID = "x", TbID = "tb1", UsreID = "u2", PageNum = 3 },
            });

            var marks = da.GetBookMarkByTbid("tb1", "u1");
            Assert.Equal(new[] { "one", "two" }, marks.Select(m => m.MarkName).OrderBy(n => n).ToArray());
            Assert.Equal(2, marks.Single(m => m.ID == "tb1p2").PageNum);

            // Setting the delete flag to 1 hides the bookmark from the default query, but the row
            // stays.
            da.UpdateBookmarkDelFlg("tb1p1", 1, Time(0));
            Assert.Equal(new[] { "tb1p2" }, da.GetBookMarkByTbid("tb1", "u1").Select(m => m.ID).ToArray());

            da.DelBookMarks("tb1", "u1");
            // DelBookMarks removes the rows outright: even mode 0, which shows deleted rows
            // awaiting upload, returns nothing for u1. The other user's bookmark is untouched.
            Assert.Empty(da.GetBookMarkByTbid("tb1", "u1", 0));
            Assert.Single(da.GetBookMarkByTbid("tb1", "u2"));
        }

        [Fact]
        public void DeletedBookmarksAwaitingUploadStayFor90Days()
        {
            using (var context = new MySelmelioDbEntities())
            {
                context.bookmark.Add(new bookmark { id = "recent", tbid = "tb", userid = "u", delflg = 1, upflg = 1, modifytime = Time(10) });
                context.bookmark.Add(new bookmark { id = "old", tbid = "tb", userid = "u", delflg = 1, upflg = 1, modifytime = Time(100) });
                context.bookmark.Add(new bookmark { id = "notup", tbid = "tb", userid = "u", delflg = 1, upflg = 0, modifytime = Time(1) });
                context.bookmark.Add(new bookmark { id = "sent", tbid = "tb", userid = "u", delflg = 1, upflg = 2, modifytime = Time(100) });
                context.bookmark.Add(new bookmark { id = "live", tbid = "tb", userid = "u", delflg = 0, upflg = 0 });
                context.SaveChanges();
            }

            var da = new BookmarkDataAccess();
            // Mode 0 returns live rows plus deleted rows waiting for upload (upflg 1) that were
            // changed recently. The test's name sets the cut-off at 90 days; its data only place
            // it between 10 and 100. Deleted rows with upflg 0 never come back.
            Assert.Equal(new[] { "live", "recent" }, da.GetBookMarkByTbid("tb", "u", 0).Select(m => m.ID).OrderBy(i => i).ToArray());
            // Mode 2 also returns deleted rows with upflg 2, whatever their age.
            Assert.Equal(new[] { "live", "recent", "sent" }, da.GetBookMarkByTbid("tb", "u", 2).Select(m => m.ID).OrderBy(i => i).ToArray());
            // The returned model keeps DelFlg 1, so callers can tell the row is deleted.
            Assert.Equal(1, da.GetBookMarkByTbid("tb", "u", 0).Single(m => m.ID == "recent").DelFlg);
        }

        [Fact]
        public void OpenBookHistoryIsSavedPerBookAndUser()
        {
            var da = new OpenBookHistoryDataAccess();
            da.SaveOpenBookHistory(new OpenBookHistoryModel { TbID = "tb", UsreID = "u", PageNum = 5, SheetLayout = "2", ResSwitch = true, FileName = "2005" });
            // A second save for the same book and user replaces the first record.
            da.SaveOpenBookHistory(new OpenBookHistoryModel { TbID = "tb", UsreID = "u", PageNum = 9, SheetLayout = "1", FileName = "2009" });

            var history = da.GetOpenBookHistoryInfo("tb", "u");
            Assert.Equal(9, history.PageNum);
            Assert.Equal("1", history.SheetLayout);
            // The per-user setting history returns the file name from the latest save.
            Assert.Equal("2009", da.GetSettingHistoryInfo("u").FileName);
            Assert.Null(da.GetOpenBookHistoryInfo("tb", "other"));

            // An empty user id deletes nothing; it is not a wildcard.
            da.DelOpenBookHistory("tb", "");
            Assert.NotNull(da.GetOpenBookHistoryInfo("tb", "u"));
            da.DelOpenBookHistory("tb", "u");
            Assert.Null(da.GetOpenBookHistoryInfo("tb", "u"));
        }

        [Fact]
        public void DevicesAreKeyedByIdAndFlag()
        {
            var da = new DevicesDataAccess();
            var device = new DeviceModel { Id = "d1", Name = "store", Type = 3, DevFlag = (DeviceFlags)1 };
            da.InsertDevice(device);
            // Inserting the same device twice leaves one row. The same Id with another flag is a
            // separate row.
            da.InsertDevice(device);
            da.InsertDevice(new DeviceModel { Id = "d1", Name = "other", DevFlag = (DeviceFlags)2 });

            Assert.Equal("store", da.GetDeviceInfoById("d1", 1).Name);
            Assert.Equal(new[] { "d1" }, da.GetDeviceInfo(1).ToArray());
            da.DelDevice("d1", 2);
            Assert.Null(da.GetDeviceInfoById("d1", 2));
            da.DelAllDevices();
            Assert.Empty(da.GetDeviceInfo(1));
        }

        [Fact]
        public void OperateRecordsCountPerUser()
        {
            var da = new OperateRecordsDataAccess();
            da.InsertOperateRecord("click", "u1", "t", 1);
            da.UpdateOperateRecord("click", "u1", "t", 4);
            // The overload without a time adds to the span counter: 30 + 12 = 42. The overload
            // with a time sets Num to the value passed, so Num ends at 4, not 1 + 4.
            da.UpdateOperateRecord("click", "u1", 30);
            da.UpdateOperateRecord("click", "u1", 12);

            Assert.Equal(4, da.GetOperateRecordById("click", "u1").Num);
            Assert.Null(da.GetOperateRecordById("click", "u2"));
            using (var context = new MySelmelioDbEntities())
            {
                Assert.Equal(42, context.operaterecord.Single().operetespantmcounts);
            }

            da.DelAllOperateRecords();
            Assert.Null(da.GetOperateRecordById("click", "u1"));
        }

        [Fact]
        public void AppCenterToolsAndPerUserStates()
        {
            var apps = new AppCenterDataAccess();
            var states = new AppCenterStateDataAccess();
            apps.InsertApplyCenterData(new AppCenterModel { ApplyId = "a", ApplyName = "Clock", VersionNumber = "1" });
            // A second insert with the same ApplyId replaces the row, so version "2" is the only
            // row.
            apps.InsertApplyCenterData(new AppCenterModel { ApplyId = "a", ApplyName = "Clock", VersionNumber = "2" });
            states.InsertApplyCenterStateData(new AppCenterStateModel { ApplyId = "a", UserId = "u1", State = "1" });
            states.InsertApplyCenterStateData(new AppCenterStateModel { ApplyId = "a", UserId = "u2", State = "1" });
            // States are keyed by ApplyId and UserId, so u1's state is replaced while u2's stays.
            states.InsertApplyCenterStateData(new AppCenterStateModel { ApplyId = "a", UserId = "u1", State = "2" });

            Assert.Equal("2", apps.GetApplyCenterAllData().Single().VersionNumber);
            Assert.Equal("Clock", apps.GetApplyCenterData("a").ApplyName);
            Assert.Equal(new[] { "u1:2", "u2:1" }, states.GetApplyToolSate("a").Select(s => s.UserId + ":" + s.State).OrderBy(s => s).ToArray());

            states.DelApplyCenterStateData("a", "u1");
            Assert.Equal("u2", states.GetApplyToolSate("a").Single().UserId);
            apps.DelApplyCenterData("a");
            Assert.Null(apps.GetApplyCenterData("a"));
        }

        [Fact]
        public void PopupShownFlagAndSelectedServer()
        {
            var pop = new PopInfoDataAccess();
            Assert.Null(pop.GetPopInfo("1004", "u"));
            pop.InsertPopInfo(new PopInfoModel { TypeFlg = "1004", UserId = "u", Comment = "tip" });
            Assert.Equal("tip", pop.GetPopInfo("1004", "u").Comment);
            Assert.Null(pop.GetPopInfo("1004", "other"));

            var server = new SelectServerDataAccess();
            Assert.Null(server.GetSelectServer());
            server.InsertSelectServer(new SelectServerModel { ServerType = "cloud" });
            Assert.Equal("cloud", server.GetSelectServer().ServerType);
            server.DelSelectServer();
            Assert.Null(server.GetSelectServer());
        }

        [Fact]
        public void ServerInfoKeepsOneRowPerTenant()
        {
            var da = new ServerInfoDataAccess();
            da.InsertServerInfo(new ServerInfoModel { TenantId = "t1", TenantName = "A" });
            // Rows are keyed by TenantId, so the second insert replaces the first instead of
            // adding a row.
            da.InsertServerInfo(new ServerInfoModel { TenantId = "t1", TenantName = "B" });

            Assert.Equal("B", da.GetFirstServer().TenantName);
            Assert.Single(mConn.Table<ServerInfoModel>());
            da.DelServerInfo();
            Assert.Null(da.GetFirstServer());
        }

        [Fact]
        public void TextBookInfoIsSoftDeleted()
        {
            var da = new TextBookInfoDataAccess();
            da.InsertTextBookInfo(new List<TextBookInfoModel> { new TextBookInfoModel { Id = "b1", Name = "Maths" }, new TextBookInfoModel { Id = "b2", Name = "Art" } });
            da.UpdateTextBookInfo(new List<TextBookInfoModel> { new TextBookInfoModel { Id = "b2", Name = "Music" } });

            Assert.Equal("Music", da.GetTextBookName("b2"));
            Assert.Equal("Maths", da.GetTextBookInfo("b1").Name);
            // An empty id list deletes nothing.
            da.DeleteTextBookInfo(new List<string>());
            da.DeleteTextBookInfo(new List<string> { "b1" });
            // Soft-deleted books drop out of the full list, but a lookup by id still returns them
            // with DeleteFlag 1.
            Assert.Equal(new[] { "b2" }, da.GetAllTextBookInfo().Select(b => b.Id).ToArray());
            Assert.Equal(1, da.GetTextBookInfo("b1").DeleteFlag);
        }

        [Fact]
        public void CatalogAnnotsAreReplacedPerBook()
        {
            var da = new TextBookCatalogDataAccess();
            da.InsertTextbookCatalogAnnots(new List<TextbookCatalogModel> { Catalog("c1"), Catalog("c2") });
            // Every catalog entry here belongs to book "b". The second insert replaces that book's
            // earlier set, so c1 and c2 are gone.
            da.InsertTextbookCatalogAnnots(new List<TextbookCatalogModel> { Catalog("c3", "r") });
            da.UpdateTextbookCatalogAnnotsInfo(Catalog("c3", "s"));

            Assert.Equal("c3:s", da.GetTextbookCatalogAnnotsInfoByTextbookId("b").Select(c => c.Id + ":" + c.Remark).Single());
            da.DeleteTextbookCatalogAnnotsInfoByTextbookId("b");
            Assert.Empty(da.GetTextbookCatalogAnnotsInfoByTextbookId("b"));
        }

        [Fact]
        public void TopicAnswersVersionsAndResources()
        {
            var answers = new TopicAnswerDataAccess();
            answers.SaveTopicAnswer(new TopicAnswerModel { UserId = "u1", TopicId = "t", Tbid = "b", TopicGroupId = "g", AnswerText = "A" });
            answers.SaveTopicAnswer(new TopicAnswerModel { UserId = "u2", TopicId = "t", Tbid = "b", TopicGroupId = "g", AnswerText = "B" });
            // Answers are keyed by user and topic, so u1's answer becomes "C" while u2's stays.
            answers.SaveTopicAnswer(new TopicAnswerModel { UserId = "u1", TopicId = "t", Tbid = "b", TopicGroupId = "g", AnswerText = "C" });

            Assert.Equal("C", answers.GetTopicAnswerByGroupidTbid("u1", "b", "g").Single().AnswerText);
            Assert.Equal("B", answers.GetTopicAnswerByTopicid("u2", "t").AnswerText);
            // Deleting a book's answers affects only the given user.
            answers.DeleteBookTopicAnswer("u1", "b");
            Assert.Empty(answers.GetTopicAnswerByTbid("u1", "b"));
            Assert.Single(answers.GetTopicAnswerByTbid("u2", "b"));

            var versions = new TopicAnswerVersionDataAccess();
            versions.InsertTopicAnswerVersion(new TopicAnswerVersionModel { UserId = "u1", TextbookId = "b", ModifyTime = "1" });
            versions.InsertTopicAnswerVersion(new TopicAnswerVersionModel { UserId = "u1", TextbookId = "b", ModifyTime = "2" });
            Assert.Equal("2", versions.GetTopicAnswerVersion("u1", "b").ModifyTime);
            versions.DelTopicAnswerVersion("u1", "b");
            Assert.Null(versions.GetTopicAnswerVersion("u1", "b"));

            var resources = new TopicResourceDataAccess();
            resources.InserAllData(new List<TopicResourceModel> { new TopicResourceModel { TopicId = "r1", TextbookId = "b", PageNum = 4, TopicGroupId = "g" } });
            // After the second batch for the same book and page, only r2 is left.
            resources.InserAllData(new List<TopicResourceModel> { new TopicResourceModel { TopicId = "r2", TextbookId = "b", PageNum = 4, TopicGroupId = "g" } });
            Assert.Equal("r2", resources.GetTopicResByTbid("b", 4).Single().TopicId);
            Assert.Equal("g", resources.GetTopicResByid("r2").TopicGroupId);
            Assert.Single(resources.GetTopicResByGroupidTbid("b", "g"));
            resources.DelTopicRes("b");
            // Without a page number, every page of the book is covered.
            Assert.Empty(resources.GetTopicResByTbid("b"));
        }

        [Fact]
        public void ChapterDownloadStatePerUser()
        {
            var da = new TransferChaptersDataAccess();
            da.InsertTransChapters(new TransferChapterModelList
            {
                new TransferChapterModel { UserID = "u1", TextBookId = "b", ChapterId = "c2", TransState = 1 },
                new TransferChapterModel { UserID = "u1", TextBookId = "b", ChapterId = "c1", TransState = 2 },
                new TransferChapterModel { UserID = "u2", TextBookId = "b", ChapterId = "c1", TransState = 0 },
            });
            da.UpdateTransState("u1", "b", "c2", 3);
            // Updating a chapter with no row adds nothing.
            da.UpdateTransState("u1", "b", "missing", 3);

            // The order is asserted: c1 comes first although it was inserted second.
            Assert.Equal(new[] { "c1", "c2" }, da.GetTransedChapters("u1", "b").Select(c => c.ChapterId).ToArray());
            Assert.Equal(3, da.GetTransState("u1", "b", "c2"));
            Assert.Equal(0, da.GetTransState("u2", "b", "c1"));
            Assert.Equal(2, da.GetDownloadChapter("u1", "b").Count);
            Assert.Equal(2, da.GetTransedChapters(new List<string> { "b", "other" }).Count);
            Assert.Equal(3, da.GetTransedChapters("b").Count);

            // Only u1's chapters for the book are removed; u2's row remains.
            da.DeleteTransChaptersByBookID("u1", "b");
            Assert.Single(da.GetTransedChapters("b"));
        }

        [Fact]
        public void TextbookAndJournalDownloadState()
        {
            var da = new TransferTextBookDataAccess();
            Assert.True(da.InsertTransTextbooksInfo(new TransferTextbookModel { ID = "b", Name = "Maths", TextBookId = "b", UserID = "u", TransState = 1 }));
            // The new state 2 and the progress 40 are what the later reads check.
            da.UpdateTransStateTypeByID("u", "b", 2, 1, 40);
            da.UpdateOpenTimeByID("u", "b", "t0");

            var book = da.GetTransTextBook("u", "b");
            Assert.Equal(2, book.TransState);
            Assert.Equal(40, book.TransProgress);
            Assert.Equal("t0", book.OpenTextBookTime);
            Assert.Empty(da.GetUserDownloadedFinishTextbooks("u"));
            da.UpdateTransProcessByID("u", "b", 100);
            // A book counts as finished only once its progress reaches 100.
            Assert.Single(da.GetUserDownloadedFinishTextbooks("u"));
            Assert.Null(da.GetUserDownloadedbookData("other", "b"));
            Assert.Single(da.GetAllUserDownloadedTextbooks("b"));
            da.DeleteTransTextbooks("u", "b");
            Assert.Empty(da.GetUserDownloadedTextbooks("u"));

            var journals = new TransferJournalDataAccess();
            journals.InsertTransJournalsInfo(new TransferJournalModel { ID = "j", Name = "News", JournalId = "j", UserID = "u" });
            journals.UpdateTransProcessByID("u", "j", 100);
            Assert.Equal("j", journals.GetUserDownloadedFinishJournals("u").Single().ID);
            journals.DeleteTransJournals("u", "j");
            Assert.Null(journals.GetTransJournal("u", "j"));
        }

        [Fact]
        public void UsersTutorialAndChosenChapter()
        {
            var users = new UserDataAccess();
            users.InsertUser(new UserModel { UserId = "u1", RegName = "ann", Pwd = "secret" });
            users.UpdateUserPhoneNumber("u1", "123");

            Assert.Equal("123", users.GetUserInfo("ann", "secret").Phone);
            // A user is found only when both the name and the password match.
            Assert.Null(users.GetUserInfo("ann", "wrong"));
            Assert.Equal("u1", users.GetFirstUser().UserId);
            users.DelAllUsers();
            Assert.Null(users.GetUserInfoByUserId("u1"));

            var tutorial = new TutorialDataAccess();
            Assert.Null(tutorial.GetTutorialData("u1"));
            tutorial.InsertOrReplace(new TutorialModel { UserId = "u1" });
            // A repeated InsertOrReplace for the same user does not throw.
            tutorial.InsertOrReplace(new TutorialModel { UserId = "u1" });
            Assert.NotNull(tutorial.GetTutorialData("u1"));

            var chapters = new UserChapterInfoDataAccess();
            chapters.SaveUserChapterInfo(new UserChapterInfoModel { UserId = "u1", TypeFlg = "1", ChapterId = "c1" });
            chapters.SaveUserChapterInfo(new UserChapterInfoModel { UserId = "u1", TypeFlg = "1", ChapterId = "c2" });
            // Chosen chapters are kept per user and type. The second save for type "1" replaces
            // c1, and type "2" is separate.
            chapters.SaveUserChapterInfo(new UserChapterInfoModel { UserId = "u1", TypeFlg = "2", ChapterId = "c3" });
            Assert.Equal("c2", chapters.GetUserChapterInfo("u1", "1").ChapterId);
            chapters.DelUserChapterInfo("u1", "1");
            Assert.Null(chapters.GetUserChapterInfo("u1", "1"));
            Assert.Equal("c3", chapters.GetUserChapterInfo("u1", "2").ChapterId);
        }

        [Fact]
        public void BookOpenRecordIsAddedOnFirstChangeAndKeepsItsOtherColumns()
        {
            var da = new TransferTextBookDataAccess();
            Assert.Null(da.QueryTextbookInfoByIdObj("b1"));

            // The first update for an unknown book creates its record. Each later update changes
            // only its own columns.
            da.UpdateBookState("b1", "0");
            da.UpdateResVersion("b1", "{\"TBFilePath\":\"b1.pdf\"}");
            da.UpdateOtherData("b1", "%FDF", 1, "FDF");
            da.UpdateBookState("b2", "0");

            var entity = da.QueryTextbookInfoByIdObj("b1");
            Assert.Equal("0", entity.State);
            Assert.Equal("{\"TBFilePath\":\"b1.pdf\"}", entity.ResVersion);
            // The arguments map as data, sync flag, type: "%FDF" to OtherData, 1 to OtherSync,
            // "FDF" to OtherType.
            Assert.Equal(new object[] { "FDF", "%FDF", 1 }, new object[] { entity.OtherType, entity.OtherData, entity.OtherSync });
            // A record created by a state update alone has no ResVersion.
            Assert.Null(da.QueryTextbookInfoByIdObj("b2").ResVersion);
        }
    }
}
