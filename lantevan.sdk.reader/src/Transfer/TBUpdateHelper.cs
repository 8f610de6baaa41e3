using System.Collections.Generic;
using System.Linq;
using SELMELIO.Data;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// What a textbook update asks the server for: the chapters the user has downloaded.
    /// </summary>
    public static class TBUpdateHelper
    {
        /// <summary>
        /// Book id to the comma-separated ids of the chapters the signed-in user downloaded; a
        /// book with no chapter rows is left out.
        /// </summary>
        public static Dictionary<string, string> GetDownloadChapterId(List<string> tbIds)
        {
            var userId = CommonParamter.Instance.LoginUserId;
            var chaptersDA = new TransferChaptersDataAccess();
            var dic = new Dictionary<string, string>();
            foreach (var tbId in tbIds)
            {
                var chapters = chaptersDA.GetTransedChapters(userId, tbId);
                if (chapters != null && chapters.Count > 0)
                {
                    dic[tbId] = string.Join(",", chapters.Select(c => c.ChapterId));
                }
            }
            return dic;
        }
    }
}
