using SELMELIO.LocalDB;
using lantevan.sdk.models;

namespace lantevan.sdk.dao
{
    /// <summary>
    /// 课程包导入记录: table package_import, one row per imported course package.
    /// </summary>
    public class PackageImportDataAccess
    {
        private static readonly PackageImportDataAccess mInstance = new PackageImportDataAccess();

        /// <summary>Removes the import records of a book, when its downloaded data is deleted.</summary>
        public static int Delete(string bookId)
        {
            return DataAccessExtensions.Delete<PackageImportRecord>(mInstance, x => x.BookId == bookId);
        }
    }
}
