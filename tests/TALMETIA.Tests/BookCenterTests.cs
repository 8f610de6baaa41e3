using System;
using System.IO;
using System.Linq;
using System.Threading;
using lantevan.sdk.app;
using lantevan.sdk.books.Common;
using lantevan.sdk.reader.Tests;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.sdkContext;
using lantevan.sdk.transfer;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using Xunit;

namespace TALMETIA.Tests
{
    /// <summary>
    /// The book centre on a fresh install, against a server on 127.0.0.1 (WebServerUrl and UrlSdk).
    /// </summary>
    public class BookCenterTests
    {
        [Fact]
        public void AfterSignInTheBookCentreListsTheServersBooksAndOneDownloads()
        {
            string dir = Path.Combine(Path.GetTempPath(), "books_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SdkConstants.SdkDirectory = dir;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(dir, "books.s3db"));
            using (var host = new CoreTestHost())
            {
                SdkConst.UrlSdk = host.Url;
                host.SetText("/textbook/list.json", "{\"list\":[{\"tb_id\":\"b1\",\"tb_name\":\"Book 1\"},{\"tb_id\":\"b2\",\"tb_name\":\"Book 2\"}]}");
                host.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b1\",\"tb_name\":\"Book 1\"}]}");
                foreach (string id in new[] { "b1", "b2" })
                    host.SetText("/api/v2/product_transfers/" + id + "/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"" + id + "\",\"name\":\"Book\",\"path_1\":\"/books/" + id + ".pdf\"}}");
                host.SetText("/books/b1.pdf", "pages of b1");
                TransferHelper helper = TransferHelper.Instance;
                Assert.Empty(helper.GetLocalMyTextbookList());

                Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
                BookCenterHelper.LoadServerBooks();

                Assert.Equal(new[] { "b1", "b2" }, helper.GetLocalMyTextbookList().Select(t => t.TextBookId).OrderBy(id => id));
                Assert.True(helper.CheckBookIsActived("b1"));
                Assert.False(helper.CheckBookIsActived("b2"));
                Assert.True(helper.AddNewDownloadTB("b1", 0));
                for (int i = 0; i < 200 && !new TransferTextBookDataAccess().GetTextbookList().Single(t => t.ID == "b1").IsTextbookFinished(); i++)
                    Thread.Sleep(50);
                string file = Path.Combine(LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), "b1"), "b1" + SdkConstants.PDF_SUFFIX);
                Assert.Equal("pages of b1", File.ReadAllText(file));
                SDKContext.Instance.Logout();
            }
            SQLiteHelper.SqliteConn.Close();
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void AnotherUserSignedInAfterSignOutGetsHisOwnActivatedBooks()
        {
            string dir = Path.Combine(Path.GetTempPath(), "books_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SdkConstants.SdkDirectory = dir;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(dir, "books.s3db"));
            using (var host = new CoreTestHost())
            {
                SdkConst.UrlSdk = host.Url;
                host.SetText("/textbook/list.json", "{\"list\":[{\"tb_id\":\"b1\"},{\"tb_id\":\"b2\"}]}");
                foreach (string id in new[] { "b1", "b2" })
                    host.SetText("/api/v2/product_transfers/" + id + "/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"" + id + "\",\"name\":\"Book\"}}");
                host.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b1\"}]}");
                Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
                BookCenterHelper.LoadServerBooks();
                SDKContext.Instance.Logout();

                host.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b2\"}]}");
                Assert.Equal(0, SDKContext.Instance.Login("ac-2", "u2"));
                BookCenterHelper.LoadServerBooks();

                Assert.False(TransferHelper.Instance.CheckBookIsActived("b1"));
                Assert.True(TransferHelper.Instance.CheckBookIsActived("b2"));
                SDKContext.Instance.Logout();
            }
            SQLiteHelper.SqliteConn.Close();
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void AfterSignInTheChapterPickerListsTheActivatedBookOnly()
        {
            string dir = Path.Combine(Path.GetTempPath(), "books_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SdkConstants.SdkDirectory = dir;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(dir, "books.s3db"));
            using (var host = new CoreTestHost())
            {
                SdkConst.UrlSdk = host.Url;
                host.SetText("/textbook/list.json", "{\"list\":[{\"tb_id\":\"b1\"},{\"tb_id\":\"b2\"}]}");
                host.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b1\"}]}");
                foreach (string id in new[] { "b1", "b2" })
                    host.SetText("/api/v2/product_transfers/" + id + "/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"" + id + "\",\"name\":\"Book\"}}");
                // Both books are stored on this computer, as a download stores them.
                foreach (string id in new[] { "b1", "b2" })
                    new TextbooksDataAccess().SaveTextbook(new TextbookModel { ID = id, Name = "Book" }, false);

                Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
                BookCenterHelper.LoadServerBooks();
                var picker = new TextbookSelectChapterViewModel();
                picker.InitData(string.Empty, string.Empty, true, null);

                Assert.Equal(new[] { "b1" }, picker.BookLst.Select(b => b.Id));
                SDKContext.Instance.Logout();
            }
            SQLiteHelper.SqliteConn.Close();
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
