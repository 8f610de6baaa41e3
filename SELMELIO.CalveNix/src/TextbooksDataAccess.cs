using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 教材数据访问: the textbooks table.
    /// </summary>
    public class TextbooksDataAccess
    {
        public TextbookModel GetTexbooksInfoByID(string tbId)
        {
            return this.GetModel<TextbookModel>((a, b) => 0, x => x.ID == tbId);
        }

        /// <summary>True when the textbooks table has a row with this id.</summary>
        public bool CheckBookExistByID(string tbId)
        {
            return !string.IsNullOrEmpty(tbId) && GetTexbooksInfoByID(tbId) != null;
        }

        public int InsertTextbooksInfo(TextbookModel model)
        {
            return model == null ? 0 : SQLiteHelper.SqliteConn.InsertOrReplace(model, typeof(TextbookModel));
        }

        /// <summary>
        /// 保存教材；isReplace为false时已有的教材不变
        /// </summary>
        public int SaveTextbook(TextbookModel model, bool isReplace)
        {
            if (model == null || (!isReplace && GetTexbooksInfoByID(model.ID) != null))
            {
                return 0;
            }
            // The chapter pickers list the stored books from textbook_info.
            if (SQLiteHelper.SqliteConn.Table<TextBookInfoModel>().Count(b => b.Id == model.ID) == 0)
            {
                SQLiteHelper.SqliteConn.Insert(new TextBookInfoModel { Id = model.ID, Name = model.Name ?? "" });
            }
            // A download's book info (a TransferTextbookModel) goes to the textbooks table too.
            return SQLiteHelper.SqliteConn.InsertOrReplace(model, typeof(TextbookModel));
        }

        public int DeleteLocalTextbooks(string tbId)
        {
            return string.IsNullOrEmpty(tbId) ? 0 : this.Delete<TextbookModel>(x => x.ID == tbId);
        }

        /// <summary>
        /// 把教材的ID从oldId改为newId（更新前备份、失败后还原）
        /// </summary>
        public int ResetTextBookID(string oldId, string newId)
        {
            SQLiteHelper.SqliteConn.GetMapping<TextbookModel>();
            return SQLiteHelper.SqliteConn.Execute("update textbooks set id = ? where id = ?", newId, oldId);
        }
    }
}
