using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lantevan.sdk.dao;
using lantevan.sdk.journal.Common;
using lantevan.sdk.journal.Model;
using lantevan.sdk.utility.Tests;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using Xunit;

namespace lantevan.sdk.journal.Tests
{
    /// <summary>
    /// Only title is read. The lower-case name matches the JSON key.
    /// </summary>
    public class JournalEntity
    {
        public string title { get; set; }
    }

    /// <summary>
    /// The journal records against a new SQLite file, the journal list from a server on 127.0.0.1,
    /// and the JSON files of a journal read from the cache or their encrypted copies.
    /// </summary>
    public class JournalTests : IDisposable
    {
        private readonly string mPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        /// <summary>
        /// The trailing separator is kept because the paths below are built by concatenation.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "journal_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        private readonly SQLiteConnection mConn;

        public JournalTests()
        {
            mConn = new SQLiteConnection(mPath);
            SQLiteHelper.SqliteConn = mConn;
            Directory.CreateDirectory(mFolder);
            Io.LocalPath.jsonCacheDir = mFolder + "cache" + Path.DirectorySeparatorChar;
            Io.LocalPath.jsonBackDir = mFolder + "back" + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            mConn.Close();
            File.Delete(mPath);
            Directory.Delete(mFolder, true);
        }

        private static JournalModel Journal(string id, string name)
        {
            return new JournalModel { ID = id, Name = name, PeriodicalYear = "2024" };
        }

        [Fact]
        public void SavedJournalsAreInsertedOrUpdatedAndKeepTheirState()
        {
            var da = new JournalsDataAccess();
            da.SaveJournal(Journal("j1", "first"));
            Assert.True(da.CheckBookExistByID("j1"));
            da.UpdateStateByID(3, "j1");
            Assert.Equal(3, da.GetStateByID("j1"));

            // An existing record is left as it is unless its info is to be set.
            da.SaveJournal(Journal("j1", "renamed"), false);
            // With false, the existing record keeps its name.
            Assert.Equal("first", da.GetJournalsInfoByID("j1").Name);
            da.SaveJournal(Journal("j1", "renamed"));
            Assert.Equal("renamed", da.GetJournalsInfoByID("j1").Name);

            // ResetJournalID moves the record to the new id. The old id is then unknown, and its
            // state reads as 0.
            da.ResetJournalID("j1", "j2");
            Assert.False(da.CheckBookExistByID("j1"));
            Assert.Equal("renamed", da.GetJournalsInfoByID("j2").Name);
            Assert.Equal(0, da.GetStateByID("j1"));

            da.InsertJournalModeList(new JournalModelList { Journal("j3", "third"), Journal("j4", "fourth") });
            da.DeleteLocalJournals("j3");
            Assert.Null(da.GetJournalsInfoByID("j3"));
            Assert.NotNull(da.GetJournalsInfoByID("j4"));
            da.DeleteLocalJournalsAll();
            Assert.False(da.CheckBookExistByID("j2"));
            Assert.False(da.CheckBookExistByID("j4"));
        }

        [Fact]
        public void MyJournalsAreTheUsersKeptJournalsOpenedLastFirst()
        {
            var states = new TransferJournalDataAccess();
            // j1 was opened in January and j2 in February, so the newest-first order is j2, j1. j3
            // belongs to another user.
            states.InsertTransJournalsInfo(Kept("j1", "first", "u1", 100, "2024-01-01 08:00:00"));
            states.InsertTransJournalsInfo(Kept("j2", "second", "u1", 40, "2024-02-01 08:00:00"));
            states.InsertTransJournalsInfo(Kept("j3", "third", "u2", 100, null));

            var mine = JournalHelper.Instance.GetUserJournals("u1");

            Assert.Equal(new[] { "j2", "j1" }, mine.Select(j => j.ID));
            // The journal's name is returned as ChapterName.
            Assert.Equal(new[] { "second", "first" }, mine.Select(j => j.ChapterName));
            Assert.Equal(new[] { 40, 100 }, mine.Select(j => j.TransProgress));
            // An unknown user gets an empty list, not null.
            Assert.Empty(JournalHelper.Instance.GetUserJournals("u3"));
        }

        private static TransferJournalModel Kept(string id, string name, string userId, int progress, string openTime)
        {
            return new TransferJournalModel { ID = id, JournalId = id, Name = name, UserID = userId, TransProgress = progress, OpenTextBookTime = openTime };
        }

        [Fact]
        public void JournalListComesFromTheServer()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            // The installed configuration lets the test set WebServerUrl, where the journal list
            // is asked for.
            TestConfigSystem.Install(new NameValueCollection());
            System.Configuration.ConfigurationManager.AppSettings["WebServerUrl"] = url;
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                string path = null;
                // Only one request is answered, and Join waits until the reply has been written.
                var answer = new Thread(() =>
                {
                    var context = server.GetContext();
                    path = context.Request.Url.AbsolutePath;
                    // total and per_year come as strings and per_amount as a number. j2 has no
                    // detail, so its PeriodicalYear stays null.
                    byte[] body = Encoding.UTF8.GetBytes("{\"errno\":\"0\",\"data\":{\"total\":\"2\",\"list\":["
                        + "{\"id\":\"j1\",\"name\":\"一\",\"cover_img_url\":\"http://x/1.png\",\"detail\":{\"per_year\":\"2023\",\"per_amount\":4}},"
                        + "{\"id\":\"j2\",\"name\":\"二\"}]}}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                answer.Start();

                var journals = new JournalsDataAccess().GetAllJournalsInfo();
                answer.Join();

                Assert.Equal("/journal/list.json", path);
                Assert.Equal(new[] { "j1", "j2" }, journals.Select(j => j.ID));
                Assert.Equal("http://x/1.png", journals[0].ImageSource);
                Assert.Equal("2023", journals[0].PeriodicalYear);
                Assert.Equal(4, journals[0].PeriodicalAmount);
                Assert.Null(journals[1].PeriodicalYear);
            }
        }

        [Fact]
        public void ADownloadedJournalLandsWhereTheReaderOpensItWithTheUsersStateRow()
        {
            // SdkDirectory points at this test's folder, so the download writes under it.
            SdkConstants.SdkDirectory = mFolder;
            // At 70000 bytes the file is larger than 65536, so it cannot pass in one 64 KiB read.
            byte[] pdf = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            using (var server = new lantevan.sdk.reader.Tests.CoreTestHost())
            {
                server.SetText("/api/v2/product_transfers/j1/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"j1\",\"name\":\"一\",\"ex_books\":\"1\",\"ex_booke\":\"9\",\"ex_pages\":\"1\"},\"filePC\":{\"path\":\"files/j1.pipdf\"}}");
                server.SetText("/api/v2/product_transfers/j1/chapters", "{\"_APP_RESULT_OPT_CODE\":110,\"chapterList\":[{\"id\":\"c1\",\"name\":\"目录\",\"tb_id\":\"j1\",\"pid\":\"0\"}]}");
                server.Files["/files/j1.pipdf"] = pdf;

                Assert.True(JournalHelper.Instance.DownloadJournal(Journal("j1", "一"), "u1"));
                // A journal the server does not know leaves no row behind.
                Assert.False(JournalHelper.Instance.DownloadJournal(Journal("j2", "二"), "u1"));
            }

            // The file lands under GetAesEncPath of BookDir53, named by the id plus PDF_SUFFIX,
            // with the bytes exactly as they were served.
            string file = Path.Combine(LantevanPathHelper.GetAesEncPath(CommonParamter.Instance.BookDir53, "j1"), "j1" + SdkConstants.PDF_SUFFIX);
            Assert.Equal(pdf, File.ReadAllBytes(file));
            var states = new TransferJournalDataAccess();
            TransferJournalModel row = states.GetTransJournal("u1", "j1");
            // A finished download leaves a state row for the user with a progress of 100.
            Assert.Equal(100, row.TransProgress);
            Assert.Equal("一", row.Name);
            // The textbook record takes BookS from ex_books in the book info.
            Assert.Equal("1", new TextbooksDataAccess().GetTexbooksInfoByID("j1").BookS);
            Assert.Null(states.GetTransJournal("u1", "j2"));
            Assert.Equal(new[] { "j1" }, JournalHelper.Instance.GetUserJournals("u1").Select(j => j.ID));
        }

        [Fact]
        public void JsonIsReadFromTheCacheElseFromItsEncryptedCopy()
        {
            // The encrypted copy: the protected-file header (0xE5, type, key, two reserved bytes),
            // then the bytes XOR the key.
            byte[] plain = Encoding.UTF8.GetBytes("{\"entityData\":{\"title\":\"encrypted\"}}");
            string back = Io.LocalPath.jsonBackDir + Constant.Space_Json_Frontpage + "\\12\\" + Constant.Json_Journal;
            Directory.CreateDirectory(Path.GetDirectoryName(back));
            // Every byte is XORed with the key 0x5A: '{' (0x7B) is stored as 0x21.
            File.WriteAllBytes(back, new byte[] { 0xE5, 12, 0x5A, 0, 0 }.Concat(plain.Select(b => (byte)(b ^ 0x5A))).ToArray());

            // There is no cache file yet, so the entity comes from the encrypted copy.
            Assert.Equal("encrypted", RequestJsonHelper<JournalEntity>.GetEntity("12", Constant.Json_Journal).title);

            string cached = Io.LocalPath.jsonCacheDir + "12\\" + Constant.Json_Journal;
            Directory.CreateDirectory(Path.GetDirectoryName(cached));
            // Once a cache file exists, it is read in place of the encrypted copy.
            File.WriteAllText(cached, "{\"entityData\":{\"title\":\"cached\"}}");
            Assert.Equal("cached", RequestJsonHelper<JournalEntity>.GetEntity("12", Constant.Json_Journal).title);

            // A list file is a top-level array, with no entityData.
            File.WriteAllText(Io.LocalPath.jsonCacheDir + "12\\" + Constant.Json_JournalList, "[{\"title\":\"a\"},{\"title\":\"b\"}]");
            // GetEntityList reads the top-level array directly.
            Assert.Equal(new[] { "a", "b" }, RequestJsonHelper<JournalEntity>.GetEntityList("12", Constant.Json_JournalList).Select(e => e.title));
        }
    }
}
