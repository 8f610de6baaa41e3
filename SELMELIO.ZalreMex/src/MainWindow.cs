/*
 * Opens a resource the user clicks, either an annotation in a textbook or an item from the user's
 * own resources, in a viewer chosen by its extension. OpenNQRes and OpenLocalUserRes first resolve
 * a readable path, decrypting or unzipping through mBookResHelper or Encryptor where needed, and
 * check that it exists. They then hand it to the picture preview, the audio or video player, the
 * H5 window, the GGB tool window or an external program. Viewer windows report their Closed event,
 * and default-app processes their Exited event, to ResWin_Closed. Once a resource is opened, a
 * tracker event is sent and mResId and mIsNQFlg record which resource was opened and from which
 * source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex
{
    public partial class MainWindow
    {



        /// <summary>
        /// Viewer references; each Open method replaces the matching field with a newly created
        /// window every time it is called.
        /// </summary>
        private View.H5ViewPalyer mH5ViewPalyer = null;
        private View.H5ViewCloseWin mH5ViewClose = null;
        private View.MVPlayer mVideoPlayer = null;
        private View.AudioPlayer mAudioPlayer = null;
        private View.PicturePreview mPicturePreview = null;
        /// <summary>
        /// Set by Process.Start in OpenNQRes and on a worker thread in OpenFileByWindows, and
        /// cleared on the dispatcher in NewProcess_Exited.
        /// </summary>
        private Process mOtherProcess = null;

        /// <summary>
        /// Set at the end of OpenNQRes (flag true) and OpenLocalUserRes (flag false), so together
        /// they record the source and Id of the last resource opened.
        /// </summary>
        private string mResId = "";
        private bool mIsNQFlg = false;
        /// <summary>
        /// OpenNQRes dereferences this for zip, H5 and ordinary non-media files, so it must be
        /// assigned before such a resource is opened.
        /// </summary>
        protected TextbookUtils.BookResHelper mBookResHelper = null;

        /// <summary>
        /// Extension constants are compared against lowercased extensions in the branches below.
        /// </summary>
        private const string UTILITY_TEXTBOOK_FOLDER = Common.FolderConsts.DATA_FOLDER_NAME;
        private const string UTILITY_INFORMATION_CAPTION = "提示";
        private const string UTILITY_READER_TEXT_MESSAGE = ZaldeNix.ApplicationConsts.MSG_RES_LOST;
        private const string FILE_ZIP_EXT = ZaldeNix.ApplicationConsts.ZIP_SUFFIX;
        private const string FILE_H5F_EXT = FileFormat.RESREPEAT_FILETYPE;
        private const string FILE_FOLDER_EXT = FileFormat.DirectoryFlag;
        private const string FILE_GGB_EXT = FileFormat.G;
        /// <summary>
        /// 图库（文件夹中的图片）
        /// </summary>
        private const string FILE_SD_EXT = ".sd";

        /// <summary>
        /// Resolves an annotation's resource inside the current textbook's folders and opens it. A
        /// null annotation is ignored, and an empty Id is replaced by a new GUID so that the
        /// tracker event and mResId always carry an Id.
        /// </summary>
        public void OpenNQRes(Models.AnnotContentModel annotContent)
        {
            if (annotContent == null)
                return;

            if (string.IsNullOrEmpty(annotContent.Id))
                annotContent.Id = Guid.NewGuid().ToString();

            // Runs before any path is resolved, even when the resource later turns out to be
            // missing.
            CloseAudioRes();

            // Two roots keyed by TextbookID: the AES folder holds the encrypted sources and the
            // data folder receives decrypted output.
            string strTextFolder = ZaldeNix.UtilityHelper.GetDataFolderPath(UTILITY_TEXTBOOK_FOLDER, this.TextbookID);
            string strAesFolder = ZaldeNix.UtilityHelper.GetAesEncPath(UTILITY_TEXTBOOK_FOLDER, this.TextbookID);

            // Lowercased so that it matches the extension constants and the format lists.
            string strExtension = System.IO.Path.GetExtension(annotContent.FilePath)?.ToLowerInvariant();
            bool isImgRes = false;
            var lstPicPath = new List<string>();
            string strCurFilePath = string.Empty;

            if (strExtension == FILE_ZIP_EXT)
            {
                // A zip is treated as a picture gallery; the helper's result is later checked as a
                // directory, not as a file.
                strCurFilePath = mBookResHelper.DecryptGalleryRes(annotContent.FilePath, strAesFolder, strTextFolder);
            }
            else if (strExtension == FILE_H5F_EXT)
            {
                strCurFilePath = mBookResHelper.DecryptH5Res(annotContent.FilePath, strAesFolder, strTextFolder);
            }
            else
            {
                // Sound and video are not decrypted here; the path under the AES folder goes
                // through GetRealMediaPath, and the result is later wrapped in a proxy URL.
                if (FileFormat.lstFormateSound.Contains(strExtension) || FileFormat.lstFormateMV.Contains(strExtension))
                {
                    strCurFilePath = System.IO.Path.Combine(strAesFolder, annotContent.FilePath);
                    strCurFilePath = GetRealMediaPath(strCurFilePath);
                }
                else
                {
                    strCurFilePath = mBookResHelper.DecryptNormalRes(annotContent.FilePath, strAesFolder, strTextFolder);
                }
            }

            // Folder-type resources, including decrypted galleries, are checked with
            // Directory.Exists; every other type is checked with File.Exists.
            if (strExtension.EndsWith(FILE_FOLDER_EXT, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!System.IO.Directory.Exists(strCurFilePath))
                {
                    Logs.LogHelper.Instance.Info(">>>MainWindow.OpenNQRes()在文教平台，点击资源时，找不到此资源文件夹<" + strCurFilePath);
                    Windows.CustomMessageBox.Info(UTILITY_READER_TEXT_MESSAGE, UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                // Resetting the extension keeps the folder from matching any later type branch.
                // Directory.GetFiles without a pattern lists only the top level, so images in
                // subfolders are not collected.
                strExtension = FILE_SD_EXT;
                var lstRegFile = System.IO.Directory.GetFiles(strCurFilePath);
                foreach (var oFile in lstRegFile)
                {
                    var extitemp = System.IO.Path.GetExtension(oFile);
                    if (FileFormat.lstFormateImage.Contains(extitemp.ToLower()))
                        lstPicPath.Add(oFile);
                }
                // Set even when the folder holds no images; OpenPictrueResource then opens
                // nothing, but the tracker event below still fires.
                isImgRes = true;
            }
            else
            {
                if (!System.IO.File.Exists(strCurFilePath))
                {
                    Logs.LogHelper.Instance.Info(">>>MainWindow.OpenNQRes()在文教平台，点击资源时，找不到此资源<" + strCurFilePath);
                    Windows.CustomMessageBox.Info(UTILITY_READER_TEXT_MESSAGE, UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                if (FileFormat.lstFormateImage.Contains(strExtension.ToLower()))
                {
                    lstPicPath.Add(strCurFilePath);
                    isImgRes = true;
                }
            }

            if (isImgRes)
            {
                // Textbook images always reach the preview with the encryption flag set.
                this.OpenPictrueResource(lstPicPath, true);
            }
            else if (FileFormat.lstFormateSound.Contains(strExtension.ToLower()))
            {
                // TurnPageInfo is a comma-separated list of integers, each mapped to successive
                // pages after the annotation's page. Example: if index 4 maps to page 10 and the
                // list is "30,65,x", the result is {30:11, 65:12}; "x" fails to parse and uses no
                // page. A repeated value overwrites its entry but still advances the count, so
                // "30,30" gives {30:12}.
                var index = annotContent.PageNum;
                var dicTurnPage = new SortedDictionary<int, int>();
                if (!string.IsNullOrEmpty(annotContent.TurnPageInfo) && DicPageNumByIndex.ContainsKey(index))
                {
                    var pageNum = DicPageNumByIndex[index];

                    var isShow = annotContent.TurnPageInfo.Split(',');
                    foreach (var each in isShow)
                    {
                        int iValue;
                        if (int.TryParse(each, out iValue))
                            dicTurnPage[iValue] = ++pageNum;
                    }
                }

                var bShow = true;

                // With ResType 2 the audio player is created hidden and off-screen instead of
                // being placed over the reader.
                if (annotContent.ResType == 2)
                {
                    bShow = false;
                }

                // The local file is played through a proxy URL, and that URL is passed as both the
                // path and the data folder argument.
                var param = new HttpProxy.Bootstrap.HttpProxyParas() { Src = strCurFilePath };
                strCurFilePath = Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(param);

                this.OpenAudioResource(strCurFilePath, "", strCurFilePath, dicTurnPage, bShow);
            }
            else if (FileFormat.lstFormateMV.Contains(strExtension.ToLower()))
            {
                var param = new HttpProxy.Bootstrap.HttpProxyParas() { Src = strCurFilePath };
                strCurFilePath = Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(param);

                this.OpenVideoResource(strCurFilePath, "", strCurFilePath);
            }
            else if (strExtension.ToLower() == FILE_H5F_EXT)
            {
                // H5 content gets the textbook's data folder as its data directory.
                this.OpenH5Resource(strCurFilePath, "", strTextFolder);
            }
            else if (strExtension.ToLower() == FILE_GGB_EXT)
            {
                // GGB files need the downloaded tool's index.html; without it the user is told to
                // download the app and nothing is tracked.
                string strHtmlFilePath = System.IO.Path.Combine(ZaldeNix.UtilityHelper.GetApplyToolPath(ZaldeNix.ApplicationConsts.GGB_APPLY_ID), "index.html");
                if (!System.IO.File.Exists(strHtmlFilePath))
                {
                    Windows.CustomMessageBox.Info("请先下载几何画板应用", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }
                // OpenGGB shows its window modally, so the tracker event and the fields below are
                // updated only after that window closes.
                this.OpenGGB(strHtmlFilePath, strCurFilePath, true, false, "");
            }
            else if (System.IO.File.Exists(strCurFilePath))
                mOtherProcess = System.Diagnostics.Process.Start(strCurFilePath);

            // Sent for every path that did not return early, including an empty gallery or an
            // unmatched type whose file does not exist.
            DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity()
            {
                ActionId = "OpenRes",
                Passive = annotContent.Id,
                FromPos = "AnnotContentClicked",
                Params = string.Format("TextbookID={0}", this.TextbookID)
            });

            this.mIsNQFlg = true;
            this.mResId = annotContent.Id;
        }

        /// <summary>
        /// Looks up a user resource and opens it locally or as an online preview. Any exception is
        /// only logged, so the user sees no message for it.
        /// </summary>
        public void OpenUserRes(string Id)
        {
            try
            {
                Models.UserResourceModel userResourceModel = null;
                // IsSeeMyBook chooses the local lookup; otherwise the cloud lookup is used.
                if (!Paramter.CommonParamter.Instance.IsSeeMyBook)
                    userResourceModel = GetCloudUserRes(Id);
                else
                    userResourceModel = GetUserRes(Id);

                if (userResourceModel == null)
                {
                    Windows.CustomMessageBox.Info("未获取到该资源", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                // Opens locally only in local mode when PosType is not 2 or the converted path
                // exists; cloud mode always takes the online preview path below.
                if (Paramter.CommonParamter.Instance.IsSeeMyBook && (userResourceModel.PosType != 2 || System.IO.File.Exists(ZaldeNix.PathHelper.GetConvertPath(userResourceModel.FullPath))))
                {
                    var strFilePath = userResourceModel.FullPath;
                    OpenLocalUserRes(Id, strFilePath, userResourceModel.EcryType);
                    return;
                }

                // Connectivity is checked before the format, so an unsupported format while
                // offline reports the network message.
                if (!Paramter.CommonParamter.Instance.GetInternetState)
                {
                    Windows.CustomMessageBox.Info("请检查网络连接", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                if (!this.IsSupportFormat(userResourceModel.FileFormat))
                {
                    Windows.CustomMessageBox.Info("暂不支持该类型资源预览", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                // The preview page is addressed by the resource ID and opened through ResPreview
                // with the explorer preview path.
                var strResPreview = $"http://www.resources.example/res-preview.aspx?displaymode=1&resid={userResourceModel.ID}";

                ResPreview(Common.ExplorerHelper.ResPreviewPath, strResPreview);
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error("OpenUserRes方法异常" + ex.ToString());
            }
        }

        /// <summary>
        /// A non-empty strEcryType marks the resource as encrypted; Encryptor then yields the
        /// readable path, which is checked for existence only after that step. bFlg carries the
        /// encryption state into the picture preview, the data folder given to the players, GGB
        /// file deletion and the record update.
        /// </summary>
        private void OpenLocalUserRes(string Id, string strFilePath, string strEcryType)
        {
            string strExtension = System.IO.Path.GetExtension(strFilePath);
            string strCurFilePath = strFilePath;

            var bFlg = false;
            if (!string.IsNullOrEmpty(strEcryType))
            {
                bFlg = true;
                //加密资源需要解密
                var strDataDir = ZaldeNix.UtilityHelper.GetResUserFolder(Paramter.CommonParamter.Instance.CurrentUserId);
                var strAesResDir = ZaldeNix.UtilityHelper.GetResUserAesEncFolder(Paramter.CommonParamter.Instance.CurrentUserId);

                var strRelativeFilePath = ZaldeNix.PathHelper.GetRelativeFileName(strFilePath);
                // The relative name is resolved under the current user's AES folder (source) and
                // data folder (output).
                strCurFilePath = Encryptor(strRelativeFilePath, strAesResDir, strDataDir);
            }
            else if (!System.IO.File.Exists(strCurFilePath))//非加密资源
            {
                Windows.CustomMessageBox.Info("此资源可能已删除", UTILITY_INFORMATION_CAPTION, "", null);
                return;
            }

            bool isImgRes = false;
            var lstPicPath = new List<string>();

            // The same folder and file handling as OpenNQRes, but a missing resource gets the "may
            // have been deleted" message.
            if (strExtension.EndsWith(FILE_FOLDER_EXT, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!System.IO.Directory.Exists(strCurFilePath))
                {
                    Logs.LogHelper.Instance.Info(">>>MainWindow.OpenNQRes()在本地资源，点击资源时，找不到此资源文件夹<" + strCurFilePath);
                    Windows.CustomMessageBox.Info("此资源可能已删除", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }
                strExtension = FILE_SD_EXT;
                var lstRegFile = System.IO.Directory.GetFiles(strCurFilePath);
                foreach (var oFile in lstRegFile)
                {
                    var extitemp = System.IO.Path.GetExtension(oFile);
                    if (FileFormat.lstFormateImage.Contains(extitemp.ToLower()))
                        lstPicPath.Add(oFile);
                }
                isImgRes = true;
            }
            else
            {
                if (!System.IO.File.Exists(strCurFilePath))
                {
                    Logs.LogHelper.Instance.Info(">>>MainWindow.OpenNQRes()在本地资源，点击资源时，找不到此资源<" + strCurFilePath);
                    Windows.CustomMessageBox.Info("此资源可能已删除", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }

                if (FileFormat.lstFormateImage.Contains(strExtension.ToLower()))
                {
                    lstPicPath.Add(strCurFilePath);
                    isImgRes = true;
                }
            }

            if (isImgRes)
            {
                this.OpenPictrueResource(lstPicPath, bFlg);
            }
            else if (FileFormat.lstFormateSound.Contains(strExtension.ToLower()))
            {
                // For an encrypted file the decrypted path itself is passed as the data folder;
                // plain files get an empty string.
                var strDataDir = strCurFilePath;
                if (!bFlg)
                    strDataDir="";
                this.OpenAudioResource(strCurFilePath, "", strDataDir, null);
            }
            else if (FileFormat.lstFormateMV.Contains(strExtension.ToLower()))
            {
                var strDataDir = strCurFilePath;
                if (!bFlg)
                    strDataDir = "";
                this.OpenVideoResource(strCurFilePath, "", strDataDir);
            }
            else if (strExtension.ToLower() == FILE_H5F_EXT)
            {
                // Encrypted H5 content uses the folder of the decrypted page; plain content gets
                // an empty string.
                var strDataDir = System.IO.Path.GetDirectoryName(strCurFilePath);
                if (!bFlg)
                    strDataDir = "";
                this.OpenH5Resource(strCurFilePath, "", strDataDir);
            }
            else if (strExtension.ToLower() == FILE_GGB_EXT)
            {
                var strGGBHtmlFilePath = System.IO.Path.Combine(ZaldeNix.UtilityHelper.GetApplyToolPath(ZaldeNix.ApplicationConsts.GGB_APPLY_ID), "index.html");
                if (!System.IO.File.Exists(strGGBHtmlFilePath))
                {
                    Windows.CustomMessageBox.Info("请先下载几何画板应用", UTILITY_INFORMATION_CAPTION, "", null);
                    return;
                }
                // User-owned GGB files open with saving enabled and carry the Id so that
                // SaveGGBRes can tie the result to this resource.
                this.OpenGGB(strGGBHtmlFilePath, strCurFilePath, bFlg,true, Id);
            }
            else
            {
                // A decrypted file opened by another program has its record updated from that
                // file, with the encryption type set to an empty string.
                if (bFlg)
                {
                    UpdateUserRes(Id,"", strCurFilePath);
                }
                OpenFileByWindows(strCurFilePath);
            }

            DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity()
            {
                ActionId = "OpenUserRes",
                Passive = Id,
                FromPos = "AnnotContentClicked",
                Params = string.Format("TextbookID={0}", this.TextbookID)
            });

            // Marks the last opened resource as a user resource, not a textbook annotation.
            this.mIsNQFlg = false;
            this.mResId = Id;
        }

        /// <summary>
        /// Reads the file's current MD5 and size and the current time, formatted as a string, and
        /// writes them with the given encryption type through mUserResDAOper; the file must exist
        /// for the hash and size to be read.
        /// </summary>
        private void UpdateUserRes(string Id,string strEcryType, string strFullPath)
        {
            var intUpTime = DateTime.Now.ToString(ZaldeNix.ApplicationConsts.DATE_TIME_FORMATE);
            var strMd5Value = new Utilities.Md5Helper().GetFileMd5Value(strFullPath);
            var intFileSize = ZaldeNix.UtilityHelper.GetFileSize(strFullPath);
            mUserResDAOper.UpdateResAesInfo(Id, strEcryType, intUpTime, strMd5Value, intFileSize, strFullPath);
        }

        private void OpenFileByWindows(string filePath)
        {          
            // Empty or missing paths are ignored silently.
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
                return;
            // The lookup and launch run on a worker thread, so this method returns before the
            // program has started and launch errors do not reach the caller.
            Threading.ThreadEx.Run(() =>
            {
                var model = new Models.DefaultApplicationModel();
                if (ZaldeNix.FileAssociation.GetDefaultApplication(filePath, out model))
                {
                    Process newProcess = new Process();
                    newProcess.StartInfo.FileName = model.Path;
                    // Quoting keeps a path that contains spaces as a single argument.
                    newProcess.StartInfo.Arguments = "\"" + filePath + "\"";
                    newProcess.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(model.Path);
                    newProcess.StartInfo.ErrorDialog = false;
                    newProcess.StartInfo.UseShellExecute = true;

                    mOtherProcess = newProcess;
                    newProcess.Exited += NewProcess_Exited;
                    // Process raises Exited only when EnableRaisingEvents is true, so it is set
                    // before Start.
                    newProcess.EnableRaisingEvents = true;
                    newProcess.Start();
                    return;
                }

                // Used when no default application is found; this process gets no Exited handler.
                mOtherProcess = System.Diagnostics.Process.Start(filePath);
            });
        }

        /// <summary>
        /// Case-insensitive substring test against the list. Example: ".HTML" lowercases to ".html"
        /// and matches; "mp3" without a dot does not contain ".mp3" and fails. Null or empty input
        /// returns false.
        /// </summary>
        public bool IsSupportFormat(string fileFormat)
        {
            var isSupport = false;
            if (string.IsNullOrEmpty(fileFormat))
                return isSupport;
            var supportFormat = new List<string>
            {
                ".jpg", ".png", ".jpeg", ".wav", ".mp3", ".wma", ".avi", ".wmv", ".rmvb", ".rm", ".flash", ".flv", ".html","mht","htm"
            };
            foreach (var ks in supportFormat)
            {
                if (fileFormat.ToLower().Contains(ks.ToLower()))
                {
                    isSupport = true;
                    break;
                }
            }
            return isSupport;
        }

        /// <summary>
        /// Returns the readable path of an encrypted user resource, preparing it when needed.
        /// Folders are unzipped inside the AES folder, H5 packages are decrypted and unzipped into
        /// the data folder, images are returned from the AES folder untouched, and other files are
        /// decrypted into the data folder.
        /// </summary>
        private string Encryptor(string strFilePath, string strAesResDir, string strDataDir)
        {
            Utilities.EncryptorHelper Encryptor = new Utilities.EncryptorHelper();
            Utilities.ZipHelper oZipHelper = new Utilities.ZipHelper();
            string strExtension = System.IO.Path.GetExtension(strFilePath);

            if (strExtension.EndsWith(FILE_FOLDER_EXT, StringComparison.CurrentCultureIgnoreCase))
            {
                string strFileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                // The name is cut at FILE_NAME_SPLITE only when the separator sits after the first
                // character; a separator at position 0 leaves the name whole.
                var nIndex = strFileName.IndexOf(ZaldeNix.ApplicationConsts.FILE_NAME_SPLITE);
                if (nIndex > 0)
                    strFileName = strFileName.Substring(0, nIndex);
                var strFolderPath = System.IO.Path.Combine(strAesResDir, strFileName);
                // Unzips only when the folder is absent and the archive exists, so later opens
                // reuse the folder; the folder path is returned either way.
                if (!System.IO.Directory.Exists(strFolderPath) && System.IO.File.Exists(System.IO.Path.Combine(strAesResDir, strFilePath)))
                    oZipHelper.UnZipFile(System.IO.Path.Combine(strAesResDir, strFilePath), strAesResDir);

                return strFolderPath;
            }
            else if (strExtension.EndsWith(FILE_H5F_EXT, StringComparison.CurrentCultureIgnoreCase))
            {
                var strZipFilePath = "";
                string strFolder = System.IO.Path.GetDirectoryName(strFilePath);
                var nIndex = strFolder.IndexOf(ZaldeNix.ApplicationConsts.FILE_NAME_SPLITE);
                if (nIndex > 0)
                    strFolder = strFolder.Substring(0, nIndex);
                string strFileName = System.IO.Path.GetFileName(strFilePath);
                string strDataSumPath = System.IO.Path.Combine(strDataDir, strFolder, strFileName);
                var strConvertPath = ZaldeNix.PathHelper.GetConvertPath(strFilePath);
                var strAesSumPath = System.IO.Path.Combine(strAesResDir, strConvertPath);
                // Without an encrypted source the expected data path is returned unchecked; the
                // caller's File.Exists then reports the missing resource.
                if (!System.IO.File.Exists(strAesSumPath))
                    return strDataSumPath;

                // The temporary zip is named after the relative directory plus ".zip" and placed
                // under the data folder.
                var strTmpFilePath = System.IO.Path.GetDirectoryName(strFilePath) + ".zip";
                strZipFilePath = System.IO.Path.Combine(strDataDir, strTmpFilePath);
                Encryptor.FileDecrypt(strAesSumPath, strZipFilePath);
                oZipHelper.UnZipFile(strZipFilePath, strDataDir);

                // The zip is deleted on a background thread after unzipping, so the method returns
                // without waiting for the deletion.
                Threading.ThreadEx.Run(() =>
                {
                    if (System.IO.File.Exists(strZipFilePath))
                        System.IO.File.Delete(strZipFilePath);
                });
                return strDataSumPath;
            }

            string strFullFilePath = System.IO.Path.Combine(strDataDir, strFilePath);
            string strAesEcryFilePath = System.IO.Path.Combine(strAesResDir, strFilePath);

            //图片无需解密
            if (FileFormat.lstFormateImage.Contains(strExtension.ToLower()))
                return strAesEcryFilePath;

            // Decrypts only if the encrypted copy exists; the output path is returned either way.
            if (System.IO.File.Exists(strAesEcryFilePath))
                Encryptor.FileDecrypt(strAesEcryFilePath, strFullFilePath);
            return strFullFilePath;
        }

        private void OpenH5Resource(string strFilePath, string strTitle, string strDataDir)
        {
            // A missing page is ignored without a message.
            if (!System.IO.File.Exists(strFilePath)) return;
            // When a "media" subfolder beside the page holds both index.html and mobile.html, its
            // index.html is shown instead of the given page.
            string newFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strFilePath), "media", "index.html");
            string mobileFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strFilePath), "media", "mobile.html");
            if (System.IO.File.Exists(newFile) && System.IO.File.Exists(mobileFile))
            {
                strFilePath = newFile;
            }
            mH5ViewPalyer = new View.H5ViewPalyer(strFilePath, strTitle);       
            mH5ViewPalyer.Owner = this;
            mH5ViewPalyer.Closed += ResWin_Closed;
            // Set before Show so the window has its data folder when it first appears.
            mH5ViewPalyer.DataFolderPath = strDataDir;
            mH5ViewPalyer.Show();
            mH5ViewPalyer.Activate();
        }

        /// <summary>
        /// Closing the close-prompt window also closes the H5 player it belongs to.
        /// </summary>
        /// <summary>
        /// 默认程序打开的资源关闭时，与资源窗口关闭一样记录
        /// </summary>
        private void NewProcess_Exited(object sender, EventArgs e)
        {
            // Process raises Exited off the UI thread, so clearing mOtherProcess and calling
            // ResWin_Closed are sent to the window's Dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                mOtherProcess = null;
                ResWin_Closed(sender, e);
            }));
        }

        /// <summary>
        /// Closes the prompt window and then its H5 player, clearing both fields; only the player
        /// is checked for null.
        /// </summary>
        private void mH5ViewClose_H5ViewClose(object sender, EventArgs e)
        {
            mH5ViewClose.Close();
            mH5ViewClose = null;

            if (mH5ViewPalyer != null)
            {
                mH5ViewPalyer.Close();
                mH5ViewPalyer = null;
            }
        }

        /// <summary>
        /// Non-modal, centered, owned by the main window, and reports its closing to ResWin_Closed
        /// like the other viewers.
        /// </summary>
        private void OpenVideoResource(string strFilePath, string strTitle, string strDataDir)
        {
            mVideoPlayer = new View.MVPlayer(strFilePath, strTitle);
            mVideoPlayer.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            mVideoPlayer.Owner = this;
            mVideoPlayer.Closed += ResWin_Closed;
            mVideoPlayer.DataFolderPath = strDataDir;
            mVideoPlayer.Show();
            mVideoPlayer.Activate();
        }

        private void OpenAudioResource(string strFilePath, string strTitle, string strDataDir, SortedDictionary<int, int> dicTurnPage, bool bVisible = true)
        {
            mAudioPlayer = new View.AudioPlayer(strFilePath, strTitle, dicTurnPage);
            // The player moves the reader through TurnPage, using the time-to-page map built by
            // OpenNQRes.
            mAudioPlayer.TurnPageCallBack = this.TurnPage;
            mAudioPlayer.DataFolderPath = strDataDir;
            mAudioPlayer.Closed += ResWin_Closed;

            if (bVisible)
            {
                // A maximized window's Left and Top do not give its on-screen origin, so the
                // bounds of its screen are used instead.
                if (WindowState == System.Windows.WindowState.Maximized)
                {
                    System.Windows.Forms.Screen scr = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
                    mAudioPlayer.Left = scr.Bounds.X + this.ActualWidth / 2 - mAudioPlayer.Width / 2;
                    mAudioPlayer.Top = scr.Bounds.Y + this.ActualHeight - 60 - mAudioPlayer.Height;
                }
                else
                {
                    // Centers the player horizontally and puts its bottom 60 units above the
                    // window's bottom. Example: Left 100, ActualWidth 1200, player width 400 gives
                    // Left 100 + 600 - 200 = 500.
                    mAudioPlayer.Left = this.Left + this.ActualWidth / 2 - mAudioPlayer.Width / 2;
                    mAudioPlayer.Top = this.Top + this.ActualHeight - 60 - mAudioPlayer.Height;
                }
                mAudioPlayer.Owner = this;
                mAudioPlayer.Activate();
                mAudioPlayer.Topmost = true;
                mAudioPlayer.Show();
            }
            else
            {
                // Hidden mode: a 1×1 window placed off-screen that is shown and then hidden, so it
                // is created and loaded but never stays visible.
                mAudioPlayer.Width = 1;
                mAudioPlayer.Height = 1;
                mAudioPlayer.Left = -10;
                mAudioPlayer.Top = -10;
                mAudioPlayer.Show();
                mAudioPlayer.Hide();
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="nPageIndex"></param>
        private void TurnPage(int nPageIndex)
        {
            try
            {
                // The flag is cleared only for the duration of GoToPage and restored once the page
                // change returns.
                bChangePageCloseResWinFlg = false;
                ucTBReader.ucReader.GoToPage(nPageIndex);
                bChangePageCloseResWinFlg = true;
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void OpenPictrueResource(List<string> lstFilePath, bool encryptorFlg)
        {
            // A null or empty list opens nothing.
            if (lstFilePath == null || lstFilePath.Count == 0)
                return;
            mPicturePreview = new View.PicturePreview();
            mPicturePreview.lstPicPath = lstFilePath;
            mPicturePreview.EncryptorFlg = encryptorFlg;
            mPicturePreview.Closed += ResWin_Closed;
            mPicturePreview.Owner = this;
            mPicturePreview.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Topmost keeps the preview above the main window.
            mPicturePreview.Topmost = true;
            mPicturePreview.Show();
            mPicturePreview.Activate();
        }

        private void OpenApplyTool(string applyId, string path)
        {
            try
            {
                // Only "pepra_ggb" is handled; any other Id does nothing. The path is the tool's
                // index.html, opened with no GGB file and with saving enabled.
                switch (applyId)
                {
                    case "pepra_ggb":
                        this.OpenGGB(path, "", false, true, "");
                        break;
                }
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error(string.Format("[{0}]应用打开报错 ", applyId) + ex.ToString());
                // Unlike OpenGGB's own message, this one is owned by the main window.
                Windows.CustomMessageBox.Info("应用可能已打开或打开失败，请重试", UTILITY_INFORMATION_CAPTION, "", this);
            }
        }

        private void OpenGGB(string strIndexPath, string strGGBFile, bool isDelGGBFile, bool isShowSave, string resId = "")
        {
            try
            {
                // A missing tool page is logged without telling the user.
                if (string.IsNullOrEmpty(strIndexPath) || !System.IO.File.Exists(strIndexPath))
                {
                    Logs.LogHelper.Instance.Error(string.Format("打开几何画板报错，几何画板首页不存在"));
                    return;
                }
                string strDirectory = System.IO.Path.GetDirectoryName(strIndexPath);
                string strFileName = System.IO.Path.GetFileName(strIndexPath);
                // The page is copied under a timestamp-prefixed name in the same folder, so each
                // open edits its own copy and leaves the original untouched.
                string strNewFileName = DateTime.Now.ToString(ZaldeNix.ApplicationConsts.DATE_TIME_FORMATE1) + strFileName;
                ZaldeNix.UtilityHelper.CopyFile(strIndexPath, strDirectory, strNewFileName, true);
                string strFullFilePath = System.IO.Path.Combine(strDirectory, strNewFileName);
                #region 转base64
                // The GGB file's Base64 text is written into the copy only when it is non-empty;
                // isDelGGBFile is passed along to GetBase64String.
                var str64 = GetBase64String(strGGBFile, isDelGGBFile);
                if (!string.IsNullOrEmpty(str64))
                    ReplaceBase64(strFullFilePath, str64);
                #endregion
                string strUrl = string.Empty;
                // The query flag tells the page whether to show saving: 1 for user-owned and
                // standalone tool opens, 0 for textbook annotations.
                if (isShowSave)
                    strUrl = $"file:///{strFullFilePath}?isShowSave=1";
                else
                    strUrl = $"file:///{strFullFilePath}?isShowSave=0";
                View.GGB.GGBToolWindow win = new View.GGB.GGBToolWindow(strUrl, strFullFilePath, resId, strGGBFile);
                win.SaveGGBResCallBack = SaveGGBRes;
                win.Closed += ResWin_Closed;
                win.Owner = this;
                // ShowDialog blocks until the tool window closes, so the caller's tracking and
                // field updates wait for it.
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error("打开几何画板报错" + ex.ToString());
                Windows.CustomMessageBox.Info("应用可能已打开或打开失败，请重试", UTILITY_INFORMATION_CAPTION, "", null);
            }
        }
    }
}
