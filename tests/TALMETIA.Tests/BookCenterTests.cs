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
    public class BookCenterTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own SDK folder and database, so books stored by one test never show
        /// in another.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "books_" + Guid.NewGuid().ToString("N"));
        private readonly CoreTestHost mHost;

        /// <summary>
        /// The server offers b1 and b2 and has activated b1 for the user.
        /// </summary>
        public BookCenterTests()
        {
            Directory.CreateDirectory(mDir);
            SdkConstants.SdkDirectory = mDir;
            // The SQLite file lives in the test folder. Dispose closes it before deleting the
            // folder.
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(mDir, "books.s3db"));
            mHost = new CoreTestHost();
            // Book SDK calls go to the local host.
            SdkConst.UrlSdk = mHost.Url;
            mHost.SetText("/textbook/list.json", "{\"list\":[{\"tb_id\":\"b1\",\"tb_name\":\"Book 1\"},{\"tb_id\":\"b2\",\"tb_name\":\"Book 2\"}]}");
            mHost.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b1\",\"tb_name\":\"Book 1\"}]}");
            foreach (string id in new[] { "b1", "b2" })
                mHost.SetText("/api/v2/product_transfers/" + id + "/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"" + id + "\",\"name\":\"Book\",\"path_1\":\"/books/" + id + ".pdf\"}}");
        }

        public void Dispose()
        {
            mHost.Dispose();
            SQLiteHelper.SqliteConn.Close();
            // A failed delete is ignored so that cleanup can't fail the test.
            try { Directory.Delete(mDir, true); } catch { }
        }

        [Fact]
        public void AfterSignInTheBookCentreListsTheServersBooksAndOneDownloads()
        {
            mHost.SetText("/books/b1.pdf", "pages of b1");
            TransferHelper helper = TransferHelper.Instance;
            // A fresh install lists no books before sign-in.
            Assert.Empty(helper.GetLocalMyTextbookList());

            // Login returns 0 on success.
            Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
            BookCenterHelper.LoadServerBooks();

            // Every book offered is listed, but only b1 is activated.
            Assert.Equal(new[] { "b1", "b2" }, helper.GetLocalMyTextbookList().Select(t => t.TextBookId).OrderBy(id => id));
            Assert.True(helper.CheckBookIsActived("b1"));
            Assert.False(helper.CheckBookIsActived("b2"));
            Assert.True(helper.AddNewDownloadTB("b1", 0));
            // The download runs in the background. This polls for up to 10 seconds (200 × 50 ms).
            for (int i = 0; i < 200 && !new TransferTextBookDataAccess().GetTextbookList().Single(t => t.ID == "b1").IsTextbookFinished(); i++)
                Thread.Sleep(50);
            // The file lies under the path for the first PDF folder and the book id, named with
            // the PDF suffix.
            string file = Path.Combine(LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), "b1"), "b1" + SdkConstants.PDF_SUFFIX);
            Assert.Equal("pages of b1", File.ReadAllText(file));
            SDKContext.Instance.Logout();
        }

        [Fact]
        public void AnotherUserSignedInAfterSignOutGetsHisOwnActivatedBooks()
        {
            Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
            BookCenterHelper.LoadServerBooks();
            // Sign-out must drop the first user's activated list.
            SDKContext.Instance.Logout();

            // The second user has only b2 activated.
            mHost.SetText("/tbuser/authedList.json", "{\"list\":[{\"tb_id\":\"b2\"}]}");
            Assert.Equal(0, SDKContext.Instance.Login("ac-2", "u2"));
            BookCenterHelper.LoadServerBooks();

            // b1's activation from the first user must not carry over.
            Assert.False(TransferHelper.Instance.CheckBookIsActived("b1"));
            Assert.True(TransferHelper.Instance.CheckBookIsActived("b2"));
            SDKContext.Instance.Logout();
        }

        [Fact]
        public void AfterSignInTheChapterPickerListsTheActivatedBookOnly()
        {
            // Both books are stored on this computer, as a download stores them.
            foreach (string id in new[] { "b1", "b2" })
                new TextbooksDataAccess().SaveTextbook(new TextbookModel { ID = id, Name = "Book" }, false);

            Assert.Equal(0, SDKContext.Instance.Login("ac-1", "u1"));
            BookCenterHelper.LoadServerBooks();
            var picker = new TextbookSelectChapterViewModel();
            picker.InitData(string.Empty, string.Empty, true, null);

            // Both books are stored locally, but only the activated one is offered.
            Assert.Equal(new[] { "b1" }, picker.BookLst.Select(b => b.Id));
            SDKContext.Instance.Logout();
        }
    }
}
