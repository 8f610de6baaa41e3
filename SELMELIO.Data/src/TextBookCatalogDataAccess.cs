using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;


namespace SELMELIO.Data
{
    public class TextBookCatalogDataAccess
    {
        public void InsertTextbookCatalogAnnotsInfo(TextbookCatalogModel catalogannotmodel)
        {
            this.Update(catalogannotmodel, x => { return x.TbId == catalogannotmodel.TbId && x.Id == catalogannotmodel.Id; });
        }

        /// <summary>
        /// Replaces all annotations of one textbook: existing rows are deleted first so stale
        /// entries do not survive. Every item is expected to share the first item's TbId,
        /// and an empty list throws on the index.
        /// </summary>
        public void InsertTextbookCatalogAnnots(List<TextbookCatalogModel> lstCatalogannotmodel)
        {
            SQLiteHelper.SqliteConn.GetMapping<TextbookCatalogModel>(); // makes the table the SQL names on first use
            DBHelper dbhelper = new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            // The delete runs before the insert; reversing the order would wipe the rows just
            // written.
            sqlmodel.SQLString = @"delete from textbook_catalog where tb_id=@Textbook_ID";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("Textbook_ID", lstCatalogannotmodel[0].TbId) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            this.InsertAllData(lstCatalogannotmodel);
        }

        public void UpdateTextbookCatalogAnnotsInfo(TextbookCatalogModel catalogannotmodel)
        {
            this.Update(catalogannotmodel, x => { return x.TbId == catalogannotmodel.TbId && x.Id == catalogannotmodel.Id; });
        }

        public List<TextbookCatalogModel> GetTextbookCatalogAnnotsInfoByTextbookId(string tbid)
        {
            // Results are ordered by Id using a culture compare.
            return this.GetModels<TextbookCatalogModel>((x1, o) => { return String.Compare(x1.Id, o.Id); }, x => { return x.TbId == tbid; });
        }

        public void DeleteTextbookCatalogAnnotsInfoByTextbookId(string tbId)
        {
            this.Delete<TextbookCatalogModel>(x => x.TbId == tbId);
        }
    }
}
