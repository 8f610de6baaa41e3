/*
 * Static helpers for local file handling and for building web-server addresses. URLs are formed by
 * joining ConfigHelper.WebServerUrl with fixed path fragments and, for the page URLs, a numeric
 * index. File work covers listing, copying, deleting, sizing, unzipping and text read/write on
 * local disk. The only shared state is static: a base path seeded from the application directory,
 * and a settable local photo file name. Many file helpers catch their own exceptions and report
 * through a bool, an empty value or a LogHelper entry, while others such as DelDirFiles,
 * GetChildFiles and SelectFolderPath let exceptions reach the caller.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace SELMELIO.ZalreMex.Common
{
    public class ExplorerHelper
    {       
        /// <summary>
        /// Root path exposed through BasePath. The static constructor seeds it, and any assignment
        /// to BasePath replaces it for the whole process.
        /// </summary>
        private static string mBasePath;        

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ExplorerHelper()
        {
            // BaseDirectory is the folder the application was started from, so BasePath has a
            // usable value before anything sets it.
            mBasePath = AppDomain.CurrentDomain.BaseDirectory;//设置获取当前默认根路径
        }       

        #region 【 公用静态变量 】
        private static readonly string mPubCloudDir = "公共云盘";
        private static readonly string mMyCloudDir = "我的云盘";
        private static readonly string mUsersDir = "users";
        private static readonly string mPackFdfDir = "FDF";
        private static readonly string mUserPath = "user";
        private static readonly string mIndexPath = "web";
        private static readonly string mModel = "site";
        private static readonly string mResUser = "用户";
        /// <summary>
        /// Query prefix for the web entry page; the page constants below are appended to it as the
        /// s= value, e.g. 10 gives "index.php?s=10".
        /// </summary>
        private static readonly string mIndexMode = "index.php?s=";
        private static readonly int mPersonalData = 0;//个人化数据
        private static readonly int mMyHomePage = 3;//主页
        private static readonly int mMyResources = 4;//我的资源
        private static readonly int mMyTextbooks = 5;//我的教材
        private static readonly int mMyFriends = 7;//我的好友
        private static readonly int mMyMessages = 8;//业务消息
        private static readonly int mPlantformFirstPage = 10;//首页
        private static readonly int mResourcesCenter = 11;//资源中心
        private static readonly int mTextbooksCenter = 12;//教材中心
        private static readonly string mLogout = "loginout.html";
        private static readonly string mUserSettings = "user/settings/";
        private static readonly string mEditPsw = "editpsw.html";
        private static readonly string mEditPhone = "editphone.html";
        private static readonly string mInsideFrame = "resource/browse/visitpage/";
        private static readonly string mInsideSubcribeFrame = "studyplan/browse/checkjoinpage/";
        private static readonly string mNoticeMsg = "message/sysmsg/noticedetail";
        private static readonly string mUserSession = "user/bindlogin/isexpire";
        private static readonly string mThumbName = "thumb.jpg";
        /// <summary>
        /// Ends with '?', so GetCountOpenTimesUrl can append its key=... query pairs directly.
        /// </summary>
        private static readonly string mCountFunc = "resplatform/statis/addresstimes?";
        private static readonly string mResPreviewPath = @"Template/Prepare/index.html";
        /// <summary>
        /// Template with three placeholders ({0} device id, {1} file name, {2} extension) that
        /// CreateRequestAliyunUrl fills through string.Format.
        /// </summary>
        private static readonly string mOssUrlSignature = "aliyunapi/api/get_upload_url?dev_id={0}&file_name={1}&extNm={2}";




        /// <summary>
        /// 获取
        /// </summary>
        public static string PackFdfDir
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ExplorerHelper.mPackFdfDir; }
        }
        /// <summary>
        /// 获取设置资源文件的根路径
        /// </summary>
        public static string BasePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ExplorerHelper.mBasePath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ExplorerHelper.mBasePath = value;
            }
        }
        /// <summary>
        /// Returns the template still unformatted; its placeholders are filled later by
        /// CreateRequestAliyunUrl.
        /// </summary>
        public static string OssUrlSignature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, mOssUrlSignature); }
        }

        public static string PlantformFirstPageUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(ConfigHelper.WebServerUrl, string.Format("{0}/{1}{2}", mIndexPath, mIndexMode, mPlantformFirstPage));
            }
        }
        public static string ResourcesCenterUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, string.Format("{0}/{1}{2}", mIndexPath, mIndexMode, mResourcesCenter)); }
        }

        public static string TextbooksCenterUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, string.Format("{0}/{1}{2}", mIndexPath, mIndexMode, mTextbooksCenter)); }
        }
       
        //退出登录网址
        public static string LogoutUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, mUserPath, mLogout); }
        }
        //修改密码
        public static string EditPswUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, mIndexPath, mUserSettings) + mEditPsw; }
        }
        //个人中心-修改手机号码
        public static string EditPhoneUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, mIndexPath, mUserSettings) + mEditPhone; }
        }
        public static string ResPreviewPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mResPreviewPath;
            }
        }
        public static string InsideFrameUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(ConfigHelper.WebServerUrl, mInsideFrame); }
        }
        /// <summary>
        /// 保存Cef下载生成本地图片文件全名称
        /// </summary>
        private static string bfs;
        /// <summary>
        /// 保存Cef下载生成本地图片文件全名称
        /// </summary>
        public static string LocalPhotoFullName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ExplorerHelper.bfs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ExplorerHelper.bfs = value; }
        }
        #endregion

        #region 辅助工作函数实现

        /// <summary>
        /// 删除指定目录中的文件夹
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DelDirFiles(string strFolderPath)
        {
            // A missing folder is a silent no-op rather than an error.
            if (!Directory.Exists(strFolderPath))
            {
                return;
            }
            DirectoryInfo dir = new DirectoryInfo(strFolderPath);
            // Only files directly in this folder are removed; subfolders and their contents are
            // left in place.
            FileInfo[] files = dir.GetFiles("*.*");//获取目录下（不包含子目录）的文件
            if (files == null || files.Length == 0)
            {//目录下没有文件
                return;
            }
            foreach (FileInfo file in files)
            {
                // Resetting attributes to Normal clears ReadOnly first, since deleting a read-only
                // file throws; any other failure propagates to the caller.
                file.Attributes = FileAttributes.Normal;//设置文件为normal，并删除。
                file.Delete();
            }
        }
        /// <summary>
        /// 获取统计点击访问量地址
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCountOpenTimesUrl(string id, string userId, string type, int num)
        {
            // Example: id "a1", userId "u2", type "res", num 1 gives
            // ".../resplatform/statis/addresstimes?key=a1&userId=u2&type=res&num=1".
            return string.Format(Path.Combine(ConfigHelper.WebServerUrl, mCountFunc) + "key={0}&userId={1}&type={2}&num={3}", id, userId, type, num);
        }
        /// <summary>
        /// 指定文件夹下获取文件名称列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetChildFiles(string parentDirPath, bool isFullName = false)
        {
            List<string> files = new List<string>();
            // Trim is called on the argument, so a null path throws here; a folder that doesn't
            // exist yields an empty list.
            DirectoryInfo parentDir = new DirectoryInfo(parentDirPath.Trim());
            if (parentDir.Exists)
            {
                FileInfo[] fileInfos = parentDir.GetFiles();
                if (files != null)
                {
                    // Only top-level files are listed; isFullName chooses between the full path
                    // and the bare name.
                    foreach (var file in fileInfos)
                    {
                        if (isFullName)
                        {
                            files.Add(file.FullName);
                        }
                        else
                        {
                            files.Add(file.Name);
                        }
                    }
                }
            }
            return files;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetDirAllFiles(string parentDirPath, bool isFullName = false)
        {
            // Recursive, depth-first: this folder's files come first, then each subfolder's files
            // in GetDirectories order. With bare names, "a.txt" in the root and "sub/a.txt" both
            // appear as "a.txt", so pass isFullName to tell them apart.
            List<string> listFiles = new List<string>();
            DirectoryInfo parentDir = new DirectoryInfo(parentDirPath.Trim());
            if (parentDir.Exists)
            {
                FileInfo[] fileInfos = parentDir.GetFiles();
                if (listFiles != null)
                {
                    foreach (var file in fileInfos)
                    {
                        if (isFullName)
                        {
                            listFiles.Add(file.FullName);
                        }
                        else
                        {
                            listFiles.Add(file.Name);
                        }
                    }
                }
                DirectoryInfo[] dirInfos = parentDir.GetDirectories();
                foreach (var dir in dirInfos)
                {
                    // Each recursive call returns its own new list, which is appended to this
                    // level's list.
                    listFiles.AddRange(GetDirAllFiles(dir.FullName, isFullName));
                }
            }
            return listFiles;
        }
        /// <summary>
        /// 解压指定的压缩文件到指定的目录下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnZip(string zipFullName, string destFilesPath)
        {
            // Extraction itself is done by ZipHelper; this only forwards both paths.
            ZipHelper zipHelper = new ZipHelper();
            zipHelper.UnZipFile(zipFullName, destFilesPath);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SelectFolderPath(string dirPath)
        {
            // A WinForms modal dialog, so it must be shown from a thread that can host one (STA).
            System.Windows.Forms.FolderBrowserDialog openFileDialog = new System.Windows.Forms.FolderBrowserDialog();
            string dirName = dirPath.Trim();
            if (!string.IsNullOrEmpty(dirName))
            {
                openFileDialog.SelectedPath = dirName;
            }
            // On cancel the trimmed input path is returned unchanged, so the caller cannot tell a
            // cancel from re-picking the same folder.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dirName = openFileDialog.SelectedPath;
            }
            return dirName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileExt(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            // Extension includes the leading dot and only the last one counts, e.g. "a.tar.gz"
            // gives ".gz"; a name without a dot gives an empty string.
            return file.Extension;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileName(string fileFullName)
        {
            FileInfo file = new FileInfo(fileFullName);
            return file.Name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateWebUrlByIndex(int pageIndex)
        {
            // General form of the fixed page URL properties, accepting any page index such as the
            // constants mMyHomePage or mMyResources.
            return Path.Combine(ConfigHelper.WebServerUrl, string.Format("{0}/{1}{2}", mIndexPath, mIndexMode, pageIndex));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateWebSrvUrlByDev(DeviceModel dev)
        {
            string url = string.Empty;
            // StartsWith("http") also matches "https", so any absolute http or https RootUrl is
            // returned as-is.
            if (dev.RootUrl.StartsWith("http") || dev.RootUrl.StartsWith("Https"))
            {
                url = dev.RootUrl;
            }
            else
            {
                url = "http://" + dev.Host + ":" + dev.Port + dev.RootUrl;
            }
            return url;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateAliyunWebSrvUrl(DeviceModel dev)
        {
            return "http://" + dev.Bucket + "." + dev.EndPoint;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateRequestAliyunUrl(string devId, string fileName, string signType)
        {
            // string.Format fills the template's {0}, {1} and {2} with devId, fileName and
            // signType; the appended bucket and endpoint pairs take their values from those same
            // arguments at index 1 and 2.
            return string.Format(OssUrlSignature + "&bucket={1}&endpoint={2}", devId, fileName, signType);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AliyunOssModel CreateAliYunOssModel(DeviceModel dev)
        {
            // Copies the four connection fields, including the secret, from the device record into
            // a new model.
            return new AliyunOssModel()
            {
                Endpoint = dev.EndPoint,
                AccessKeyId = dev.AccessKeyId,
                AccessKeySecret = dev.AccessKeySecret,
                BucketName = dev.Bucket
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UploadUrlResultModel GetAliyunUploadUrl(string reqUrl)
        {
            HttpHelper httpHelper = new HttpHelper();
            // The response body is passed straight to the JSON deserializer; what either helper
            // does on a failed request or bad JSON is decided inside HttpHelper and JsonHelper.
            string responseJsonData = httpHelper.HttpGet(reqUrl);
            JsonHelper jsonHelper = new JsonHelper();
            var urlModel = jsonHelper.JsonsDeserialize<UploadUrlResultModel>(responseJsonData);
            return urlModel;
        }
        /// <summary>
        /// 检查指定的地址是否存在，如果不存在则创建目录
        /// </summary>
        /// <param name="path">指定的路径</param>
        /// <returns>返回是否存在</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConfirmPathExist(string path)
        {
            bool isExist = true;
            try
            {
                // Trim runs inside the try, so a null or invalid path ends in the catch and
                // returns false instead of throwing.
                DirectoryInfo dir = new DirectoryInfo(path.Trim());
                if (!dir.Exists)
                {
                    dir.Create();
                }
            }
            catch (Exception)
            {
                // True means the folder existed or was created; false means the check or the
                // creation threw.
                isExist = false;
            }
            return isExist;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDir(string dirPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(dirPath);
                if (dir.Exists)
                {
                    // Deletes the folder and everything under it; a missing folder is a no-op.
                    dir.Delete(true);
                }
            }
            catch (Exception exp)
            {
                //记录日志到本地文件
                LogHelper.Instance.Error("[ExplorerHelper.DeleteDir]:" + exp.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteFile(string fileFullName)
        {
            try
            {
                FileInfo file = new FileInfo(fileFullName);
                if (file.Exists)
                {
                    // Attributes.ToString() lists set flags such as "ReadOnly, Archive", so the
                    // text search detects the read-only flag; assigning Normal then clears every
                    // attribute so Delete can proceed.
                    if (file.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
                    file.Delete();
                }
            }
            catch (Exception exp)
            {
                //记录日志到本地文件
                LogHelper.Instance.Error("[ExplorerHelper.DeleteFile]:" + exp.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CopyFolder(string sourcePath, string targetPath, bool isOverride = false)
        {
            bool havedCopy = true;
            try
            {
                DirectoryInfo sourceDir = new DirectoryInfo(sourcePath);
                // A missing source folder copies nothing and still returns true.
                if (sourceDir.Exists)
                {
                    DirectoryInfo targetDir = new DirectoryInfo(targetPath);
                    if (!targetDir.Exists)
                    {
                        targetDir.Create();
                    }
                    FileInfo[] sourceFiles = sourceDir.GetFiles();
                    foreach (var sourceFile in sourceFiles)
                    {
                        string dest = Path.Combine(targetPath, sourceFile.Name);
                        // With isOverride false an existing target file makes CopyTo throw, which
                        // stops the copy at this point and returns false.
                        sourceFile.CopyTo(dest, isOverride);
                    }
                    DirectoryInfo[] sourceDirs = sourceDir.GetDirectories();
                    foreach (var dirInfo in sourceDirs)
                    {
                        string childSrcPath = Path.Combine(sourcePath, dirInfo.Name);
                        string childDestPath = Path.Combine(targetPath, dirInfo.Name);
                        // Subfolders are copied recursively with the same overwrite flag, creating
                        // each target subfolder as needed.
                        CopyFolder(childSrcPath, childDestPath, isOverride);
                    }
                }
            }
            catch (Exception)
            {
                havedCopy = false;
            }
            return havedCopy;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CopyFile(string srcFile, string destPath, bool isOverWrite)
        {
            bool result = true;
            try
            {
                //如果文件存在才拷贝
                if (File.Exists(srcFile))
                {
                    //如果目标路径不存在，则创建
                    if (!Directory.Exists(destPath))
                    {
                        Directory.CreateDirectory(destPath);
                    }
                    //取出文件名称
                    string fileName = Path.GetFileName(srcFile);
                    //构建目标文件名
                    string destFile = Path.Combine(destPath, fileName);
                    //如果覆盖则删除已经存在的
                    if (isOverWrite)
                    {
                        // Deleting the existing target first goes through DeleteFile, which clears
                        // a read-only flag that would otherwise make the overwriting copy fail.
                        ExplorerHelper.DeleteFile(destFile);
                    }
                    //拷贝
                    File.Copy(srcFile, destFile, isOverWrite);
                }
            }
            catch (Exception exp)
            {
                result = false;
                LogHelper.Instance.Error("CopyFile 操作异常:" + srcFile + "->" + exp.Message);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long CalculateDirSize(string dirPath)
        {
            // Byte total over every file in the tree; a missing folder yields 0.
            long rootPathSize = 0;
            try
            {
                if (Directory.Exists(dirPath))
                {
                    DirectoryInfo parentDir = new DirectoryInfo(dirPath);
                    FileInfo[] files = parentDir.GetFiles();
                    foreach (var file in files)
                    {
                        rootPathSize += file.Length;
                    }
                    DirectoryInfo[] childDirs = parentDir.GetDirectories();
                    foreach (var childDir in childDirs)
                    {
                        // Each subfolder is summed by a recursive call that catches its own errors
                        // and returns whatever it counted up to that point.
                        rootPathSize += CalculateDirSize(childDir.FullName);
                    }
                }
            }
            catch (Exception exp)
            {
                // After an error the sum collected so far is still returned, so the size may be
                // partial.
                LogHelper.Instance.Error("CalculateDirSize Error:" + dirPath + "->" + exp.Message);
            }
            return rootPathSize;
        }
        /// <summary>
        /// 保存内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SaveContentToFile(string strContent, string fileFullName)
        {
            bool result = false;
            try
            {
                FileInfo fileinfo = new FileInfo(fileFullName);
                //删除已经存在的文件
                if (fileinfo.Exists)
                {
                    // An existing file is removed before writing, so the old content is gone even
                    // if the later write fails.
                    fileinfo.Delete();
                }
                //创建路径
                DirectoryInfo dirinfo = fileinfo.Directory;
                if (!dirinfo.Exists)
                {
                    // Missing parent folders are created, so the target path need not exist
                    // beforehand.
                    dirinfo.Create();
                }
                //创建文件>写入内容>清空缓存>关闭文件
                StreamWriter write = fileinfo.CreateText();
                write.Write(strContent);
                write.Flush();
                write.Close();
                result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("文件保存失败，" + ex.Message);
            }
            return result;
        }
        /// <summary>
        /// 获取指定文件的内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetContentFromFile(string fileFullName)
        {
            var strContent = string.Empty;
            try
            {
                //创建文件信息
                FileInfo fileinfo = new FileInfo(fileFullName);
                //文件存在才读取
                if (fileinfo.Exists)
                {
                    // OpenText reads the file as UTF-8.
                    StreamReader read = fileinfo.OpenText();
                    strContent = read.ReadToEnd();
                    read.Close();
                }
            }
            catch (Exception ex)
            {
                // A missing file, a read error and an empty file all yield an empty string, so
                // callers cannot tell them apart by the result.
                strContent = string.Empty;
                LogHelper.Instance.Error("读取文件失败，" + ex.Message);
            }
            return strContent;
        }
        #endregion
    }
}
