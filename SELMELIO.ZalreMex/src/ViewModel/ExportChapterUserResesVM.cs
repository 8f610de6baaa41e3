/*
 * A view model that lets a user pick chapters of one textbook and exports that user's resources
 * for those chapters into an encrypted package. SetChapterList loads the chapters, puts the root
 * chapters in LstParentChapters and links each child to its parent. After the UI toggles
 * IsChecked, ChapterCheckBoxClick refreshes the selected count and size, and the GetChecked
 * methods turn the flat chapter list into IDs and page numbers. ExportBookUserReses then fills a
 * working folder with book state, per-page FDF files and resource copies, zips it and encrypts the
 * zip into the destination. It reports progress and polls cancellation between steps.
 * DeleteExportUserResFiles removes the folder and zip that an interrupted run leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.Logs;
using System.IO;
using System.ComponentModel;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using SELMELIO.ZalreMex.PackPorts;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    ///     导出考题选择章节界面
    /// </summary>
    public class ExportChapterUserResesVM : BaseModel
    {
        #region 私有字段

        /// <summary>
        /// Extension of the final encrypted package, set to ".pru" in the constructor.
        /// </summary>
        private readonly string userResesPackExt;

        /// <summary>
        /// Path of the intermediate zip in the data directory; kept so DeleteExportUserResFiles can
        /// remove it after an export stops early.
        /// </summary>
        private string mZipFile;

        private int mSelectCount;

        /// <summary>
        /// Total size of the selected chapters' resources in megabytes, rounded to two decimals.
        /// </summary>
        private double mSelectedSize;

        private string mTextBookID;

        private string mTBName;

        /// <summary>
        /// Working folder of the last export, which is the data directory plus the textbook ID.
        /// </summary>
        private string mExportUserResesPath;

        /// <summary>
        /// Flat list of every chapter of the current textbook, children included; all checked-state
        /// queries read this list, not the root collection.
        /// </summary>
        private ChaptersModelList mChapterList;

        /// <summary>
        /// Holds only root chapters; deeper chapters are reached through the parent links set by
        /// ForeachPropertyNode.
        /// </summary>
        private ObservableCollection<ChaptersModel> mLstParentChapters;

        /// <summary>
        ///     用户资源访问接口
        /// </summary>
        private UserResourceDataAccess mUserResDA;

        /// <summary>
        ///     教材访问接口
        /// </summary>
        private TextbooksDataAccess mTbDA;

        /// <summary>
        ///     加密解密帮助类
        /// </summary>
        private PackHelper mPackHelper;

        /// <summary>
        /// 教材试卷相关导出
        /// </summary>
        private ExportTbFiles mExportTbOper;

        /// <summary>
        /// Resources of the current textbook and user, loaded on first need by ChapterCheckBoxClick
        /// and reused afterwards.
        /// </summary>
        private UserResourceModelList mUserResList;

        #endregion 私有字段

        #region 公共属性

        /// <summary>
        /// Cancellation is polled through this between export steps; while it is null, an export
        /// never stops early.
        /// </summary>
        public DoWorkEventArgs DoWorkerArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Writes the FDF for one page index to a file path; if it is null, ExportingPagesFDF
        /// returns false and the whole export fails.
        /// </summary>
        public ExportFDFByIndex ExportFDFByIndexCallBack
        {
            get;
            set;
        }

        /// <summary>
        /// Receives percentages in rising order: 10, 20, 30, up to 75 while files are copied, then
        /// 90, 95, 98 and 100.
        /// </summary>
        public SetProcess SetProcessCallback { get; set; }

        public string TextBookID
        {
            get { return mTextBookID; }
            set { mTextBookID = value; }
        }

        public string TBName
        {
            get { return mTBName; }
            set { mTBName = value; }
        }

        /// <summary>
        ///     选择试题数量
        /// </summary>
        public int SelectCount
        {
            get { return mSelectCount; }
            set
            {
                mSelectCount = value;
                OnPropertyChanged(() => SelectCount);
            }
        }

        public double SelectedSize
        {
            get { return mSelectedSize; }
            set
            {
                mSelectedSize = value;
                OnPropertyChanged(() => SelectedSize);
            }
        }

        public ObservableCollection<ChaptersModel> LstParentChapters
        {
            get { return mLstParentChapters; }
            set
            {
                mLstParentChapters = value;
                OnPropertyChanged(() => LstParentChapters);
            }
        }

        #endregion 公共属性

        #region 私有方法

        /// <summary>
        ///     依据教材ID获取教材章节列表
        /// </summary>
        /// <param name="strTbId"></param>
        private void SetChaptersByTbId(string strTbId)
        {
            // An empty ID only clears the flat list and leaves the root collection as it is.
            if (string.IsNullOrEmpty(strTbId))
            {
                mChapterList?.Clear();
                return;
            }
            var chapterDa = new ChaptersDataAccess();
            // The root collection is cleared before the empty-result check, so a textbook with no
            // chapters shows an empty tree.
            mChapterList = chapterDa.GetChaptersByTbId(strTbId);
            LstParentChapters.Clear();
            if (mChapterList == null || mChapterList.Count == 0)
            {
                return;
            }
            foreach (ChaptersModel model in mChapterList)
            {
                // A chapter counts as a root when its parent ID is empty or equals the fixed ID in
                // this condition.
                if (string.IsNullOrEmpty(model.PId) || model.PId == "{00000000-0000-0000-0000-000000000000}")
                {
                    // Roots are appended to the collection, which was cleared above for this
                    // textbook.
                    LstParentChapters.Add(model);
                    //设置父章节与子章节的关系
                    ForeachPropertyNode(mChapterList, model);
                }
            }
        }

        /// <summary>
        ///     循环计算章节的父子关系
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        private void ForeachPropertyNode(ChaptersModelList list, ChaptersModel node)
        {
            if (list == null || node == null)
            {
                return;
            }
            // Each call scans the whole list for direct children and recurses into them, so every
            // chapter below a root gets its ParentChapter set, at the cost of one full scan per
            // node.
            List<ChaptersModel> children = list.Where(x => x.PId == node.ID).ToList();
            if (children.Count >= 0)
            {
                foreach (ChaptersModel child in children)
                {
                    child.ParentChapter = node;
                    ForeachPropertyNode(list, child);
                }
            }
        }

        #endregion 私有方法

        #region 公共方法

        public void SetChapterList(string tbId)
        {
            if (string.IsNullOrEmpty(tbId))
            {
                mChapterList.Clear();
                return;
            }
            // The ID is stored before loading because ChapterCheckBoxClick and the export read
            // TextBookID later.
            mTextBookID = tbId;
            SetChaptersByTbId(tbId);
        }

        /// <summary>
        ///     获取选中章节的ID
        /// </summary>
        /// <returns></returns>
        public List<string> GetCheckedChaptersIDs()
        {
            List<string> lstIds = new List<string>();
            // Parents and children are checked independently, so a checked parent and a checked
            // child each add their own ID.
            IEnumerable<ChaptersModel> checkedChapters = mChapterList.Where(o => o.IsChecked == true);
            if (checkedChapters != null)
            {
                foreach (ChaptersModel chapter in checkedChapters)
                {
                    lstIds.Add(chapter.ID);
                }
            }
            return lstIds;
        }

        /// <summary>
        ///     获取选中章节包含的页码
        /// </summary>
        /// <returns></returns>
        public List<int> GetCheckedPageNums()
        {
            List<int> lstPageNums = new List<int>();
            IEnumerable<ChaptersModel> checkedChapters = mChapterList.Where(o => o.IsChecked == true);
            if (checkedChapters != null)
            {
                foreach (ChaptersModel chapter in checkedChapters)
                {
                    int startIndex = 0;
                    int endIndex = 0;
                    // Chapters whose bounds are not integers are skipped. For example, chapters
                    // 3–5 and 5–6 give pages 3, 4, 5, 6 in first-seen order, and a start above the
                    // end adds nothing.
                    if (int.TryParse(chapter.StartIndex, out startIndex) && int.TryParse(chapter.EndIndex, out endIndex))
                    {
                        for (int pageNum = startIndex; pageNum <= endIndex; pageNum++)
                        {
                            if (!lstPageNums.Contains(pageNum))
                            {
                                lstPageNums.Add(pageNum);
                            }
                        }
                    }
                }
            }
            return lstPageNums;
        }

        public void ChapterCheckBoxClick()
        {
            IEnumerable<ChaptersModel> checkedP = mChapterList.Where(o => o.IsChecked == true);
            if (checkedP != null)
            {
                // Updating SelectCount and SelectedSize raises property-changed notifications, so
                // the UI refreshes from these assignments.
                SelectCount = checkedP.Count();
                if (SelectCount == 0)
                {
                    SelectedSize = 0;
                    return;
                }
                // Loaded for the current TextBookID and the logged-in user; later clicks reuse
                // this list.
                if (mUserResList == null)
                {
                    mUserResList = mUserResDA.GetAllUserResourcesByTbIdAndUserID(TextBookID,
                        CommonParamter.Instance.LoginUserId);
                }
                if (mUserResList == null || mUserResList.Count == 0)
                {
                    // When chapters are checked but the user has no resources, 0.01 is shown
                    // instead of 0.
                    SelectedSize = 0.01;
                    return;
                }
                List<string> lstSelectId = checkedP.Select(o => o.ID).ToList();
                // Sums FileSize of resources whose OriTreeCode matches a checked chapter ID and
                // converts bytes to MB. For example, 1,572,864 bytes gives 1.5. Checked chapters
                // with no matching resources give 0.
                var tempSize = mUserResList.Where(o => lstSelectId.Contains(o.OriTreeCode))?.Sum(o => o.FileSize) * 1.0 /
                               (1024.0 * 1024.0);
                SelectedSize = tempSize.HasValue ? Math.Round((double)tempSize, 2) : 0.01;
            }
            else
            {
                SelectCount = 0;
                SelectedSize = 0;
            }
        }

        /// <summary>
        ///     获取服务端用户资源
        /// </summary>
        /// <param name="lstChapterId"></param>
        /// <returns></returns>
        public List<UserResourceModel> GetCloudUserRes(List<string> lstChapterId)
        {
            // Empty or null input returns null, not an empty list.
            if (lstChapterId == null || lstChapterId.Count == 0)
            {
                return null;
            }
            string uriFormat =
                "userres/export?rid={0}";
            // The chapter IDs go comma-separated into the rid parameter, so IDs a and b give
            // "userres/export?rid=a,b".
            string strRIds = string.Join(",", lstChapterId);
            uriFormat = string.Format(uriFormat, strRIds);
            string jsonData = WebRequestHelper.HttpGetRequest(uriFormat);
            UserResourceJsonModel lstUserResModel = JsonConvert.DeserializeObject<UserResourceJsonModel>(jsonData);
            if (lstUserResModel == null)
            {
                return null;
            }
            // A response that deserializes to null returns null, but a response whose Result is
            // not "ok" throws.
            if (lstUserResModel.Result != "ok")
            {
                throw new Exception("获取用户资源失败");
            }
            return lstUserResModel.UserResourcesList;
        }

        /// <summary>
        ///     获取用户选择导出的资源
        /// </summary>
        public List<UserResourceModel> GetExportUserReses(string userID, string bookId, List<string> lstChapterID)
        {
            List<UserResourceModel> lstExportUserRes = new List<UserResourceModel>();
            // Reads the local store, not the server. Results are grouped in the order of
            // lstChapterID, so a chapter ID listed twice adds its resources twice.
            UserResourceModelList lstLocalUserRes = mUserResDA.GetAllUserResourcesByTbIdAndUserID(bookId, userID);
            if (lstLocalUserRes != null && lstLocalUserRes.Count > 0)
            {
                foreach (string chapterId in lstChapterID)
                {
                    IEnumerable<UserResourceModel> lstSelectRes = lstLocalUserRes.Where(o => o.OriTreeCode == chapterId);
                    if (lstSelectRes != null)
                    {
                        lstExportUserRes.AddRange(lstSelectRes);
                    }
                }
            }
            return lstExportUserRes;
        }

        /// <summary>
        /// 执行导出教材的资源
        /// </summary>
        /// <param name="destPath"></param>
        public bool ExportBookUserReses(string destPath, List<UserResourceModel> lstExportUserRes, List<int> lstCheckedPageIndex)
        {
            // TextBookID must already be set, normally through SetChapterList, or nothing is
            // exported.
            if (String.IsNullOrEmpty(TextBookID) || string.IsNullOrEmpty(destPath))
            {
                return false;
            }
            // 获取教材名称
            string filePackageName = TextBookInfoDataHelper.GetTextBookName(TextBookID);
            if (string.IsNullOrEmpty(filePackageName))
            {
                filePackageName = TextBookID;
            }
            else
            {
                // Every "书" character is removed. The ".pdf" name then serves as the base for both
                // the zip name and the final package name.
                filePackageName = filePackageName.Replace("书", string.Empty);
            }
            filePackageName += ".pdf";

            //生成加密文件包名称
            string strDataDir = UtilityHelper.GetDataDir();
            string filePath = mPackHelper.CreatePackageName(filePackageName, ".zip");
            mZipFile = Path.Combine(strDataDir, filePath);
            //生成导出文件夹
            string strTempPath = Path.Combine(strDataDir, TextBookID);
            this.mExportUserResesPath = strTempPath;
            //先删除文件夹
            ExplorerHelper.DeleteDir(strTempPath);
            // Steps run in a fixed order: state info, page FDFs, resource files, zip, delete
            // folder, encrypt, delete zip. A cancellation between steps returns false and leaves
            // intermediate files for DeleteExportUserResFiles.
            bool result = mExportTbOper.ExportBookStateInfo(TextBookID, strTempPath);
            SetProcessCallback?.Invoke(10);
            if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
            {
                return false;
            }
            if (!result)
            {
                return false;
            }
            //导出选中页面的fdf文件
            result = ExportingPagesFDF(strTempPath, lstCheckedPageIndex);
            SetProcessCallback?.Invoke(20);
            if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
            {
                return false;
            }
            if (!result)
            {
                return false;
            }
            //如果有资源就导出资源
            if (lstExportUserRes != null && lstExportUserRes.Count > 0)
            {
                result = ExportBookUserResesFiles(TextBookID, strTempPath, lstExportUserRes);
            }
            SetProcessCallback?.Invoke(75);
            if (result)
            {
                // The zip must exist before the working folder is deleted, because the encrypted
                // package is produced from the zip, not the folder.
                mPackHelper.ZipDirectory(strTempPath, mZipFile);
                SetProcessCallback?.Invoke(90);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
                ExplorerHelper.DeleteDir(strTempPath);
                SetProcessCallback?.Invoke(95);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
                string packageName = mPackHelper.CreatePackageName(filePackageName, userResesPackExt);
                string targetPath = Path.Combine(destPath, packageName);
                mPackHelper.EncryptPackage(mZipFile, targetPath);
                SetProcessCallback?.Invoke(98);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
                ExplorerHelper.DeleteFile(mZipFile);
                SetProcessCallback?.Invoke(100);
            }
            return result;
        }

        /// <summary>
        /// 导出试题页面
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="lstCheckedPageIndex"></param>
        /// <returns></returns>
        private bool ExportingPagesFDF(string dirPath, List<int> lstCheckedPageIndex)
        {
            if (ExportFDFByIndexCallBack == null)
            {
                return false;
            }
            // FDFs go in the ExplorerHelper.PackFdfDir subfolder, named by page number, so page 12
            // becomes "12.fdf".
            string packFdfDir = Path.Combine(dirPath, ExplorerHelper.PackFdfDir);
            if (!Directory.Exists(packFdfDir))
            {
                Directory.CreateDirectory(packFdfDir);
            }
            foreach (int checkedPageIndex in lstCheckedPageIndex)
            {
                string fdfName = checkedPageIndex + ".fdf";
                string filePath = Path.Combine(packFdfDir, fdfName);
                ExportFDFByIndexCallBack(checkedPageIndex, filePath);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 导出用户资源文件
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="filesPath"></param>
        /// <param name="lstExportUserRes"></param>
        /// <returns></returns>
        private bool ExportBookUserResesFiles(string bookId, string filesPath, List<UserResourceModel> lstExportUserRes)
        {
            try
            {
                //先核实存储的目录是否存在
                ExplorerHelper.ConfirmPathExist(filesPath);
                // Resource metadata is written before any file is copied. Any exception in either
                // step is logged and reported as false rather than thrown.
                mExportTbOper.ExportUserResesInfo(filesPath, lstExportUserRes);
                SetProcessCallback?.Invoke(30);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
                // 开始导出文件
                ExportBookUserResesFiles(filesPath, lstExportUserRes);
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导出用户资源失败" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 导出用户资源文件
        /// </summary>
        private void ExportBookUserResesFiles(string destPath, List<UserResourceModel> lstExportUserRes, bool isOverWrite = true)
        {
            if (string.IsNullOrEmpty(destPath) || lstExportUserRes == null || lstExportUserRes.Count < 1)
            {
                return;
            }
            // Source paths are expected to lie under this data directory; that prefix is swapped
            // for the export folder when building targets.
            string dataDir = UtilityHelper.GetDataDir();
            int totalCount = lstExportUserRes.Count;
            int curIndex = 0;
            int parientValue = 30;
            foreach (var model in lstExportUserRes)
            {
                //判断用户是否关闭了
                if (DoWorkerArgs != null && DoWorkerArgs.Cancel)
                {
                    return;
                }
                // Resources with an empty path are not copied, but they still count toward
                // curIndex, so progress keeps its pace.
                curIndex++;
                string fullPath = (model.FullPath).GetConvertPath();
                if (!string.IsNullOrEmpty(fullPath))
                {
                    // Keeps each file's subfolder layout relative to the data directory. For
                    // example, dataDir\Res\a.png is copied into exportDir\Res.
                    string strTargePath = Path.GetDirectoryName(fullPath.Replace(dataDir, destPath));
                    ExplorerHelper.CopyFile(fullPath, strTargePath, isOverWrite);
                    // Progress is 30 plus the share done as a percentage, capped at 75. With 4
                    // files it goes 55, then 75, 75, 75. With 200 files the first file computes 30
                    // and is bumped to 31.
                    int progress = parientValue + (int)((curIndex * 100) / totalCount);
                    if (progress <= parientValue)
                    {
                        progress++;
                    }
                    if (progress > 75)
                    {
                        progress = 75;
                    }
                    SetProcessCallback?.Invoke(progress);
                }
            }
        }

        /// <summary>
        /// Removes the working folder and zip recorded by the last export. Before any export both
        /// paths are null, and Exists returns false for null, so nothing is deleted. The method
        /// returns false only if deletion throws.
        /// </summary>
        public bool DeleteExportUserResFiles()
        {
            bool result = false;
            try
            {
                //删除文件夹
                if (Directory.Exists(mExportUserResesPath))
                {
                    ExplorerHelper.DeleteDir(mExportUserResesPath);
                }
                //删除压缩文件
                if (File.Exists(mZipFile))
                {
                    ExplorerHelper.DeleteFile(mZipFile);
                }
                result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("清除导出文件失败" + ex.Message);
            }
            return result;
        }

        #endregion 公共方法

        /// <summary>
        /// The collections are created here so that SetChaptersByTbId can clear LstParentChapters,
        /// and the checked-chapter queries can run before any textbook is loaded.
        /// </summary>
        public ExportChapterUserResesVM()
        {
            userResesPackExt = ".pru";
            mChapterList = new ChaptersModelList();
            mLstParentChapters = new ObservableCollection<ChaptersModel>();
            mUserResDA = new UserResourceDataAccess();
            mTbDA = new TextbooksDataAccess();
            mPackHelper = new PackHelper();
            this.mExportTbOper = new ExportTbFiles();
        }
    }
}
