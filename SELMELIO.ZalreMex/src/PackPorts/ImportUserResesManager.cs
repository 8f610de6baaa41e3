/*
 * Imports a user's resources for one textbook from an encrypted .pkg package, usually from a
 * background worker. ImportBookUserRes decrypts the package into a folder under the data directory
 * and unzips it there. ImportBookUserResesFiles checks that the package's state file matches the
 * current user and book. It then passes numbered page files to ImportPagesFDF and resource records
 * to ImportUserResourcesInfo, which copies the files into the user's folders and rewrites the
 * database rows. Cancellation is polled through DoWorkerArg between steps, and errors are reported
 * as text in its Result. Progress, page import, questions and resource updates all go through
 * optional delegate properties that the caller sets beforehand.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.CalveNix;
    using SELMELIO.ZalreMex.Common;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using SELMELIO.ZaldeNix;

    public class ImportUserResesManager
    {
        private PackHelper mPackHelper;
        private ImportUserResesFiles mImportUserResesOper;
        /// <summary>
        /// Set by ImportBookUserRes before anything is extracted, so DeleteImportFiles can still
        /// remove the working folder after a cancelled or failed import.
        /// </summary>
        private string mImportPath;
        private UserResourceDataAccess mUserResDA;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportUserResesManager()
        {
            this.mUserResDA = new UserResourceDataAccess();
            this.mImportUserResesOper = new ImportUserResesFiles();
            this.mPackHelper = new PackHelper();
        }

        /// <summary>
        /// Returns true when the folder is gone afterwards, including when it never existed or no
        /// import has run, since Directory.Exists(null) is false; returns false only when deletion
        /// throws, and logs the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteImportFiles()
        {
            bool isDeleted = false;
            try
            {
                if (Directory.Exists(this.mImportPath))
                {
                    ExplorerHelper.DeleteDir(this.mImportPath);
                }
                isDeleted = true;
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("DeleteImportPack:" + exception.Message);
            }
            return isDeleted;
        }

        /// <summary>
        /// Progress goes 1, 2, 5, 25, 30, then 30–95 inside the file import, then 100. Every
        /// cancellation return leaves the extracted folder on disk for DeleteImportFiles to remove.
        /// A package rejected by the checks still reaches the final delete and 100, so callers must
        /// read DoWorkerArg.Result to tell success from failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportBookUserRes(string packageFullName, string currentBookID, string strCurUserID)
        {
            // A missing or empty path only sets Result; no progress is reported, and nothing is
            // thrown.
            if (string.IsNullOrEmpty(packageFullName) || !File.Exists(packageFullName))
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = string.Format("错误代码:{0}", 0x4bf8);
                }
            }
            else
            {
                if (this.SetProcessValueCallBack != null)
                {
                    this.SetProcessValueCallBack(1);
                }
                // Everything before the first underscore names the working folder; for example,
                // "Math_v2.pkg" gives "Math".
                string bookName = Path.GetFileNameWithoutExtension(packageFullName).Split(new char[] { '_' })[0];
                // A name with nothing before the first underscore ("_x.pkg") works in a folder
                // named after the whole file, never in the data directory itself.
                if (bookName.Trim().Length == 0)
                {
                    bookName = Path.GetFileName(packageFullName);
                }
                // The decrypted copy is named like "Math_ebook_<yyyyMMddHHmmss>.pkg" and placed
                // inside the working folder.
                string packageName = this.mPackHelper.CreatePackageName(bookName, ".pkg");
                string path = Path.Combine(UtilityHelper.GetDataDir(), bookName);
                this.mImportPath = path;
                string packageFullPath = Path.Combine(path, packageName);
                if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                {
                    return;
                }
                else
                {
                    if (this.SetProcessValueCallBack != null)
                    {
                        this.SetProcessValueCallBack(2);
                    }
                    // Clears the folder left by any earlier import of the same book, so old files
                    // cannot be found by the later recursive file search.
                    ExplorerHelper.DeleteDir(path);
                    if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                    {
                        return;
                    }
                    else
                    {
                        this.mPackHelper.DecryptPackage(packageFullName, packageFullPath);
                        if (this.SetProcessValueCallBack != null)
                        {
                            this.SetProcessValueCallBack(5);
                        }
                        if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                        {
                            return;
                        }
                        else
                        {
                            // The zip contents land beside the decrypted file in the same folder.
                            this.mPackHelper.UnZipFile(packageFullPath, path);
                            if (this.SetProcessValueCallBack != null)
                            {
                                this.SetProcessValueCallBack(0x19);
                            }
                            if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                            {
                                return;
                            }
                            else
                            {
                                // Removes the intermediate decrypted archive once it has been
                                // unzipped; only the extracted files are needed afterwards.
                                ExplorerHelper.DeleteFile(packageFullPath);
                                if (this.SetProcessValueCallBack != null)
                                {
                                    this.SetProcessValueCallBack(30);
                                }
                                if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                                {
                                    return;
                                }
                                else
                                {
                                    // The working folder is deleted right after this returns,
                                    // whether the import succeeded, was rejected or was cancelled
                                    // partway.
                                    this.ImportBookUserResesFiles(path, currentBookID, strCurUserID);
                                    ExplorerHelper.DeleteDir(path);
                                    if (this.SetProcessValueCallBack != null)
                                    {
                                        this.SetProcessValueCallBack(100);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: state file readable, then same user, then same book.
        /// The first one that fails writes its error code to Result and stops, so no pages or
        /// resources are imported from a package meant for another user or book.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImportBookUserResesFiles(string basePath, string strCurBookId, string strCurUserID)
        {
            bool isStateRead;
            string packageJsonFullPath = Path.Combine(basePath, this.mPackHelper.BookStateJson);
            isStateRead = this.mImportUserResesOper.InitData(packageJsonFullPath);
            // Cancellation is tested before the read result, so a cancelled run writes no error
            // text.
            if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
            {
                return;
            }
            else if (!isStateRead)
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = string.Format("错误代码:{0}", 0xfe88);
                }
            }
            else if (strCurUserID != this.mImportUserResesOper.SrcUserId)
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = string.Format("错误代码:{0}", 0xff88);
                }
            }
            else if (this.mImportUserResesOper.TextBookId != strCurBookId)
            {
                if (this.DoWorkerArg != null)
                {
                    this.DoWorkerArg.Result = string.Format("错误代码:{0}", 0xffa6);
                }
            }
            else
            {
                // Page files are imported before the resource list is read, so pages stay imported
                // even if the resource step fails later.
                System.Collections.Generic.List<string> lstPagePdf = this.mImportUserResesOper.GetPageFdfFiles(basePath);
                this.ImportPagesFDF(lstPagePdf);
                if (this.SetProcessValueCallBack != null)
                {
                    this.SetProcessValueCallBack(40);
                }
                string packageUserResesJsonFullName = Path.Combine(basePath, this.mPackHelper.UserResourcesJson);
                UserResourceModelList packUserResList = this.mImportUserResesOper.GetPackUserResourcesInfo(packageUserResesJsonFullName);
                // A missing or empty resource list ends the import after the pages, and progress
                // stays at 40.
                if ((packUserResList != null) && (packUserResList.Count > 0))
                {
                    bool bDelResFile = false;
                    System.Collections.Generic.List<UserResourceModel> existUserResList = this.mImportUserResesOper.GetExistUserResources(packUserResList);
                    // The question is asked only when a handler is set. Without one, resources
                    // that already exist stay in the list and are imported over the local copies.
                    if (((existUserResList != null) && (existUserResList.Count > 0)) && (this.ShowQuestionMessgaeCallBack != null))
                    {
                        bDelResFile = this.ShowQuestionMessgaeCallBack("本地已经存在该资源, 是否要捐出该文件?");
                        if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                        {
                            return;
                        }
                        // Answering no drops the already-present resources from the package list,
                        // so only new ones are imported; answering yes keeps them, and they
                        // replace the local records.
                        if (!bDelResFile)
                        {
                            foreach (UserResourceModel item in existUserResList)
                            {
                                packUserResList.Remove(item);
                                if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                                {
                                    return;
                                }
                            }
                        }
                    }
                    if (this.SetProcessValueCallBack != null)
                    {
                        this.SetProcessValueCallBack(0x2d);
                    }
                    // Receives the filtered list; its entries have their FullPath rewritten in
                    // place.
                    this.ImportUserResourcesInfo(packUserResList, strCurUserID, basePath);
                    if (this.SetProcessValueCallBack != null)
                    {
                        this.SetProcessValueCallBack(0x5f);
                    }
                }
            }
        }

        /// <summary>
        /// Only files that exist and whose name without extension parses as an integer reach
        /// ImportFDFCallBack. For example, "12.fdf" is passed as page 12, and "cover.fdf" is
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImportPagesFDF(System.Collections.Generic.List<string> lstPagePdf)
        {
            if ((lstPagePdf != null) && (lstPagePdf.Count != 0))
            {
                // Progress rises by one per page and is held at 40. With 15 pages it reports 31 to
                // 40, then 40 for the last five.
                int progress = 30;
                for (int i = 0; i < lstPagePdf.Count; i++)
                {
                    if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                    {
                        return;
                    }
                    else
                    {
                        progress++;
                        if (progress > 40)
                        {
                            progress = 40;
                        }
                        if (this.SetProcessValueCallBack != null)
                        {
                            this.SetProcessValueCallBack(progress);
                        }
                        string srcPdfFullPath = lstPagePdf[i];
                        int pageNum = 0;
                        string fullPageName = Path.GetFileNameWithoutExtension(srcPdfFullPath);
                        if (File.Exists(srcPdfFullPath) && int.TryParse(fullPageName, out pageNum))
                        {
                            if (this.ImportFDFCallBack != null)
                            {
                                this.ImportFDFCallBack(pageNum, srcPdfFullPath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty user id imports nothing and reports no error. Progress starts at 45, rises by
        /// one per resource and is capped at 95.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImportUserResourcesInfo(System.Collections.Generic.IEnumerable<UserResourceModel> lstUserRes, string strCurUserID, string srcPath)
        {
            if (!string.IsNullOrEmpty(strCurUserID))
            {
                int progress = 0x2d;
                foreach (UserResourceModel model in lstUserRes)
                {
                    // Only the file name of the package's recorded path is kept; the folder part
                    // is replaced by the current user's folder.
                    string fileName = Path.GetFileName(PathHelper.GetConvertPath(model.FullPath));
                    string resUserAesEncFolder = string.Empty;
                    // A non-empty EcryType sends the file to the user's AES-encrypted folder;
                    // otherwise it goes to the user's plain resource folder.
                    if (!string.IsNullOrEmpty(model.EcryType))
                    {
                        resUserAesEncFolder = UtilityHelper.GetResUserAesEncFolder(strCurUserID);
                    }
                    else
                    {
                        resUserAesEncFolder = UtilityHelper.GetResUserFolder(strCurUserID);
                    }
                    model.FullPath = Path.Combine(resUserAesEncFolder, fileName);
                    // Searches the whole extracted tree for the file name, and the first match is
                    // the one copied. Two files with the same name in different sub-folders
                    // resolve to the first one found.
                    string[] files = Directory.GetFiles(srcPath, fileName, SearchOption.AllDirectories);
                    // A missing file stops the whole loop. Resources handled before it stay copied
                    // and in the database, and the ones after it are not processed.
                    if ((files == null) || (files.Length == 0))
                    {
                        if (this.DoWorkerArg != null)
                        {
                            this.DoWorkerArg.Result = string.Format("错误代码:{0}", 0x4bf8);
                        }
                        LogHelper.Instance.Error(string.Format("ImportUserResourcesInfo错误:没有找到{0}资源文件！", fileName));
                        return;
                    }
                    string directoryName = PathHelper.GetResDirPathByFullPath(model.FullPath);
                    ExplorerHelper.CopyFile(files[0], directoryName, true);
                    // Deleting by ID before inserting replaces any existing row for the same
                    // resource instead of adding a duplicate.
                    this.mUserResDA.TrueDelUserResources(model.ID);
                    this.mUserResDA.InsertUserResurce(model);
                    if (this.SetUserResLocalInfoCallBack != null)
                    {
                        this.SetUserResLocalInfoCallBack(model, true);
                    }
                    if (this.AddUserResCallBack != null)
                    {
                        this.AddUserResCallBack(model, true);
                    }
                    progress++;
                    if (progress > 0x5f)
                    {
                        progress = 0x5f;
                    }
                    if (this.SetProcessValueCallBack != null)
                    {
                        this.SetProcessValueCallBack(progress);
                    }
                    // Cancellation is checked only after a resource has been fully copied, stored
                    // and announced, so no item is left half-imported.
                    if ((this.DoWorkerArg != null) && this.DoWorkerArg.Cancel)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The worker arguments are polled for Cancel between steps and receive formatted error
        /// text in Result; when null, cancellation and error reporting are skipped.
        /// </summary>
        public DoWorkEventArgs DoWorkerArg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Receives progress values from 0 to 100; every call site checks for null, so it is
        /// optional.
        /// </summary>
        public SetProcessValue SetProcessValueCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Called with a page number and the full path of that page's file.
        /// </summary>
        public ImportFDF ImportFDFCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Its bool answer decides whether resources that already exist locally are imported again.
        /// </summary>
        public ShowQuestionMessgae ShowQuestionMessgaeCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Called after each resource row has been inserted.
        /// </summary>
        public AddUserRes AddUserResCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public SetUserResLocalInfo SetUserResLocalInfoCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
