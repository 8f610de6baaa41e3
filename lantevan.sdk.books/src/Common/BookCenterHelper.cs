using System.Linq;
using lantevan.Brivenex.Responses;
using lantevan.sdk.reader.Transfer;
using lantevan.sdk.transfer;
using Newtonsoft.Json;
using SELMELIO.Data;
using SELMELIO.Models;
using HttpHelper = SELMELIO.SelvaRa.Common.HttpHelper;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.ZalreMex.Common;

namespace lantevan.sdk.books.Common
{
    /// <summary>
    /// 教材中心's books: the rows of my textbooks (table textbooks_state) for the books the server
    /// offers the signed-in user.
    /// </summary>
    public static class BookCenterHelper
    {
        /// <summary>
        /// Each book of textbook/list.json without a row gets one from its info
        /// (api/v2/product_transfers/&lt;id&gt;/json), stored as the reader's download manager stores
        /// it; a book not among the user's activated books (tbuser/authedList.json) has ExpireDate
        /// "1101000", a stored one too (its row may have been made for another user). The SDK's
        /// transfer helper then reads its book list again.
        /// </summary>
        public static void LoadServerBooks()
        {
            string userId = CommonParamter.Instance.LoginUserId;
            ActivedBooksResponse offered = GetBooks(ConfigHelper.WebServerUrl + "textbook/list.json");
            ActivedBooksResponse actived = GetBooks(ConfigHelper.WebServerUrl + "tbuser/authedList.json?user_id=" + userId + "&appKey=" + CommonParamter.Instance.ClientId);
            bool IsActived(string id) => actived.BookList.Any(b => b.BookId == id);
            var dataAccess = new TransferTextBookDataAccess();
            var stored = dataAccess.GetTextbookList();
            TransTBInfos infos = new TransTBInfos();
            reader.Transfer.TBsDownloadManager manager = new reader.Transfer.TBsDownloadManager();
            foreach (ActivedBook book in offered.BookList.Where(b => !stored.Any(t => t.ID == b.BookId)))
            {
                TextBookDownloadResult info = infos.GetTextbookInfoFromWeb(book.BookId);
                if (info == null)
                    continue;
                if (!IsActived(book.BookId))
                    info.TextbookInfo.ExpireDate = "1101000";
                manager.InsertTansferTextBookInfo(userId, book.BookId, (int)TransferState.None, 0, info.TextbookInfo);
            }
            foreach (TransferTextbookModel row in stored.Where(t => offered.BookList.Any(b => b.BookId == t.ID) && IsActived(t.ID) == (t.ExpireDate == "1101000")))
            {
                row.ExpireDate = row.ExpireDate == "1101000" ? infos.GetTextbookInfoFromWeb(row.ID)?.TextbookInfo?.ExpireDate ?? string.Empty : "1101000";
                dataAccess.InsertTextbooksInfo(row);
            }
            TransferHelper.Instance.SetBookListData();
        }

        private static ActivedBooksResponse GetBooks(string url)
        {
            return JsonConvert.DeserializeObject<ActivedBooksResponse>(HttpHelper.HttpGet(url, 5000)) ?? new ActivedBooksResponse();
        }
    }
}
