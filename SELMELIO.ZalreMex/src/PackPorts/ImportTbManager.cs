/*
 * Runs a full textbook import on a background worker. It decrypts the package into a temporary
 * folder named after the book, unzips it, loads its JSON files into the database through
 * ImportTbFiles, copies the remaining content files into the data directory, and removes the
 * temporary folder. Progress goes to SetProcessValueCallBack as a percentage: 1 to 35 for
 * unpacking and database work, 35 to 99 while copying, and 100 at the end. Outcomes are written to
 * DoWorkerArg.Result as a message key or true. Cancellation is checked between steps; a cancel
 * seen in ImportBook itself returns with the temporary folder still in place, which
 * DeleteImportFiles can remove.
 */
using System;
using System.IO;
using System.ComponentModel;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.PackPorts
{
    /// <summary>
    /// 下载教材zip包信息处理方法
    /// </summary>
    public class ImportTbManager
    {

        #region 私有字段

        private PackHelper mPackHelper = null;
        private ImportTbFiles mImportOper = null;//导入教材文件类
        /// <summary>
        /// Temporary extraction folder of the last ImportBook call, removed by DeleteImportFiles.
        /// It stays null until ImportBook gets past its input check.
        /// </summary>
        private string mImportPath;
        /// <summary>
        /// Optional. When null, cancellation is never observed and no result is recorded.
        /// </summary>
        private System.ComponentModel.DoWorkEventArgs mDoWorkerArg = null;
        private SetProcessValue mSetProcessValueCallBack = null;
        /// <summary>
        /// Invoked without a null check when the book was imported before, so it must be set before
        /// re-importing a book.
        /// </summary>
        private ShowQuestionMessgae mShowQuestionMessageCallBack = null;
        #endregion 私有字段

        #region 公共属性

        /// <summary>
        /// 获取或设置阻止线程的参数
        /// </summary>
        public DoWorkEventArgs DoWorkerArg
        {
            get { return mDoWorkerArg; }
            set { mDoWorkerArg = value; }
        }

        /// <summary>
        /// 获取或设置进度代理
        /// </summary>
        public SetProcessValue SetProcessValueCallBack
        {
            get { return mSetProcessValueCallBack; }
            set { mSetProcessValueCallBack = value; }
        }
        /// <summary>
        /// 获取或设置提示信息代理
        /// </summary>
        public ShowQuestionMessgae ShowQuestionMessgaeCallBack
        {
            get { return mShowQuestionMessageCallBack; }
            set { mShowQuestionMessageCallBack = value; }
        }
        #endregion 公共属性

        #region 公共方法

        /// <summary>
        /// 构造方法中初始化变量和其他类实例
        /// </summary>
        public ImportTbManager()
            : base()
        {
            mImportOper = new ImportTbFiles();
            mPackHelper = new PackHelper();
        }

        /// <summary>
        /// 导入一本教材；可能是下载的，或者从外部拷贝的
        /// </summary>
        public void ImportBook(string packageFullName)
        {
            // An empty or missing path records the broken-file key and returns before any progress
            // is reported.
            if (string.IsNullOrEmpty(packageFullName) || !File.Exists(packageFullName))
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = "ExportFail_File_BrokenMsg";
                }
                return;
            }

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(1);

            // The book id is the part of the file name before the first underscore, e.g.
            // "abc_12.ppe" gives "abc". A name with no underscore gives the whole name without its
            // extension.
            string bookId = Path.GetFileNameWithoutExtension(packageFullName).Split('_')[0];
            // A name with nothing before the first underscore ("_x.ppe") works in a folder named
            // after the whole file, never in the data directory itself.
            if (bookId.Trim().Length == 0)
            {
                bookId = Path.GetFileName(packageFullName);
            }
            string fileName = mPackHelper.CreatePackageName(bookId,
                "ImportTextBook_File_Temp");
            // The temporary folder sits directly under the data directory, the same directory
            // ImportBookFiles later copies content into. For example, data dir D:\data and id abc
            // give D:\data\abc.
            string packagePath = Path.Combine(UtilityHelper.GetDataDir(), bookId);
            this.mImportPath = packagePath;


            // The package is decrypted into this temporary zip inside packagePath. The folder is
            // therefore cleared first, which removes leftovers of an earlier run for the same book
            // before anything is written.
            string zipFullName = Path.Combine(packagePath, fileName);

            //清除文件夹
            ExplorerHelper.DeleteDir(packagePath);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(2);

            //解密文件
            mPackHelper.DecryptPackage(packageFullName, zipFullName);

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(5);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            //解压zip
            mPackHelper.UnZipFile(zipFullName, packagePath);

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(25);
            
            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            //删除临时文件
            ExplorerHelper.DeleteFile(zipFullName);

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(26);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            //导入文件数据信息
            ImportBookFilesInfo(packagePath);

            // This runs even when ImportBookFilesInfo returned early after recording a failure or
            // seeing a cancel. The temporary folder is still removed and progress still reaches
            // 100 in those cases.
            ExplorerHelper.DeleteDir(packagePath);

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(100);
        }



        /// <summary>
        /// 导入文件中的记录信息；
        /// 出现相同导入时，提示是否覆盖
        /// </summary>
        /// <param name="basePath"></param>
        private void ImportBookFilesInfo(string basePath)
        {
            bool isDone = false;
            string bookStateFile = Path.Combine(basePath, mPackHelper.BookStateJson);
            // The id of the user signed in now; the package's owner id from InitData must equal
            // it.
            string curUserId = CommonParamter.Instance.CurrentUserId;
            isDone = mImportOper.InitData(bookStateFile);
         

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            // InitData returns false only when the book-state file is absent, which is reported
            // with the not-exists key.
            if (!isDone)
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = "ExportFail_File_NotExistsMsg";
                }
                return;
            }
            // This is an ordinal string comparison, so a package exported by another user is
            // rejected before any database change.
            if (curUserId != mImportOper.UserId)
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = "ExportFail_UserIdErrorMsg";
                }
                return;
            }

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            // A transfer-textbook row for this user and book means the book was imported before.
            // Declining the overwrite sets Result to true rather than a message key and leaves the
            // database untouched.
            if (mImportOper.IsImportExists(curUserId, mImportOper.TextBookId))
            {
                if (!this.ShowQuestionMessgaeCallBack("Teacher_ConfirmCoverImportMsg"))
                {
                    if (this.DoWorkerArg != null)
                    {
                        this.DoWorkerArg.Result = true;
                    }
                    return;
                }
            }

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }
            // Each import below relies on UserId and TextBookId set by InitData above. Their flags
            // are collected and judged together at the end, so a failed step does not stop the
            // later ones.
            bool bookStateOk = mImportOper.ImportBookStateInfo(bookStateFile);


            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(30);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            string bookFile = Path.Combine(basePath, mPackHelper.BookJson);
            bool bookOk = mImportOper.ImportBookInfo(bookFile);


            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(31);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            string chaptersFile = Path.Combine(basePath, mPackHelper.ChaptersJson);
            bool chaptersOk = mImportOper.ImportChaptersInfo(chaptersFile);


            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(32);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            string chaptersStateFile = Path.Combine(basePath, mPackHelper.ChaptersStateJson);
            bool chaptersStateOk = mImportOper.ImportChaptersDownloadInfo(chaptersStateFile);


            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(33);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            string lstTbCatalogAnnotFile = Path.Combine(basePath, mPackHelper.TextbookCatalogAnnotsJson);
            // The catalog import's result is not kept, so a catalog failure does not block the
            // file copy.
            mImportOper.ImportTextbookCatalogInfo(lstTbCatalogAnnotFile);

            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(34);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            string resourcesFile = Path.Combine(basePath, mPackHelper.ResourcesJson);
            bool resourcesOk = mImportOper.ImportResourcesInfo(resourcesFile);


            if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(35);

            if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
            {
                return;
            }

            // Content files are copied only when all five tracked imports succeed. Database
            // changes made by the imports that did succeed stay in place either way.
            if (bookStateOk && bookOk && chaptersOk && chaptersStateOk && resourcesOk)
            {
                ImportBookFiles(basePath, true);
            }
            else
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = "ExportFail_File_BrokenMsg";
                }
            }
        }



        /// <summary>
        /// 导出文件到标准位置；覆盖的方式
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="isOverWrite"></param>
        private void ImportBookFiles(string srcPath, bool isOverWrite = true)
        {
            if (!Directory.Exists(srcPath))
            {
                return;
            }
            string dataPath = UtilityHelper.GetDataDir();
            // count includes the JSON data files skipped below. Their index still advances, but
            // they report no progress.
            var lstFileFullName = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
            int count = lstFileFullName.Length;
            int index = 0;
            foreach (var item in lstFileFullName)
            {
                if (this.DoWorkerArg != null && this.DoWorkerArg.Cancel)
                {
                    return;
                }

                index++;

                string fileName = Path.GetFileName(item);
                // Skips the six data files already loaded into the database; names are compared
                // case-insensitively under the current culture.
                if (fileName.Equals(mPackHelper.BookStateJson, StringComparison.CurrentCultureIgnoreCase) ||
                    fileName.Equals(mPackHelper.BookJson, StringComparison.CurrentCultureIgnoreCase) ||
                    fileName.Equals(mPackHelper.ChaptersStateJson, StringComparison.CurrentCultureIgnoreCase) ||
                    fileName.Equals(mPackHelper.ChaptersJson, StringComparison.CurrentCultureIgnoreCase) ||
                    fileName.Equals(mPackHelper.ResourcesJson, StringComparison.CurrentCultureIgnoreCase) ||
                    fileName.Equals(mPackHelper.UserResourcesJson, StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                //不需要动态创建文件夹，因为源目录和目标目录文件目录结构完成相同
                //即targetFileName目录一定存在
                string targetFileName = item.Replace(srcPath, dataPath);
                // Replace swaps the temporary-folder prefix for the data directory and drops the
                // book-id level. For example, with srcPath D:\data\abc, the file
                // D:\data\abc\res\a.pdf becomes D:\data\res\a.pdf. CopyFile receives that file's
                // folder, not its full target name.
                string targetPath = Path.GetDirectoryName(targetFileName);
                ExplorerHelper.CopyFile(item, targetPath, isOverWrite);

                // Maps copying onto 35 to 99. With 4 files, indexes 1 to 4 give 51, 67, 83 and
                // 100, and the last is capped at 99 so that only ImportBook reports 100.
                int val = (int)(index * 65.0 / count) + 35;
                if (val > 99)
                {
                    val = 99;
                }
                if (this.SetProcessValueCallBack != null) this.SetProcessValueCallBack(val);
            }
        }

        #endregion 公共方法

        #region 新添加方法


        /// <summary>
        /// 删除uncompress文件下的内容
        /// </summary>
        /// <returns></returns>
        public bool DeleteImportFiles()
        {
            // Returns true when the folder was removed or did not exist, including before any
            // ImportBook call while the path is still null. Only a logged exception gives false.
            bool result = false;
            try
            {
                //文件夹存在则删除
                if (Directory.Exists(mImportPath))
                {
                    ExplorerHelper.DeleteDir(mImportPath);
                }
                result = true;
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error("PackAndTransfer_DeleteImportTbFileErrorMsg" + ex.ToString());
            }
            return result;
        }
        #endregion
    }
}
