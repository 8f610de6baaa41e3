using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.Common
{
    /// <summary>
    /// Imports one package of a book's user data (备课数据包) for the current book and user: a
    /// protected zip holding BOOKSTATE (the book and user it was made for), USERRESOURCES (the
    /// user's resources), their files, and FDF\&lt;page&gt;.fdf (the pages' annotations). Errors go
    /// back as a formatted code in DoWorkerArg.Result, progress goes to SetProcessValueCallBack on
    /// a 0 to 100 scale, and a cancel is read from DoWorkerArg.Cancel between steps. Every
    /// callback is optional.
    /// </summary>
    public class ImportUserResesManager
    {
        public const string BookStateJson = "BOOKSTATE";
        public const string UserResourcesJson = "USERRESOURCES";
        public const string PackFdfDir = "FDF";

        private readonly UserResourceDataAccess mUserResDA = new UserResourceDataAccess();
        private string mImportPath;

        public DoWorkEventArgs DoWorkerArg { get; set; }

        public SetProcessValue SetProcessValueCallBack { get; set; }

        public ImportFDF ImportFDFCallBack { get; set; }

        public ShowQuestionMessgae ShowQuestionMessgaeCallBack { get; set; }

        public AddUserRes AddUserResCallBack { get; set; }

        public SetUserResLocalInfo SetUserResLocalInfoCallBack { get; set; }

        private bool IsCancel => DoWorkerArg != null && DoWorkerArg.Cancel;

        /// <summary>
        /// Removes the working folder of the last import: true when it is gone or never was,
        /// false (logged) when it can't be deleted.
        /// </summary>
        public bool DeleteImportFiles()
        {
            try
            {
                if (!string.IsNullOrEmpty(mImportPath) && Directory.Exists(mImportPath))
                {
                    Directory.Delete(mImportPath, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("DeleteImportPack:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Decrypts the package into a working folder named after the book (the file name up to
        /// the first underscore) under Data, unpacks it and imports it. A cancelled run leaves the
        /// working folder for DeleteImportFiles.
        /// </summary>
        public void ImportBookUserRes(string packageFullName, string currentBookID, string strCurUserID)
        {
            if (string.IsNullOrEmpty(packageFullName) || !File.Exists(packageFullName))
            {
                SetError(0x4bf8);
                return;
            }
            SetProgress(1);
            string bookName = Path.GetFileNameWithoutExtension(packageFullName).Split('_')[0];
            string path = Path.Combine(SdkConstants.SdkDirectory, "Data", bookName);
            mImportPath = path;
            string decrypted = Path.Combine(path, bookName + "_ebook_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pkg");
            if (IsCancel)
            {
                return;
            }
            SetProgress(2);
            // Anything left by an earlier import of the same book goes first, so no stale file is
            // taken for one of this package's.
            DeleteImportFiles();
            if (IsCancel)
            {
                return;
            }
            new EncryptorHelper().FileDecrypt(packageFullName, decrypted);
            SetProgress(5);
            if (IsCancel)
            {
                return;
            }
            DotZipHelper.Decompression(decrypted, path, true);
            SetProgress(25);
            if (IsCancel)
            {
                return;
            }
            File.Delete(decrypted);
            SetProgress(30);
            if (IsCancel)
            {
                return;
            }
            ImportBookUserResesFiles(path, currentBookID, strCurUserID);
            DeleteImportFiles();
            SetProgress(100);
        }

        /// <summary>
        /// The package must be the current user's, of the current book: the codes are, in order,
        /// an unreadable book state, another user, another book. Page annotations come first (up
        /// to 40), then the resources (45 to 95).
        /// </summary>
        private void ImportBookUserResesFiles(string basePath, string strCurBookId, string strCurUserID)
        {
            TransferTextbookModel bookState = ReadJson<TransferTextbookModel>(Path.Combine(basePath, BookStateJson));
            if (IsCancel)
            {
                return;
            }
            if (bookState == null)
            {
                SetError(0xfe88);
                return;
            }
            if (strCurUserID != bookState.UserID)
            {
                SetError(0xff88);
                return;
            }
            if (bookState.TextBookId != strCurBookId)
            {
                SetError(0xffa6);
                return;
            }

            var fdfDir = Path.Combine(basePath, PackFdfDir);
            ImportPagesFDF(Directory.Exists(fdfDir) ? Directory.GetFiles(fdfDir, "*", SearchOption.AllDirectories).ToList() : new List<string>());
            SetProgress(40);

            var packUserResList = ReadJson<UserResourceModelList>(Path.Combine(basePath, UserResourcesJson));
            if (packUserResList == null || packUserResList.Count == 0)
            {
                return;
            }
            var localIds = new HashSet<string>((mUserResDA.GetAllUserResourcesByTbIdAndUserID(strCurBookId, strCurUserID) ?? new UserResourceModelList()).Select(item => item.ID));
            var existing = packUserResList.Where(item => localIds.Contains(item.ID)).ToList();
            // Without a question callback, resources already here are overwritten.
            if (existing.Count > 0 && ShowQuestionMessgaeCallBack != null)
            {
                bool overwrite = ShowQuestionMessgaeCallBack("本地已经存在该资源, 是否要覆盖该文件?");
                if (IsCancel)
                {
                    return;
                }
                if (!overwrite)
                {
                    packUserResList.RemoveAll(item => existing.Contains(item));
                }
            }
            SetProgress(45);
            ImportUserResourcesInfo(packUserResList, strCurUserID, basePath);
            SetProgress(95);
        }

        /// <summary>
        /// Progress goes from 31 up to 40, one step a file; a file whose name is not a page number
        /// is skipped.
        /// </summary>
        private void ImportPagesFDF(List<string> lstPageFdf)
        {
            int progress = 30;
            foreach (var file in lstPageFdf)
            {
                if (IsCancel)
                {
                    return;
                }
                progress = Math.Min(progress + 1, 40);
                SetProgress(progress);
                if (int.TryParse(Path.GetFileNameWithoutExtension(file), out int pageIndex))
                {
                    ImportFDFCallBack?.Invoke(pageIndex, file);
                }
            }
        }

        /// <summary>
        /// Copies each resource's file (found by name anywhere in the package) into the user's
        /// plain or protected resource folder and replaces its record. A missing file stops the
        /// import with its code; what was imported before stays.
        /// </summary>
        private void ImportUserResourcesInfo(IEnumerable<UserResourceModel> lstUserRes, string strCurUserID, string srcPath)
        {
            if (string.IsNullOrEmpty(strCurUserID))
            {
                return;
            }
            int progress = 45;
            foreach (var model in lstUserRes)
            {
                string fileName = Path.GetFileName(PathHelper.GetConvertPath(model.FullPath));
                string folder = string.IsNullOrEmpty(model.EcryType)
                    ? LantevanPathHelper.GetResUserFolder(strCurUserID)
                    : LantevanPathHelper.GetResUserAesEncFolder(strCurUserID);
                model.FullPath = Path.Combine(folder, fileName);
                string[] files = Directory.GetFiles(srcPath, fileName, SearchOption.AllDirectories);
                if (files.Length == 0)
                {
                    SetError(0x4bf8);
                    LogHelper.Instance.Error(string.Format("ImportUserResourcesInfo错误:没有找到{0}资源文件！", fileName));
                    return;
                }
                Directory.CreateDirectory(folder);
                File.Copy(files[0], model.FullPath, true);
                mUserResDA.TrueDelUserResources(model.ID);
                mUserResDA.InsertUserResurce(model);
                SetUserResLocalInfoCallBack?.Invoke(model, true);
                AddUserResCallBack?.Invoke(model, true);
                progress = Math.Min(progress + 1, 95);
                SetProgress(progress);
                if (IsCancel)
                {
                    break;
                }
            }
        }

        private static T ReadJson<T>(string file) where T : class
        {
            try
            {
                return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ImportUserResesManager:" + ex.Message);
                return null;
            }
        }

        private void SetProgress(double progress)
        {
            SetProcessValueCallBack?.Invoke(progress);
        }

        private void SetError(int code)
        {
            if (DoWorkerArg != null)
            {
                DoWorkerArg.Result = string.Format("错误代码:{0}", code);
            }
        }
    }
}
