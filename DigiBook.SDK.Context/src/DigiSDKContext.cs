using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using DigiBook.Entity;
using lantevan.sdk.core.View.TextBookReader;
using lantevan.sdk.reader.Transfer;
using lantevan.sdk.reader.View.Textbook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.ResourceDownload;
using SELMELIO.SelvaRa.Paramter;
using Util.DB.Entity;
using Util.Http.Entity;
using WeldeRo;

namespace DigiBook.SDK.Context
{
    /// <summary>
    /// The textbook SDK as the clients use it: the user's shelves from the book server, book
    /// downloads where the reader opens them, opening a book in the reader, and the shared mini
    /// player.
    /// The book server is the WebServerUrl setting; its answers are JSON {"code":0,"msg":"...",
    /// "data":...}, code 401 meaning the user's token has expired.
    /// </summary>
    public static class DigiSDKContext
    {
        private static readonly List<DLStatusCallback> dlStatusCallbacks = new List<DLStatusCallback>();
        /// <summary>
        /// The MiniPlayer once made; kept as object so the context loads without WPF.
        /// </summary>
        private static object onlineMiniPlayer;

        public static string ServerUrl { get; set; } = (ConfigurationManager.AppSettings["WebServerUrl"] ?? string.Empty).TrimEnd('/');

        public static string UserId { get; private set; }

        public static string Token { get; private set; }

        /// <summary>
        /// The signed-in account is a machine-test account (the student client sets it for UserType
        /// 5).
        /// </summary>
        public static bool IsTestLogin { get; set; }

        /// <summary>
        /// The type of books the user's own shelf lists (GET /book/my?type=); 0 lists them all.
        /// </summary>
        public static int MySelfType { get; set; }

        /// <summary>
        /// The shelf shown now.
        /// </summary>
        public static BookShelfType CurrentShelf { get; private set; }

        /// <summary>
        /// The books of the shelf shown now.
        /// </summary>
        public static ObservableCollection<Book> Books { get; private set; } = new ObservableCollection<Book>();

        /// <summary>
        /// A book's download state changed; the sender is the Book.
        /// </summary>
        public static event EventHandler SDKUpdateStatusEvent;

        /// <summary>
        /// A book's download percentage changed; the sender is the Book.
        /// </summary>
        public static event EventHandler SDKUpdatePercentageEvent;

        /// <summary>
        /// The shelf's list was loaded; the sender is the ObservableCollection of Book.
        /// </summary>
        public static event EventHandler SDKBookListChangedEvent;

        /// <summary>
        /// Something to tell the user; the sender is the text.
        /// </summary>
        public static event EventHandler SDKNotifyEvent;

        /// <summary>
        /// The book server refused the user's token.
        /// </summary>
        public static event EventHandler SDKTokenExpiredEvent;

        /// <summary>
        /// The reader asks to preview an interactive tool; the sender is its address.
        /// </summary>
        public static event EventHandler PreViewInteractionEvent;

        /// <summary>
        /// The shelf to show was switched.
        /// </summary>
        public static event Action<BookShelfType> ShelfSwitched;

        /// <summary>
        /// Set by the host: the reader hides or shows the host's windows through it.
        /// </summary>
        public static DlgSetOwnerVisibility dlgSetOwnerVisibility;

        /// <summary>
        /// The player web pages play music in, made on first use.
        /// </summary>
        public static MiniPlayer OnlineMiniPlayer
        {
            get
            {
                if (onlineMiniPlayer == null)
                {
                    string libvlc = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ThirdLib", "libvlc", IntPtr.Size == 4 ? "win-x86" : "win-x64");
                    onlineMiniPlayer = new MiniPlayer(new DirectoryInfo(libvlc));
                }
                return (MiniPlayer)onlineMiniPlayer;
            }
        }

        /// <summary>
        /// The signed-in user whose books are shown; the reader opens their books as theirs.
        /// </summary>
        public static void InternalLogin(Account account)
        {
            UserId = account.Uuid;
            Token = account.Token;
            CommonParamter.Instance.LoginUserId = CommonParamter.Instance.CurrentUserId = account.Uuid;
        }

        /// <summary>
        /// The reader (lantevan.sdk.reader's BaseBookReader), made once on the UI thread as the hosts make it; the
        /// hosts find its window by the title 人教阅读.
        /// </summary>
        public static BaseBookReader InitReader()
        {
            return BaseBookReader.Instance ?? (BaseBookReader.Instance = new TextBookReader { Title = "人教阅读" });
        }

        public static void RegisterDLStatusCallback(DLStatusCallback callback)
        {
            lock (dlStatusCallbacks)
                dlStatusCallbacks.Add(callback);
        }

        /// <summary>
        /// Shows another shelf and loads its books in the background.
        /// </summary>
        public static void SwitchBookShelf(BookShelfType type)
        {
            CurrentShelf = type;
            ShelfSwitched?.Invoke(type);
            RefreshBookList();
        }

        /// <summary>
        /// Puts the own shelf's option back to its default, all the user's books.
        /// </summary>
        public static void ResetMySelfOption()
        {
            MySelfType = 0;
        }

        /// <summary>
        /// Loads the current shelf's books (the user's from /book/my, the store's from /book/store)
        /// with their state on this machine, then raises SDKBookListChangedEvent.
        /// </summary>
        public static Task RefreshBookList()
        {
            BookShelfType shelf = CurrentShelf;
            return Task.Run(() =>
            {
                bool mine = shelf == BookShelfType.MyBookShelf || shelf == BookShelfType.SYSTEM_SELF;
                JToken data = Send(mine ? "/book/my?type=" + MySelfType : "/book/store");
                var books = new ObservableCollection<Book>(data?.ToObject<List<Book>>() ?? new List<Book>());
                foreach (Book book in books)
                {
                    if (File.Exists(LocalFileOf(book)))
                    {
                        book.Status = "finished";
                        book.Percentage = 100;
                    }
                }
                Books = books;
                SDKBookListChangedEvent?.Invoke(books, EventArgs.Empty);
            });
        }

        /// <summary>
        /// The user's books of a type (GET /book/my?type=), as the server's JSON; "[]" when the
        /// server can't be reached.
        /// </summary>
        public static string GetMyTextBookList(int type)
        {
            return Send("/book/my?type=" + type)?.ToString(Formatting.None) ?? "[]";
        }

        /// <summary>
        /// All books the user may read, of a type (GET /book/my/all?type=), as the server's JSON.
        /// </summary>
        public static string GetMyTextBookListR(int type)
        {
            return Send("/book/my/all?type=" + type)?.ToString(Formatting.None) ?? "[]";
        }

        /// <summary>
        /// Runs GetMyTextBookList on the pool; callback reads the text with the AsyncResult's
        /// Func&lt;int, string&gt;.EndInvoke.
        /// </summary>
        public static IAsyncResult GetMyTextBookListAsync(AsyncCallback callback, int type = 0)
        {
            Func<int, string> list = GetMyTextBookList;
            return list.BeginInvoke(type, callback, null);
        }

        public static IAsyncResult GetMyTextBookListAsyncR(AsyncCallback callback, int type = 0)
        {
            Func<int, string> list = GetMyTextBookListR;
            return list.BeginInvoke(type, callback, null);
        }

        /// <summary>
        /// Downloads the book a web page recommends: content is its JSON ({"uuid", "name",
        /// "fileUrl", ...}); without fileUrl the book is asked of the server (GET /book/info?uuid=).
        /// </summary>
        public static void DownloadRecommandBook(string content)
        {
            Book book = JsonConvert.DeserializeObject<Book>(content);
            Task.Run(() =>
            {
                if (string.IsNullOrEmpty(book.FileUrl))
                    book = Send("/book/info?uuid=" + Uri.EscapeDataString(book.Uuid ?? string.Empty))?.ToObject<Book>() ?? book;
                DownloadBook(book);
            });
        }

        /// <summary>
        /// Downloads the book's file into its folder (through "&lt;file&gt;.downloading", so a broken
        /// download never looks finished), telling SDKUpdatePercentageEvent and the registered
        /// callbacks of its progress and SDKUpdateStatusEvent of its state. The reader's own book
        /// info and chapters (its pages, from WebServerUrl) are stored first, as its downloads
        /// store them; a book without them is not downloaded. True when the file is there.
        /// </summary>
        public static bool DownloadBook(Book book)
        {
            string file = LocalFileOf(book);
            if (File.Exists(file))
            {
                SetStatus(book, "finished", 100);
                return true;
            }
            if (string.IsNullOrEmpty(book.FileUrl))
            {
                SetStatus(book, "failed", 0);
                return false;
            }
            string partial = file + ".downloading";
            string url = book.FileUrl;
            bool completed = false;
            SetStatus(book, "downloading", 0);
            if (SaveReaderInfo(book.Uuid))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                new FileDownload().Download(ref url, partial, null, (isCompleted, isCancelled, total, done, bytes, name) =>
                {
                    completed = isCompleted;
                    if (total > 0 && !isCompleted)
                    {
                        double percentage = Math.Floor(done * 100.0 / total);
                        if (percentage != book.Percentage)
                        {
                            book.Percentage = percentage;
                            SDKUpdatePercentageEvent?.Invoke(book, EventArgs.Empty);
                            Report(book);
                        }
                    }
                }, 30000);
            }
            if (!completed)
            {
                SetStatus(book, "failed", book.Percentage);
                SDKNotifyEvent?.Invoke("《" + book.Name + "》下载失败", EventArgs.Empty);
                return false;
            }
            File.Move(partial, file);
            SetStatus(book, "finished", 100);
            return true;
        }

        /// <summary>
        /// Opens a downloaded book in the reader at page (its first page when null) and gives back
        /// the reader's window. A book that is not on this machine is downloaded first and not
        /// opened.
        /// </summary>
        public static bool OpenBook(string bookId, object userResList, out Window bookReader, OpenWay openWay, int? page = null)
        {
            bookReader = null;
            Book book = Books.FirstOrDefault(b => b.Uuid == bookId) ?? new Book { Uuid = bookId };
            if (!File.Exists(LocalFileOf(book)))
            {
                SDKNotifyEvent?.Invoke("教材尚未下载，正在下载", EventArgs.Empty);
                Task.Run(() => DownloadBook(string.IsNullOrEmpty(book.FileUrl)
                    ? Send("/book/info?uuid=" + Uri.EscapeDataString(bookId))?.ToObject<Book>() ?? book
                    : book));
                return false;
            }
            // The reader opens the book for the signed-in user, at page when one is given, and
            // hides or shows the host's windows through dlgSetOwnerVisibility (no window: this
            // reader).
            BaseBookReader reader = InitReader();
            reader.TextbookID = bookId;
            reader.UserId = UserId;
            reader.IsJournal = false;
            reader.InitPageNum = page ?? -1;
            reader.SetOwnerVisibilityCallBack = state => dlgSetOwnerVisibility?.Invoke(state, null);
            reader.ShowBookWinLimit(null, false, page.HasValue);
            bookReader = reader;
            return true;
        }

        /// <summary>
        /// Where a book's file is kept: where the reader opens it, &lt;uuid&gt;.pipdf in the book's
        /// folder of the first of SdkConstants.PdfFolders (Data\AESENC\pub_cloud\... below
        /// SdkConstants.SdkDirectory).
        /// </summary>
        public static string LocalFileOf(Book book)
        {
            return Path.Combine(LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), book.Uuid), book.Uuid + SdkConstants.PDF_SUFFIX);
        }

        /// <summary>
        /// Stops the shared player when the client closes.
        /// </summary>
        public static void Dispose()
        {
            (onlineMiniPlayer as MiniPlayer)?.HideAndStop();
        }

        /// <summary>
        /// Stores the reader's info and chapters of the book (from WebServerUrl) as the reader's
        /// own downloads do; false when the server gives neither.
        /// </summary>
        private static bool SaveReaderInfo(string bookId)
        {
            var infos = new TransTBInfos();
            TextBookDownloadResult info = infos.GetTextbookInfoFromWeb(bookId);
            List<ChaptersModel> chapters = info == null ? null : infos.GetChaptersInfoFromWeb(bookId);
            if (chapters == null)
                return false;
            infos.SaveTextbook(info.TextbookInfo);
            infos.SaveChaptersByTbid(bookId, chapters);
            return true;
        }

        private static void SetStatus(Book book, string status, double percentage)
        {
            book.Status = status;
            book.Percentage = percentage;
            SDKUpdateStatusEvent?.Invoke(book, EventArgs.Empty);
            Report(book);
        }

        private static void Report(Book book)
        {
            DLStatusCallback[] callbacks;
            lock (dlStatusCallbacks)
                callbacks = dlStatusCallbacks.ToArray();
            foreach (DLStatusCallback callback in callbacks)
                callback(book.Uuid, new DLStatusArgs { status = book.Status, Percentage = book.Percentage });
        }

        /// <summary>
        /// GET path on the book server with the user's token: the answer's data, or null when the
        /// call fails or is refused (a 401 also raises SDKTokenExpiredEvent).
        /// </summary>
        private static JToken Send(string path)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(ServerUrl + path);
                request.Timeout = 15000;
                if (!string.IsNullOrEmpty(Token))
                    request.Headers["Token"] = Token;
                string text;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                JObject reply = JObject.Parse(text);
                int code = (int?)reply["code"] ?? -1;
                if (code == 401)
                    SDKTokenExpiredEvent?.Invoke(null, EventArgs.Empty);
                return code == 0 ? reply["data"] : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
