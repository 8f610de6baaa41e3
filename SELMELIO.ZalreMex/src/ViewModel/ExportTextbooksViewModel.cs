/*
 * Lists a user's downloaded textbooks with their export sizes and exports a chosen book into one
 * encrypted package file. InitData loads and sizes the books, then hands each to AddDataCallBack,
 * and SetSelectInfo totals the checked ones. ExportBook copies the book's data and files into a
 * temporary folder named after the book ID under the data directory, zips that folder, deletes it,
 * encrypts the zip into destPath and deletes the zip. Along the way it reports progress through
 * SetProcessCallback and polls DoWorkerArgs.Cancel between steps. The two temporary paths are
 * cleared only after their files are deleted, so DeleteExportFiles can remove whatever a cancelled
 * or failed export left behind.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.PackPorts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class ExportTextbooksViewModel : BaseModel
    {
        /// <summary>
        /// Filled one book at a time through AddDataCallBack during InitData.
        /// </summary>
        private ObservableCollection<TextbookModel> mTextbookList;

        private int mCheckCount;

        private double mCheckedSumSize;

        private PackHelper mPackHelper;

        private ExportTbFiles mExportOper;

        /// <summary>
        /// Path of the intermediate zip file; set before the zip is written and emptied once it has
        /// been deleted.
        /// </summary>
        private string mZipFileTempPath;

        private readonly string tbPackExt; // 教材包扩展名
        /// <summary>
        /// Temporary folder holding the exported data; set before export starts and emptied after
        /// the folder is deleted.
        /// </summary>
        private string mExportTbTempPath;

        /// <summary>
        /// 获取或设置导出教材列表
        /// </summary>
        public ObservableCollection<TextbookModel> TextbookList
        {
            get { return this.mTextbookList; }
            set
            {
                this.mTextbookList = value;
                OnPropertyChanged(() => TextbookList);
            }
        }

        public int CheckedCount
        {
            get { return this.mCheckCount; }
            set
            {
                this.mCheckCount = value;
                OnPropertyChanged(() => CheckedCount);
            }
        }

        public double CheckedSumSize
        {
            get { return this.mCheckedSumSize; }
            set
            {
                this.mCheckedSumSize = value;
                OnPropertyChanged(() => CheckedSumSize);
            }
        }

        private AddData mAddDataCallBack;
        /// <summary>
        /// Invoked once per loaded book, after its SumSize has been set.
        /// </summary>
        public AddData AddDataCallBack
        {
            get { return mAddDataCallBack; }
            set { mAddDataCallBack = value; }
        }

        private DoWorkEventArgs mDoWorkerArgs;
        /// <summary>
        /// Its Cancel flag is polled between export steps; once it is set, the export returns false
        /// at the next check.
        /// </summary>
        public DoWorkEventArgs DoWorkerArgs
        {
            get { return mDoWorkerArgs; }
            set { mDoWorkerArgs = value; }
        }

        private SetProcess mSetProcessCallback;
        /// <summary>
        /// Receives progress percentages in rising order: 3, 6, 7, 9, 12, 15, the file-copy values
        /// up to 85, then 85, 95, 96, 98 and 100.
        /// </summary>
        public SetProcess SetProcessCallback
        {
            get { return mSetProcessCallback; }
            set { mSetProcessCallback = value; }
        }

        public ExportTextbooksViewModel()
        {
            mTextbookList = new ObservableCollection<TextbookModel>();
            mPackHelper = new PackHelper();
            mExportOper = new ExportTbFiles();
            // Extension of the final package; the intermediate archive uses "zip" instead.
            tbPackExt = "lantevan";
        }
        public void InitData(string userId)
        {
            // Runs on the window's load worker; the bound list is cleared on the UI thread, as
            // AddDataCallBack adds to it there.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => TextbookList.Clear()));
            // An empty userId or a null result leaves the list empty.
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }
            var tbList = new Data.TransferTextBookDataAccess().GetUserDownloadedTextbooks(userId);
            if (tbList == null)
            {
                return;
            }
            // Sizes are computed before the callback runs, so each book already carries its
            // SumSize when it is added.
            SetExportTbSumSize(tbList);
            foreach (var item in tbList)
            {
                AddDataCallBack?.Invoke(item);
            }
        }

        private void SetExportTbSumSize(IEnumerable<TextbookModel> enumTbMdls)
        {
            var packHelper = new PackCalculate();
            foreach (var item in enumTbMdls)
            {
                double kbSize = packHelper.GetExportTbSumSize(item.ID);
                // The value is divided by 1,048,576 and rounded to two decimals, e.g. 3,670,016
                // becomes 3.5.
                double sumSize = kbSize / (1024 * 1024);
                item.SumSize = Math.Round(sumSize, 2);
            }
        }
        public void SetSelectInfo()
        {
            // Recounted from IsChecked on every call, so it should be called again after any check
            // box changes.
            var enumValues = TextbookList.Where(o => o.IsChecked);
            if (enumValues == null)
            {
                CheckedCount = 0;
                CheckedSumSize = 0.0;
                return;
            }
            CheckedCount = enumValues.Count();
            CheckedSumSize = enumValues.Sum(o => o.SumSize);
        }

        public bool ExportBook(TextbookModel bookModel, string destPath)
        {
            if (bookModel == null || string.IsNullOrEmpty(bookModel.ID)
                || string.IsNullOrEmpty(destPath))
            {
                LogHelper.Instance.Error("【ExportBook】failed=>bookId or destPath is empty");
                return false;
            }
            bool bSucc = false;
            string sourcePath = UtilityHelper.GetDataDir();
            string fileName = bookModel.Name;
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = bookModel.ID;
            }
            else
            {
                // Every occurrence of 点读 is removed from the name; an empty name falls back to the
                // book ID.
                fileName = fileName.Replace("点读", string.Empty);
            }
            string zipFile = mPackHelper.CreatePackageName(fileName, "zip");
            mZipFileTempPath = Path.Combine(sourcePath, zipFile);
            // The temporary folder is named after the book ID, while the zip is named after the
            // cleaned book name.
            string tempFolder = Path.Combine(sourcePath, bookModel.ID);
            mExportTbTempPath = tempFolder;
            // 1、导出临时教材数据
            bSucc = ExportBookFilesInfo(bookModel.ID, tempFolder);
            // 85 is reported even when the data export failed; the packaging steps then run only
            // on success.
            SetProcessCallback?.Invoke(85);
            // 2、对临时目录下的数据文件进行打包并加密
            if (bSucc)
            {
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    // Leaves the temporary folder and paths set, for DeleteExportFiles to clean
                    // up.
                    return false; // 用户点击了取消按钮
                }
                mPackHelper.ZipDirectory(tempFolder, mZipFileTempPath);
                SetProcessCallback?.Invoke(95);
                // 3、删除临时教材文件夹
                ExplorerHelper.DeleteDir(mExportTbTempPath);
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false; // 用户点击了取消按钮
                }
                // Cleared only after the deletion, so DeleteExportFiles no longer looks for this
                // folder.
                mExportTbTempPath = string.Empty;
                SetProcessCallback?.Invoke(96);
                // 4、生成教材包文件
                string packageName = mPackHelper.CreatePackageName(fileName, tbPackExt);
                string exportPath = Path.Combine(destPath, packageName);
                // The encrypted file written to destPath is the export's actual output.
                mPackHelper.EncryptPackage(mZipFileTempPath, exportPath);
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false; // 用户点击了取消按钮
                }
                SetProcessCallback?.Invoke(98);
                // 5、删除临时教材包文件
                ExplorerHelper.DeleteFile(mZipFileTempPath);
                mZipFileTempPath = string.Empty;
                SetProcessCallback?.Invoke(100);
            }
            // Also false when ExportBookFilesInfo failed, in which case nothing is written to
            // destPath.
            return bSucc;
        }
        /// <summary>
        /// 导出书本数据和文件
        /// </summary>
        /// <param name="bookId">教材编号</param>
        /// <param name="filesPath">临时文件路径</param>
        /// <returns>导出成功返回true，否则返回false</returns>
        private bool ExportBookFilesInfo(string bookId, string filesPath)
        {
            // Deleting and then recreating the folder keeps files from an earlier export of the
            // same book out of the package.
            ExplorerHelper.DeleteDir(filesPath);   // 先删除
            ExplorerHelper.ConfirmPathExist(filesPath);
            // 1、导出教材状态数据
            if (!mExportOper.ExportBookStateInfo(bookId, filesPath))
            {
                return false;
            }
            SetProcessCallback?.Invoke(3);
            // 2、导出教材数据
            if (!mExportOper.ExportBookInfo(bookId, filesPath)
                || (DoWorkerArgs != null && DoWorkerArgs.Cancel)) // 用户点击了取消按钮
            {
                return false;
            }
            SetProcessCallback?.Invoke(6);
            // 3、导出教材目录
            if (!mExportOper.ExportTextbookCatalogInfo(bookId, filesPath)
                || (DoWorkerArgs != null && DoWorkerArgs.Cancel)) // 用户点击了取消按钮
            {
                return false;
            }
            SetProcessCallback?.Invoke(7);
            // 4、导出单元和内容数据
            if (!mExportOper.ExportChaptersInfo(bookId, filesPath))
            {
                return false;
            }
            SetProcessCallback?.Invoke(9);
            mExportOper.ExportChaptersDownloadInfo(bookId, filesPath);
            if (DoWorkerArgs != null && DoWorkerArgs.Cancel) // 用户点击了取消按钮
            {
                return false;
            }
            SetProcessCallback?.Invoke(12);
            // 5、导出资源文件数据
            mExportOper.ExportResourcesInfo(bookId, filesPath);
            if (DoWorkerArgs != null && DoWorkerArgs.Cancel) // 用户点击了取消按钮
            {
                return false;
            }
            SetProcessCallback?.Invoke(15);
            // 6、导出点读和指读文件
            return ExportBookFiles(bookId, filesPath, true);
        }

        /// <summary>
        /// 获取通用Common文件列表
        /// </summary>
        private List<string> GetCommonFiles()
        {
            string path = UtilityHelper.GetDataFolderPath(ApplicationConsts.DIR_COMMON);
            return ExplorerHelper.GetDirAllFiles(path, true);
        }
        /// <summary>
        /// 获取书目文件缩略图
        /// </summary>
        private List<string> GetBookThump(string bookId)
        {
            string path = UtilityHelper.GetDataFolderPath(ApplicationConsts.DIR_TEXT, bookId);
            return ExplorerHelper.GetDirAllFiles(path, true);
        }
        private List<string> GetBookFiles(string bookId)
        {
            // Looks for the book's PDF under the volumes folder first and falls back to the
            // external-books folder, so the list has zero or one entry.
            string pathSource = UtilityHelper.GetAesEncPath(ApplicationConsts.DIR_VOLUMES, bookId);
            List<string> files = new List<string>();
            string filePath = Path.Combine(pathSource, string.Format("{0}{1}", bookId, ApplicationConsts.PDF_SUFFIX));
            if (File.Exists(filePath))
            {
                files.Add(filePath);
            }
            else
            {
                string filePath2 = Path.Combine(UtilityHelper.GetAesEncPath(ApplicationConsts.DIR_EXTERNAL_BOOKS, bookId),
                    string.Format("{0}{1}", bookId, ApplicationConsts.PDF_SUFFIX));
                if (File.Exists(filePath2))
                {
                    files.Add(filePath2);
                }
            }
            return files;
        }
        /// <summary>
        /// 获取Flash资源
        /// </summary>
        private List<string> GetEmbeddedResources(string bookId)
        {
            string path = UtilityHelper.GetAesEncPath(ApplicationConsts.DIR_EMBEDDED, bookId);
            return ExplorerHelper.GetDirAllFiles(path, true);
        }
        /// <summary>
        /// 获取所有的导出资源
        /// </summary>
        private List<string> GetAllExportFiles(string bookId)
        {
            // Collects common files, thumbnails, the book PDF and embedded resources, in that
            // order.
            List<string> lst = new List<string>();
            lst.AddRange(GetCommonFiles());
            lst.AddRange(GetBookThump(bookId));
            lst.AddRange(GetBookFiles(bookId));
            lst.AddRange(GetEmbeddedResources(bookId));
            return lst;
        }
        private bool ExportBookFiles(string bookId, string destPath, bool isOverWrite = false)
        {
            try
            {
                if (string.IsNullOrEmpty(bookId) || string.IsNullOrEmpty(destPath))
                {
                    return false;
                }
                string workPath = UtilityHelper.GetDataDir();
                var lstFiles = GetAllExportFiles(bookId);
                int cnt = lstFiles.Count;
                int index = 0;
                foreach (string item in lstFiles)
                {
                    if (DoWorkerArgs != null && DoWorkerArgs.Cancel) // 用户点击了取消按钮
                    {
                        return false;
                    }
                    index++;
                    // Swapping the data-directory prefix for destPath keeps a file's relative
                    // folder layout under the temporary folder.
                    string newTempPath = Path.GetDirectoryName(item.Replace(workPath, destPath));
                    ExplorerHelper.CopyFile(item, newTempPath, isOverWrite);
                    // Example with 10 files: the first gives 1*85/10+15 = 23 and the ninth gives
                    // 91, which is capped at 85. With no files the loop never runs, so there is no
                    // division by zero.
                    int percent = index * 85 / cnt + 15;
                    if(percent > 85)
                    {
                        percent = 85;
                    }
                    SetProcessCallback?.Invoke(percent);
                }
            }
            catch (Exception err)
            {
                // Any exception during copying is logged and reported as false.
                LogHelper.Instance.Error("【ExportBookFiles】=>" + err.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// 删除导出过程中导出的数据文件
        /// </summary>
        /// <returns>删除成功或则文件不存在返回true</returns>
        public bool DeleteExportFiles()
        {
            // Returns true when both temporary items are already gone or were deleted, and false
            // only if an exception is thrown.
            bool isSucc = false;
            try
            {
                if (!string.IsNullOrEmpty(mExportTbTempPath) && Directory.Exists(mExportTbTempPath))
                {
                    ExplorerHelper.DeleteDir(mExportTbTempPath);
                }
                if (!string.IsNullOrEmpty(mZipFileTempPath) && File.Exists(mZipFileTempPath))
                {
                    ExplorerHelper.DeleteFile(mZipFileTempPath);
                }
                isSucc = true;
            }
            catch (Exception err)
            {
                LogHelper.Instance.Error("【DeleteExportFiles】=>" + err.Message);
            }
            return isSucc;
        }
    }
}
