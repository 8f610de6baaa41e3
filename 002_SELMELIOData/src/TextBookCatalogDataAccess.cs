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
            this.Update(catalogannotmodel, x => { return x.Textbook_ID == catalogannotmodel.Textbook_ID && x.CatalogID == catalogannotmodel.CatalogID; });
        }

        /// <summary>
        /// Replaces all annotations of one textbook: existing rows are deleted first so stale
        /// entries do not survive. Every item is expected to share the first item's Textbook_ID,
        /// and an empty list throws on the index.
        /// </summary>
        public void InsertTextbookCatalogAnnots(List<TextbookCatalogModel> lstCatalogannotmodel)
        {
            DBHelper dbhelper = new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            // The delete runs before the insert; reversing the order would wipe the rows just
            // written.
            sqlmodel.SQLString = @"delete from TextbookCatalogModel where Textbook_ID=@Textbook_ID";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("Textbook_ID", lstCatalogannotmodel[0].Textbook_ID) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            this.InsertAllData(lstCatalogannotmodel);
        }

        public void UpdateTextbookCatalogAnnotsInfo(TextbookCatalogModel catalogannotmodel)
        {
            this.Update(catalogannotmodel, x => { return x.Textbook_ID == catalogannotmodel.Textbook_ID && x.CatalogID == catalogannotmodel.CatalogID; });
        }

        public List<TextbookCatalogModel> GetTextbookCatalogAnnotsInfoByTextbookId(string tbid)
        {
            // Results are ordered by Annot_Sign_ID using an ordinal-insensitive culture compare.
            return this.GetModels<TextbookCatalogModel>((x1, o) => { return String.Compare(x1.Annot_Sign_ID, o.Annot_Sign_ID); }, x => { return x.Textbook_ID == tbid; });
        }

        public void DeleteTextbookCatalogAnnotsInfoByTextbookId(string tbId)
        {
            this.Delete(x => x.Textbook_ID == tbId);
        }
    }
}
