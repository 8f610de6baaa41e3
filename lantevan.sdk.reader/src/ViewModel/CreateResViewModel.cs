namespace lantevan.sdk.reader.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.LantevanUtility;
    using SELMELIO.SelvaRa.Common;
    using SELMELIO.SelvaRa.Model;
    using SELMELIO.SelvaRa.Paramter;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.ZalreMex.Common;
    using SELMELIO.ZalreMex.Paramter;

    /// <summary>
    /// 新建资源 (CreateNewRes): a file of the user's becomes a resource of a book's chapter. It is
    /// copied into the user's resource folder (a video converted to mp4), then, when online,
    /// checked against the user's resources by MD5 (resuser/queryResMd5.json), uploaded to the
    /// user's cloud folder and reported (resuser/save.json); offline it stays local until the next
    /// sync.
    /// </summary>
    public partial class CreateResViewModel : UserResViewModelBase
    {
        /// <summary>
        /// 300M, the largest file taken.
        /// </summary>
        private const long MaxFileSize = 314572800;

        private readonly List<string> mlstResType = new List<string>() { ".pptx", ".ppt", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".txt", ".wps", ".enbx", ".nbex", ".dps", ".pps", ".ppsx", ".flv", ".wmv", ".mp4", ".wav", ".mp3", ".wma", ".jpeg", ".gif", ".bmp", ".png", ".jpg", ".kl", ".xmid", ".ggb", ".gsp", ".xbdx" };
        private readonly List<string> mLstVideoType = new List<string>() { ".flv", ".wmv", ".mp4" };
        private readonly UpLoadHelper mUpload = new UpLoadHelper();

        public CreateResViewModel(CreateNewResParamter _bookInfo)
        {
            NewResParamter = _bookInfo;
            if (_bookInfo != null)
            {
                UserResModel.Tbid = _bookInfo.BookID;
                UserResModel.TbName = _bookInfo.BookName;
                UserResModel.OriTreeCode = _bookInfo.ChapterID;
                UserResModel.OriTreeName = _bookInfo.ChapterName;
                SetKeywordsData(_bookInfo.Keywords);
            }
        }

        /// <summary>
        /// 创建资源带回来的参数
        /// </summary>
        public CreateNewResParamter NewResParamter { get; set; }

        public UploadData UploadDataCallback { get; set; }

        /// <summary>
        /// The file chosen.
        /// </summary>
        public string SelectFilePath { get; private set; }

        /// <summary>
        /// Lets the user choose the file; returns nothing when one was taken (or none chosen),
        /// else the reason it was refused (two entries: a file over 300M).
        /// </summary>
        public string[] SelectResFile()
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog { CheckFileExists = true };
            var sb = new StringBuilder("所有文件(*.*)|*.*");
            foreach (string fmt in mlstResType)
            {
                sb.Append("|(*" + fmt + ")|*" + fmt);
            }
            fileDialog.Filter = string.IsNullOrEmpty(FileterExt) ? sb.ToString() : FileterExt;
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }
            string ext = Path.GetExtension(fileDialog.FileName)?.ToLower();
            if (!mlstResType.Contains(ext))
            {
                return new[] { "选择的资源文件类型不支持上传" };
            }
            var fileInfo = new FileInfo(fileDialog.FileName);
            if (fileInfo.IsReadOnly)
            {
                return new[] { "该文件为只读文件，不支持上传" };
            }
            if (fileInfo.Length == 0)
            {
                return new[] { "选择的资源文件为空暂不支持上传" };
            }
            if (fileInfo.Length > MaxFileSize)
            {
                return new[] { "请压缩或重新选择文件", "您选择的文件大于300M" };
            }
            SelectFilePath = fileDialog.FileName;
            UserResModel.FilePath = SelectFilePath;
            if (string.IsNullOrEmpty(UserResModel.Title))
            {
                UserResModel.Title = Path.GetFileNameWithoutExtension(SelectFilePath);
            }
            OnPropertyChanged(() => UserResModel);
            return null;
        }

        public void ClrarKeyworld(string strName)
        {
            ClearKeyword(strName);
        }

        public void SetKeywordsData(string strKeywords)
        {
            SetKeywords(strKeywords);
        }

        /// <summary>
        /// What is missing before saving; empty when nothing is.
        /// </summary>
        public string CheckResInfo()
        {
            if (string.IsNullOrEmpty(SelectFilePath))
            {
                return "请先选择资源文件。";
            }
            if (!File.Exists(SelectFilePath))
            {
                return string.Format("资源文件“{0}”可能已被删除，请重新选取。", SelectFilePath);
            }
            return CheckCommonInfo();
        }

        /// <summary>
        /// 保存资源 (on the save worker): a failure's message goes back in DoWorkAgrs.Result.
        /// </summary>
        public void SaveRes(bool bInternetState)
        {
            var userID = CommonParamter.Instance.LoginUserId;
            var userName = CommonParamter.Instance.UserShowName;
            var curTime = CommonHandle.GetCurTime();
            var model = UserResModel;
            ApplySelections();
            model.Year = DateTime.Now.Year;

            // The stored name is the chapter's code and the time; a video is converted to mp4.
            string resFolder = LantevanPathHelper.GetResUserFolder(userID);
            if (!Directory.Exists(resFolder))
            {
                Directory.CreateDirectory(resFolder);
            }
            string ext = Path.GetExtension(SelectFilePath).ToLower();
            string fileName = model.OriTreeCode + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1);
            string fullPath;
            if (mLstVideoType.Contains(ext))
            {
                ext = ".mp4";
                fileName += ext;
                fullPath = Path.Combine(resFolder, fileName);
                using (Process process = ProcessHelper.StartWithoutWindow(LantevanPathHelper.GetffmpegPath(), " -i \"" + SelectFilePath + "\" -y \"" + fullPath + "\""))
                {
                    process?.WaitForExit();
                }
                if (!File.Exists(fullPath))
                {
                    SetResult("视频转码失败,请选择其他格式类型。");
                    return;
                }
            }
            else
            {
                fileName += ext;
                fullPath = Path.Combine(resFolder, fileName);
                UtilityHelper.CopyFile(SelectFilePath, resFolder, fileName, true);
            }

            model.FileFormat = ext;
            model.SourceApp = "web01";
            model.FilePath = string.Format("/my_cloud/{0}/{1}/sys/resuser/{2}", CommonParamter.Instance.OrgsPath, userID, fileName);
            model.FullPath = fullPath;
            model.FileSize = UtilityHelper.GetFileSize(fullPath);
            model.FileMd5 = new Md5Helper().GetFileMd5Value(fullPath);
            model.State = 100;
            if (model.Tbid != null && model.Tbid.Length == 13)
            {
                model.Rkxd = model.Tbid.Substring(1, 1);
                model.Zxxkc = model.Tbid.Substring(2, 2);
                model.Nj = model.Rkxd + model.Tbid.Substring(7, 1);
                model.Fascicule = model.Tbid.Substring(8, 2);
            }
            model.Creator = userID;
            model.CreatorName = userName;
            model.CreateTime = curTime;
            model.Modifier = userID;
            model.ModifierName = userName;
            model.ModifyTime = curTime;
            model.ID = model.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now);
            model.PosType = 1;

            // The page and place come from the page the window was opened on, while the chapter
            // chosen is that page's.
            var param = NewResParamter;
            if (param != null && param.BookID == model.Tbid && param.ChapterID == model.OriTreeCode)
            {
                model.PageNum = param.PageNum;
                model.OriTreePos = param.OriTreePos;
            }
            else if (param != null && param.BookID == model.Tbid && param.RightPageChapterID == model.OriTreeCode)
            {
                model.PageNum = param.RightPageNum;
                model.OriTreePos = param.RightPageOriTreePos;
            }
            else
            {
                model.PageNum = 0;
                model.OriTreePos = string.Empty;
            }

            if (!bInternetState)
            {
                // Kept locally (PosType 1); the sync uploads it later.
                userResDA.InsertUserResurce(model);
                return;
            }

            var dic = new Dictionary<string, string>
            {
                { "type", "1" },
                { "res_md5", model.FileMd5 },
                { "res_id", model.ID },
                { "title", model.Title }
            };
            var resMd5 = JsonConvert.DeserializeObject<Md5ResultModel>(HttpHelper.HttpPost(ConfigHelper.WebServerUrl + "resuser/queryResMd5.json", dic, 300000) ?? string.Empty);
            if (resMd5?.State != 110)
            {
                SetResult(!string.IsNullOrEmpty(resMd5?.Msg) ? resMd5.Msg : "您已上传该资源，请不要重复上传");
                return;
            }

            string serverFolder = PathHelper.GetServerSaveDir(model.FilePath);
            if (!mUpload.UploadFile2(PathHelper.GetConvertPath(model.FullPath), serverFolder))
            {
                SetResult("资源文件上传云端失败!");
                return;
            }
            if (!string.IsNullOrEmpty(param?.ThumbFile) && File.Exists(param.ThumbFile)
                && !mUpload.UploadFile2(param.ThumbFile, serverFolder.TrimEnd('/', '\\') + "/" + model.ID, "thumb0.jpg"))
            {
                LogHelper.Instance.Error("上传用户资源缩略图失败，本地路径：" + param.ThumbFile);
            }

            if (!SaveToServer())
            {
                SetResult("Error");
                LogHelper.Instance.Error("新建资源内上传文件成功之后上报数据失败。");
                return;
            }
            model.PosType = 3;
            userResDA.InsertUserResurce(model);
            ThreadEx.Run(() => UploadDataCallback?.Invoke(model.ID, model.ExZynrlID));
        }

        private void SetResult(string message)
        {
            if (DoWorkAgrs != null)
            {
                DoWorkAgrs.Result = message;
            }
        }
    }
}
