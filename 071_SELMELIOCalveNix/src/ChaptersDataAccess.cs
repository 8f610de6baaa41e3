using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// The textbooks' chapters in the local database.
    /// </summary>
    public class ChaptersDataAccess
    {
        /// <summary>
        /// The book's chapters, in their sort order.
        /// </summary>
        public ChaptersModelList GetChaptersByTbId(string tbId)
        {
            var list = new ChaptersModelList();
            foreach (var chapter in SQLiteHelper.SqliteConn.Table<ChaptersModel>().Where(c => c.TbId == tbId).ToList().OrderBy(c => c.CSortNum))
                list.Add(chapter);
            return list;
        }
    }
}
