using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.models.Textbooks;
using SELMELIO.LocalDB;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The books of the local textbook table.
    /// </summary>
    public class TextBookInfoDataService
    {
        /// <summary>
        /// The listed (not deleted) books.
        /// </summary>
        public List<TextBookInfoEntity> GetEntitys()
        {
            return SQLiteHelper.SqliteConn.Table<TextBookInfoEntity>().ToList().Where(b => b.DeleteFlag == 0).ToList();
        }
    }
}
