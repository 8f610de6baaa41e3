using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELMELIO.LocalDB;
using SELMELIO.Models;


namespace SELMELIO.Data
{
    public class TextBookInfoDataAccess
    {
        public List<TextBookInfoModel> GetAllTextBookInfo()
        {
            string strsql = "select t1.* from textbook_info t1 where DeleteFlag=0 and Status=0";
            return this.GetModelsBySQL<TextBookInfoModel>(strsql, null);
        }

        public void InsertTextBookInfo(List<TextBookInfoModel> lstBookInfo)
        {
            this.InsertAllData(lstBookInfo);
        }

        public void UpdateTextBookInfo(List<TextBookInfoModel> lstBookInfo)
        {
            this.InsertAllData(lstBookInfo);
        }

        /// <summary>
        /// Marks books as deleted with a soft flag instead of removing rows; GetAllTextBookInfo
        /// filters on DeleteFlag=0.
        /// </summary>
        public void DeleteTextBookInfo(List<string> lstBookID)
        {
            StringBuilder strSQL = new StringBuilder("Update textbook_info set DeleteFlag=1 where id IN(");
            List<DbParameter> lstparam = new List<DbParameter>();
            for (int i = 0; i < lstBookID.Count; i++)
            {
                // One numbered parameter per id, such as @Textbook_ID0,@Textbook_ID1, keeps values
                // out of the SQL text.
                strSQL.Append("@Textbook_ID" + i);
                strSQL.Append(",");
                lstparam.Add(new DbParameter("Textbook_ID" + i, lstBookID[i]));
            }
            // Turns the trailing comma into the closing parenthesis; an empty list gives "IN()",
            // which SQLite reads as matching nothing.
            if (strSQL[strSQL.Length - 1] == ',') strSQL[strSQL.Length - 1] = ')'; else strSQL.Append(')');
            SQLiteHelper.SqliteConn.GetMapping<TextBookInfoModel>(); // makes the table the SQL names on first use
            DBHelper dbhelper=new DBHelper();
            SQLiteModel sqlInf = dbhelper.GetSQLModel();
            sqlInf.SQLString = strSQL.ToString();
            sqlInf.Parameters = lstparam;
            int iRe = dbhelper.ExecuteNonQuery(sqlInf, null);
            return;
        }

        public string GetTextBookName(string bookid)
        {
            SQLiteHelper.SqliteConn.GetMapping<TextBookInfoModel>(); // makes the table the SQL names on first use
            DBHelper db = new DBHelper();
            string sql = "select t.name from textbook_info t where t.id=@Textbook_ID";
            List<DbParameter> lstparam = new List<DbParameter>() { new DbParameter("Textbook_ID", bookid) };
            SQLiteModel sqlInf = db.GetSQLModel();
            sqlInf.SQLString = sql;
            sqlInf.Parameters = lstparam;
            // The scalar is cast to string; a missing book gives no row, and the cast result
            // depends on what ExecuteScalar returns then.
            return (string)db.ExecuteScalar(sqlInf, null);
        }

        /// <summary>
        /// The stored books with these ids (deleted ones too).
        /// </summary>
        public List<TextBookInfoModel> GetModel(List<string> bookIds)
        {
            return SQLiteHelper.SqliteConn.Table<TextBookInfoModel>().ToList().Where(b => bookIds.Contains(b.Id)).ToList();
        }

        /// <summary>
        /// Stores the book, replacing a stored one with its id; true when a row was written.
        /// </summary>
        public bool Save(TextBookInfoModel book)
        {
            return SQLiteHelper.SqliteConn.InsertOrReplace(book) > 0;
        }

        public TextBookInfoModel GetTextBookInfo(string bookid)
        {
            return this.GetModel<TextBookInfoModel>((x1, o) => { return String.Compare(x1.Id, o.Id); }, x => { return x.Id == bookid; });
        }
    }
}
