using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.Utilities.WPF.Log;
using lantevan.sdk.app;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// The update check's and the activation's helpers.
    /// </summary>
    public partial class TransferHelper
    {
        /// <summary>
        /// The books with an update that are fully downloaded here.
        /// </summary>
        private List<TextBookUpdateEntity> GetLocalDownMatchTextbook(List<TBIsUpdateModel> lstUpdate)
        {
            List<TransferTextbookModel> stored = mTextBookDA.GetTextbookList();
            return (lstUpdate ?? new List<TBIsUpdateModel>())
                .Where(u => u.IsUpdate && stored.Any(t => t.ID == u.Tbid && t.IsTextbookFinished()))
                .Select(u => new TextBookUpdateEntity { BookId = u.Tbid, IsUpdate = true })
                .ToList();
        }

        /// <summary>
        /// The book in my textbooks (not deleted), or null.
        /// </summary>
        private TransferTextbookModel GetTBByIdFromLocal(string tbId)
        {
            return TextbookListAll.FirstOrDefault(t => t.TextBookId == tbId && !t.IsDeleted);
        }

        /// <summary>
        /// Book id to "1" for each book to download again.
        /// </summary>
        private Dictionary<string, string> GetTBIdDictionary(List<TextBookUpdateEntity> lstUpdated)
        {
            return lstUpdated.ToDictionary(u => u.BookId, u => u.IsUpdate ? "1" : "0");
        }

        /// <summary>
        /// Sends the activation code to the activation service; null, with the reason, when the
        /// service can't be reached or answers nothing readable.
        /// </summary>
        private ActiveRootObject RequestActiveTextbook(string bookId, string code, out string msg)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] reply = client.UploadValues(SdkConst.UrlSdk.TrimEnd('/') + SdkConst.ACTIVE_TEXTBOOK_PATH,
                        new NameValueCollection { { "bookId", bookId }, { "code", code } });
                    ActiveRootObject result = JsonConvert.DeserializeObject<ActiveRootObject>(Encoding.UTF8.GetString(reply));
                    msg = result == null ? "激活失败" : result.msg;
                    return result;
                }
            }
            catch (Exception ex) when (ex is WebException || ex is JsonException)
            {
                LantevanLogger.Instance().D(mClassPath, "ActiveTextbook error: " + ex.Message);
                msg = ex.Message;
                return null;
            }
        }
    }
}
