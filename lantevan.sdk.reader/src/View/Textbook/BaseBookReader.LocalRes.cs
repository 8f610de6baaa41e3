/*
 * Opens and saves the reader window's user resources and in-window tools. A local user file is
 * first decrypted into a per-user cache when it carries an encryption type. Its extension then
 * picks a viewer through mBookResHelper: image, audio, video, HTML, GGB, PDF, or the system's own
 * handler. GGB content coming back from the tool is written as a user resource and then added to
 * the favorites collection, with the file's MD5 and size written to the database. Smaller helpers
 * turn pages, resolve media paths, map paths onto a user-data junction and build thumbnail paths.
 * InitOpenTextbookThread must run before InternalOpenTextbook, because it creates the
 * BackgroundWorker that the open uses.
 */
using lantevan.sdk.models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using lantevan.sdk.reader.TextbookUtils;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using System.IO;
using SELMELIO.Utilities;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.Common;
using System.Windows.Interop;
using lantevan.sdk.utility;
using SELMELIO.Windows;
using SELMELIO.DataAnalytics.Bootstrap;
using lantevan.sdk.utility.View;
using lantevan.sdk.reader.Common;
using SELMELIO.Enums;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using System.Windows.Controls;
using SELMELIO.CalveNix;
using lantevan.sdk.reader.Lesson;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.LantevanUtility;


using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 教材阅读器基类
    /// </summary>
    public partial class BaseBookReader : Window
    {
        #region 资源打开

        /// <summary>
        /// 打开教材用户本地资源
        /// </summary>
        /// <param name="resModel"></param>
        /// <param name="owner"></param>
        protected void OpenLocalUserRes(string Id,
            string strFilePath, string strEcryType,
            Window owner = null,string pageId="")
        {
            // The first argument is true only when no page id was passed. The same call is made
            // again with DefaultWithoutAudioTool for files opened by the generic handler.
            SetToolbarDefaultFeature(string.IsNullOrEmpty(pageId), PlayerFeatures.DefaultWithTeacher);
            // The extension is taken from the original path and drives both the decryption case
            // and the viewer choice. The switch and the ".html" tests compare it as written, while
            // the format-list checks below compare its lowercased form.
            var strExt = Path.GetExtension(strFilePath);
            var strFullPath = strFilePath;

            // Only the generic-file branch reads this flag. It then writes the decrypted file's
            // MD5, size and path back to the database.
            var isAesFile = false;
            // Closing the open resource window and saving the drawing before the pen is reset
            // gives every resource open the same starting state. OpenGGB and OpenSpeechEvaluator
            // repeat this sequence.
            mBookResHelper.CloseResWindow(false,true);
            SaveDrawData(string.Empty);
            // 重置画笔
            ResetDrawModel(true);

            // Statistics are recorded only when a DataStatistic object is present.
            DataStatistic?.OpenUserRes(Id, strExt);

            // This analytics record is passed on to whichever viewer opens. It is marked as not
            // embedded, whereas the speech-evaluator overload sets IsEmbeddedRes to true for
            // textbook resources.
            BookResAnalyticsData resData = new BookResAnalyticsData()
            {
                IsEmbeddedRes = false,
                ResId = Id,
                BookId = TextbookID,
                PageId = pageId,
            };

            // 如果不为空，说明现在资源是加密的，先解密，再打开
            if (!string.IsNullOrEmpty(strEcryType))
            {
                isAesFile = true;

                // 举例: strUserResPath = D:/用户资源/000/...*****.extension
                //       strResCachePath= D:/缓存资源/000/教师/...
                var strUserResPath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                // Both folders are keyed by CurrentUserId. The encrypted source is located
                // relative to the user resource folder, and the decrypted copy is written under
                // the AES cache folder.
                var strResCachePath = LantevanPathHelper.GetResUserAesEncFolder(CommonParamter.Instance.CurrentUserId);
                var strRelativeResPath = PathHelper.GetRelativeFileName(strFilePath);
                // Each case below replaces strFullPath with the path the decrypt helper returns.
                // Only that returned path is checked for existence and opened afterwards.
                strFullPath = string.Empty;

                // 根据文件类型解密文件
                switch (strExt)
                {
                    // 如果为画廊，就找出图片列表，解密图片
                    case ".images":
                        // For a gallery the returned path is used as a folder. It is later tested
                        // with Directory.Exists and listed with Directory.GetFiles.
                        strFullPath = mBookResHelper.DecryptGalleryRes(strRelativeResPath, strResCachePath, strUserResPath);
                        break;

                    // 如果是HTML,需要找出index.html,才解密
                    case ".html":
                        // For HTML the returned path is the page file that is later passed to
                        // OpenH5Resource.
                        strFullPath = mBookResHelper.DecryptH5Res(strRelativeResPath, strResCachePath, strUserResPath);
                        break;

                    // 其他文件，一起打开
                    default:
                        strFullPath = mBookResHelper.DecryptNormalRes(strRelativeResPath, strResCachePath, strUserResPath);
                        break;
                }
            }
            else
            {
                // For unencrypted files strFullPath stays the original path, except for HTML.
                // There the helper runs with isEcyrpt false and the user folder as both source and
                // target, and it returns the entry page path.
                var strUserResPath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                var strRelativeResPath = PathHelper.GetRelativeFileName(strFilePath);
                if (strExt == ".html")
                {
                    strFullPath = mBookResHelper.DecryptH5Res(strRelativeResPath, strUserResPath, strUserResPath, isEcyrpt: false);
                }
                // Gallery paths are skipped here because they are folders and get their own
                // Directory.Exists check below. A missing non-gallery file returns at this point
                // with the same message.
                if (!strExt.EndsWith("images", StringComparison.OrdinalIgnoreCase) && !File.Exists(strFullPath))
                {
                    CustomMessageBox.Info("该播放资源不存在!", owner: owner == null ? this : owner);
                    return;
                }
            }

            // Gallery folders and single image files are gathered into one list, so both open
            // through the same image viewer.
            var isImageRes = false;
            var tmpList = new List<string>();
            if (strExt.EndsWith("images", StringComparison.OrdinalIgnoreCase))
            {
                if (!Directory.Exists(strFullPath))
                {
                    LogHelper.Instance.Info("用户晨星画廊资源文件夹不存在。" + strFullPath);
                    CustomMessageBox.Info("该播放资源不存在!", owner: owner == null ? this : owner);
                    return;
                }

                // The extension is replaced with ".jpg" once the folder is known to exist, so this
                // gallery takes the image branch below.
                strExt = ".jpg";
                var arrFile = Directory.GetFiles(strFullPath);
                foreach (var item in arrFile)
                {
                    var tmpExt = Path.GetExtension(item);
                    // Only files whose lowercased extension is in the image format list are kept.
                    // If the folder holds no such file, the list is empty and still goes to the
                    // image viewer.
                    if (FileFormat.lstFormateImage.Contains(tmpExt.ToLower()))
                    {
                        tmpList.Add(item);
                    }
                }

                isImageRes = true;
            }
            else
            {
                if (!File.Exists(strFullPath))
                {
                    LogHelper.Instance.Info("用户资源文件不存在。" + strFullPath);
                    CustomMessageBox.Info("该播放资源不存在!", owner: owner == null ? this : owner);
                    return;
                }

                if (FileFormat.lstFormateImage.Contains(strExt.ToLower()))
                {
                    tmpList.Add(strFullPath);
                    isImageRes = true;
                }
            }
            if (isImageRes)
            {
                mBookResHelper.OpenImageResource(tmpList, Id, WindowObjectType.LocalRes, resData, 0, owner);
            }
            // 从本地音频资源打开
            else if (FileFormat.lstFormateSound.Contains(strExt.ToLower()))
            {
                // By default audio closes when playback ends. When opened from a page (pageId not
                // empty), the player stays open in Normal mode.
                var playerPara = new PlayerPara()
                {
                    FilePath = strFullPath,
                    Title = string.Empty,
                    CloseWhenPlayCompleted = true,
                    IsVisible = true
                };

                if (!string.IsNullOrEmpty(pageId))
                {
                    playerPara.CloseWhenPlayCompleted = false;
                    playerPara.PlayerMode = PlayerMode.Normal;
                }
                // IsVisible is passed separately as well as inside playerPara. In this branch it
                // is always true.
                mBookResHelper.OpenAudioResource(playerPara, null, playerPara.IsVisible, null, resData, Id, WindowObjectType.LocalRes, owner);

            }
            // 从本地视频资源打开
            else if (FileFormat.lstFormateMV.Contains(strExt.ToLower()))
            {
                // Video follows the audio rule: it closes on completion unless a page id is given.
                // No IsVisible flag is set here.
                var playerPara = new PlayerPara
                {
                    FilePath = strFullPath,
                    Title = string.Empty,
                    CloseWhenPlayCompleted = true
                };


                if (!string.IsNullOrEmpty(pageId))
                {
                    playerPara.CloseWhenPlayCompleted = false;
                    playerPara.PlayerMode = PlayerMode.Normal;
                }

                mBookResHelper.OpenVideoResource(playerPara, resData, Id, WindowObjectType.LocalRes, owner);
            }
            // 从本地HTML资源打开
            else if (strExt.ToLower() == ".html")
            {
                var dirPath = Path.GetDirectoryName(strFullPath);
                mBookResHelper.OpenH5Resource(strFullPath, Id, WindowObjectType.LocalRes, string.Empty, owner: owner, resData: resData);
            }
            // 从GGB工具中打开
            else if (strExt.ToLower() == ".ggb")
            {
                // Any non-zero result from the update check stops the open and shows a toast, so
                // the user must start it again after the update.
                if (AppUpdateHelper.Instance.CheckAndUpdApp(AppType.GGB) != 0)
                {
                    ShowToastInfo(new ToastInfo()
                    {
                        Content = "GGB工具正在更新，请稍候... ",
                        IconType = ToastMessageIconType.Info,
                    });
                    return;
                }

                // The GGB tool's install folder is located by the numeric value of AppType.GGB
                // converted to a string.
                var index = (int)AppType.GGB;
                var ggbIndexHtml = Path.Combine(LantevanPathHelper.GetAppToolPath(index.ToString()), "ggb_index.html");
                // This save callback runs when the GGB window saves, receiving the ggb and png
                // content as base64. Because Id and strFullPath are passed, SaveGGBUserRes
                // overwrites this resource's own file. The callback returns 0 only if that write
                // and the favorites step both return 0, otherwise 1.
                Func<string, string, int> saveFunc = (ggb, png) =>
                {
                    string resId;
                    return SaveGGBUserRes(ggb, string.Empty, Id, strFullPath, out resId) == 0 ? SaveGGBResToFavorites(resId, string.Empty, png) == 0 ? 0 : 1 : 1;
                };
                // The file URI is built by prefixing the path as it stands; backslashes are not
                // converted.
                var toolId = "file:///" + strFullPath;

                // The GGB window opens in edit mode only when CommonParamter reports that the user
                // is not teaching.
                mBookResHelper.OpenGGB(ggbIndexHtml, toolId, !CommonParamter.Instance.IsTeaching, saveFunc, resData, Id, WindowObjectType.LocalRes, owner: owner);

            }
            // 从PDF工具中打开
            else if (strExt.ToLower() == ".pdf")
            {
                // The PDF viewer always gets this window as owner, not the owner parameter.
                mBookResHelper.OpenPDF(strFullPath, Id, WindowObjectType.LocalRes, this,resData);
            }
            // 从本地文件打开
            else
            {
                // Only a file that was decrypted on this open gets its database record refreshed.
                // The encryption type is stored as empty, and MD5, size and path are read from the
                // decrypted file.
                if (isAesFile)
                {
                    // 更新数据库AES信息
                    UpdateUserRes(Id, "", strFullPath);
                }
                // The junction has to be attempted first, because GetLinkedFolderPath rewrites the
                // path only when mIsUserDataLinkExist is set.
                CreateUserDataFolderLink();
                strFullPath = GetLinkedFolderPath(strFullPath);
                SetToolbarDefaultFeature(string.IsNullOrEmpty(pageId), PlayerFeatures.DefaultWithoutAudioTool);
                mBookResHelper.OpenLocalFile(strFullPath, Id, WindowObjectType.LocalRes);
            }

            // The tracking event is sent only when the method gets this far; every early return
            // above skips it.
            TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx200307", Passive = Id, FromPos = mClassPath + ".OpenLocalUserRes", Params = "教材id:" + TextbookID });
        }

        /// <summary>
        /// 打开现有的ggb工具
        /// </summary>
        /// <param name="ggbIndexHtml"></param>
        /// <param name="toolId"></param>
        /// <param name="isEditMode"></param>
        /// <param name="onwer"></param>
        internal  void OpenGGB(string ggbIndexHtml, string toolId, bool isEditMode = true,Window onwer=null)
        {
            // No resource id or path is passed here, so each save writes a new .ggb file instead
            // of overwriting one.
            Func<string, string, int> saveFunc = (ggb, png) =>
            {
                string resId;
                return SaveGGBUserRes(ggb, string.Empty, string.Empty, string.Empty, out resId) == 0 ? SaveGGBResToFavorites(resId, string.Empty, png) == 0 ? 0 : 1 : 1;
            };
            SetToolbarDefaultFeature(true, PlayerFeatures.DefaultWithTeacher);
            // Here the resource window is closed with isPlayer true. OpenLocalUserRes instead
            // passes (false, true).
            mBookResHelper.CloseResWindow(isPlayer: true);
            SaveDrawData(string.Empty);
            // 重置画笔
            ResetDrawModel(true);
            // The tool id goes in the position where OpenLocalUserRes passes its resource id, and
            // the file-URI argument is empty. resData is null and the window type is DemoTool.
            mBookResHelper.OpenGGB(ggbIndexHtml, string.Empty, isEditMode, saveFunc,null, toolId, windowType:WindowObjectType.DemoTool,owner:onwer);
        }
        /// <summary>
        /// 打开口语评测工具
        /// </summary>
        /// <param name="toolId"></param>
        internal void OpenSpeechEvaluator(string toolId)
        {
            // The microphone check comes first. Without a recording device only an error toast is
            // shown: no window is closed and the drawing is left as it is.
            if (!SELMELIO.SpeechEvaluator.Utility.EvaluatorContext.DetectRecordingDevice())
            {
                ShowToastInfo(new ToastInfo() { Content = "未检测到麦克风设备", IconType = ToastMessageIconType.Error });
            }
            else
            {
                SetToolbarDefaultFeature(true, PlayerFeatures.DefaultWithTeacher);
                mBookResHelper.CloseResWindow(isPlayer: true);
                SaveDrawData(string.Empty);
                // 重置画笔
                ResetDrawModel(true);
                mBookResHelper.OpenSpeechEvaluator(TextbookID, mLessonControllerOverlay, toolId, WindowObjectType.DemoTool);
            }
        }
        /// <summary>
        /// Overload for a textbook resource model. Its analytics record is marked embedded and uses
        /// the model's book id with no page. It opens over mTextbookOverlay as a NormalRes window,
        /// while the tool-id overload uses mLessonControllerOverlay.
        /// </summary>
        internal void OpenSpeechEvaluator(ResourcesModel model, SELMELIO.SpeechEvaluator.Model.SpeechTestType type)
        {
            if (!SELMELIO.SpeechEvaluator.Utility.EvaluatorContext.DetectRecordingDevice())
            {
                ShowToastInfo(new ToastInfo() { Content = "未检测到麦克风设备", IconType = ToastMessageIconType.Error });
            }
            else
            {
                BookResAnalyticsData resData = new BookResAnalyticsData()
                {
                    IsEmbeddedRes = true,
                    ResId = model.ResID,
                    BookId = model.TbId,
                    PageId = string.Empty,
                };
                SetToolbarDefaultFeature(true, PlayerFeatures.DefaultWithTeacher);
                mBookResHelper.CloseResWindow(isPlayer: true);
                SaveDrawData(string.Empty);
                // 重置画笔
                ResetDrawModel(true);
                mBookResHelper.OpenSpeechEvaluator(model, type, mTextbookOverlay, resData: resData, resId: model.ResID, windowType: WindowObjectType.NormalRes);
            }
        }

        #endregion

        /// <summary>
        /// 从GGB工具中保存图片资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="pageId"></param>
        /// <param name="pngBase64"></param>
        /// <returns></returns>
        public int SaveGGBResToFavorites(string resId, string pageId, string pngBase64)
        {
            // The resource must already be in the user-resource table, which SaveGGBUserRes
            // ensures by supplying its id. The method returns 1 at the first failed step and 0
            // only after the png is written and the collection is updated.
            var res = mUserResourceDA.GetUserResByID(resId);
            if (res == null)
            {
                return 1;
            }


            //加入本地收藏并上传到云收藏
            if (!UserResourcesManager.Instance.UploadUserFile(res))
            {
                return 1;
            }

            if (!UserResourcesManager.Instance.UpdSvrUserData(res))
            {
                return 1;
            }


            //保存png文件到我的收藏，名称与ggb一样
            var imgFileFulName = resId + ".png";
            // Invalid base64 makes Convert.FromBase64String throw FormatException. There is no
            // catch here, so the exception reaches the caller.
            var imgBytes = Convert.FromBase64String(pngBase64);
            imgFileFulName = Path.Combine(LantevanPathHelper.GetLantevanCollectionFolder(CommonParamter.Instance.LoginUserId, res.Tbid, res.OriTreeCode), imgFileFulName);

            using (FileStream writer = File.Open(imgFileFulName, FileMode.Create, FileAccess.ReadWrite))
            {
                writer.Write(imgBytes, 0, imgBytes.Length);
                writer.Flush();
            }

            //添加到我的收藏
            var thumbUrl = UtilityHelper.GetCloudThumb(imgFileFulName, res.Tbid, isCommonFolder: true);

            // The chapter list holds only the resource's original tree code.
            ChaptersInfo chapterInfo = new ChaptersInfo
            {
                BookId = res.Tbid,
                BookName = res.TbName,
                ChaptersId = new List<string>() { res.OriTreeCode },
            };
            // Dispatcher.Invoke runs the collection update on the window's thread and blocks until
            // it finishes, whichever thread called this method.
            Dispatcher.Invoke(new Action(() =>
            {
                MyCollectionViewModel.Instance.AddGGBRes(res, thumbUrl, pageId, chapterInfo);
            }));

            return 0;
        }

        /// <summary>
        /// 从GGB工具中保存资源
        /// </summary>
        /// <param name="ggbBase64"></param>
        /// <param name="caption"></param>
        /// <param name="resId"></param>
        /// <param name="savePath"></param>
        /// <param name="actualResId"></param>
        /// <returns></returns>
        public int SaveGGBUserRes(string ggbBase64, string caption, string resId,
            string savePath, out string actualResId)
        {
            // The out value starts empty, so every failure return below gives 1 with an empty id.
            actualResId = string.Empty;

            try
            {
                // The collection-limit check runs before any file is written, so a full collection
                // leaves the disk untouched.
                if (MyCollectionViewModel.Instance.CheckMaxNum())
                {
                    ShowToastInfo(new ToastInfo { IconType = ToastMessageIconType.Info, Content = "已超出收藏夹允许的最大数量" });
                    return 1;
                }

                if (string.IsNullOrEmpty(ggbBase64))
                {
                    LogHelper.Instance.Error("GGB资源保存Base64字符串为Null。");
                    return 1;
                }

                // Chapter info is looked up from the page currently shown. An empty volume id
                // (Item1) aborts the save with a log entry.
                var tbId = TextbookID;
                var curPageNum = mTextbookHelper.GetCurPageNum();
                var chapterInfo = mTextBookReaderVM.GetChapterInfo(tbId, curPageNum);
                var volId = chapterInfo?.Item1;
                var topId = chapterInfo.Item2;
                if (string.IsNullOrEmpty(volId))
                {
                    LogHelper.Instance.Error(string.Format("GGB资源保存失败，页码:{0}，没有获取到章节id信息", curPageNum));
                    return 1;
                }
                var imgBytes = Convert.FromBase64String(ggbBase64);
                // The file name stem is the passed resId when one is given. Otherwise it is the
                // volume id followed by the current time in the SDK's DATE_TIME_FORMATE1 layout.
                var timeId = !string.IsNullOrEmpty(resId) ? resId : volId + DateTime.Now.ToString(SELMELIO.LantevanUtility.SdkConstants.DATE_TIME_FORMATE1);
                // Overwrite path: when both resId and savePath are given, the bytes replace the
                // file at savePath, creating its folder if needed. The database MD5 and size are
                // then refreshed and the same id is returned. With resId but no savePath, a new
                // file named resId + ".ggb" is created instead.
                if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(savePath))
                {
                    var dirPath = Path.GetDirectoryName(savePath);
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    using (FileStream writer = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                    {
                        writer.Write(imgBytes, 0, imgBytes.Length);
                        writer.Flush();
                    }

                    UpdateUserRes(resId, "", savePath);
                    actualResId = resId;
                    return 0;
                }

                var fileName = timeId + ".ggb";
                // New files go to the LoginUserId resource folder. OpenLocalUserRes resolves its
                // folders by CurrentUserId.
                var ggbFolder = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId);
                if (!Directory.Exists(ggbFolder))
                {
                    Directory.CreateDirectory(ggbFolder);
                }
                var filePath = Path.Combine(ggbFolder, fileName);
                using (FileStream writer = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    writer.Write(imgBytes, 0, imgBytes.Length);
                    writer.Flush();
                }

                if (string.IsNullOrEmpty(caption))
                {
                    caption = "GGB资源";
                }
                // SaveCapture registers the written file as a user resource for this book, page
                // and chapter. Its ID is what the favorites step later looks up.
                var res = mTextBookReaderVM.SaveCapture(tbId, caption, curPageNum, volId, topId, filePath, "09", "08");
                actualResId = res.ID;

                return 0;
            }
            catch (Exception ex)
            {
                // Every exception in this method, including base64 and file errors, is logged and
                // turned into the result 1.
                LogHelper.Instance.Error("GGB资源保存失败!" + ex);
                return 1;
            }
        }

        /// <summary>
        /// 保存GGB资源已画廊资源为来源
        /// </summary>
        /// <param name="ggbBase64"></param>
        /// <param name="resModel"></param>
        /// <param name="actualResId"></param>
        /// <returns></returns>
        public int SaveGGBNqRes(string ggbBase64, ResourcesModel resModel, out string actualResId)
        {
            // Unlike SaveGGBUserRes this method has no try/catch, so base64 decoding and file
            // errors reach the caller.
            actualResId = string.Empty;
            //判断是否超出最大数量
            if (MyCollectionViewModel.Instance.CheckMaxNum())
            {
                ShowToastInfo(new ToastInfo { IconType = ToastMessageIconType.Info, Content = "已超出收藏夹允许的最大数量" });
                return 1;
            }

            if (string.IsNullOrEmpty(ggbBase64))
            {
                LogHelper.Instance.Error("GGB资源保存Base64字符串为Null。");
                return 1;
            }

            // 现在加了一个表格GGB，这个格式是ggb，但是存在json文件中
            // 先创建ggb对象，保证一致性
            var userRes = UserResourcesManager.Instance.CloudResToUserRes(resModel);
            actualResId = userRes.ID;

            // 保存到用户资源库
            var fileName = Path.GetFileName(userRes.FilePath);
            var ggbFolder = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId);
            if (!Directory.Exists(ggbFolder))
            {
                Directory.CreateDirectory(ggbFolder);
            }
            var filePath = Path.Combine(ggbFolder, fileName);
            var imgBytes = Convert.FromBase64String(ggbBase64);
            using (FileStream writer = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                writer.Write(imgBytes, 0, imgBytes.Length);
                writer.Flush();
            }

            // The stored path, modify time, MD5 and size all describe the file just written. The
            // record is then inserted through mUserResDAOper, not through mUserResourceDA.
            userRes.FullPath = filePath;
            userRes.ModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            userRes.FileMd5 = new Md5Helper().GetFileMd5Value(filePath);
            userRes.FileSize = UtilityHelper.GetFileSize(filePath);

            mUserResDAOper.InsertUserResurce(userRes);
            return 0;
        }

        /// <summary>
        ///     更新数据库加密信息
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="strEcryType"></param>
        /// <param name="strFullPath"></param>
        private void UpdateUserRes(string Id, string strEcryType, string strFullPath)
        {
            // MD5 and size are read from the file at strFullPath when this runs, so callers call
            // it only after that file is in place.
            var modifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            var strMd5 = new Md5Helper().GetFileMd5Value(strFullPath); //加密的文件Md5
            var fileSize = UtilityHelper.GetFileSize(strFullPath);
            mUserResourceDA.UpdateResAesInfo(Id
                , strEcryType
                , modifyTime
                , strMd5
                , fileSize, strFullPath);
        }

        /// <summary>
        /// 翻页，跳转到指定页面
        /// </summary>
        /// <param name="pageIndex">需要跳转到的页面Index</param>
        public void TurnPage(int pageIndex)
        {
            try
            {
                // In double-sheet mode the right page is CurLeftPage + 1, so a request for either
                // visible page does nothing. Example: with left page 10 shown, a request for 10 or
                // 11 returns, and a request for 12 turns.
                var curIndex = ucReader.CurLeftPage;
                if (curIndex == pageIndex){ return;}
                if (ucReader.IsDoubleSheet()){ if ((curIndex = curIndex + 1) == pageIndex) { return; } }

                // The drawing is saved before moving, so it is stored against the page being left.
                // The page-change notice then receives the page number mapped from the index.
                SaveDrawData();
                ucReader.GoToPage(pageIndex);
                InternalOnPageIndexChanged(false, mTextbookHelper.GetPageNum(pageIndex));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// The path is returned unchanged when it is blank, when the file exists, or when its
        /// extension is not a key of ExtensionMap. Otherwise the mapped extension is tried and that
        /// path is returned only if it exists. Example: a missing x.a whose ".a" maps to ".b"
        /// returns x.b if x.b exists, else x.a.
        /// </summary>
        public string GetRealMediaPath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return filePath;
            }
            if (File.Exists(filePath))
            {
                return filePath;
            }
            var ext = Path.GetExtension(filePath);
            if (!FileFormat.ExtensionMap.ContainsKey(ext))
            {
                return filePath;
            }

            var realPath = Path.ChangeExtension(filePath, FileFormat.ExtensionMap[ext]);
            if (File.Exists(realPath))
            {
                return realPath;
            }

            return filePath;
        }

        /// <summary>
        /// The flag is checked both before and inside the lock, so the folder and junction work
        /// runs only once while the flag stays set. The flag is set even after an exception, so a
        /// failed attempt is not retried and mIsUserDataLinkExist stays as it was.
        /// </summary>
        private void CreateUserDataFolderLink()
        {
            if (mIsUserDataFolderHandled)
            {
                return;
            }

            lock (mObjLock)
            {
                // 解决窗口已经有一个文档被打开的问题。
                if (mIsUserDataFolderHandled)
                {
                    return;
                }

                try
                {
                    if (!Directory.Exists(LantevanPathHelper.GetUserDataFolder()))
                    {
                        Directory.CreateDirectory(LantevanPathHelper.GetUserDataFolder());
                    }

                    // 创建设备联接
                    DiskJunctionHelper.Create(LantevanPathHelper.GetUserDataFolderLink(), LantevanPathHelper.GetUserDataFolder(), createIfInvalid: true);
                    mIsUserDataLinkExist = DiskJunctionHelper.Exists(LantevanPathHelper.GetUserDataFolderLink());

                    // 隐藏设备链接
                    Functions.HideFolderOrFile(Directory.GetParent(LantevanPathHelper.GetUserDataFolderLink()).FullName);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }

                mIsUserDataFolderHandled = true;
            }
        }

        /// <summary>
        /// The whole path is lowercased before the data-folder prefix is replaced by the link path.
        /// Example: "&lt;Data&gt;\Sub\File.DOCX" becomes "&lt;link&gt;\sub\file.docx". A path
        /// outside the data folder comes back only lowercased.
        /// </summary>
        private string GetLinkedFolderPath(string originPath)
        {
            try
            {
                // 如果有异常，直接返回原始路径。
                if (string.IsNullOrWhiteSpace(originPath) || !mIsUserDataLinkExist)
                {
                    return originPath;
                }
                // 如果没有异常，替换可能存在的长路径文件夹名为短文件夹名。
                return originPath.ToLowerInvariant().Replace(LantevanPathHelper.GetUserDataFolder().ToLowerInvariant(), LantevanPathHelper.GetUserDataFolderLink().ToLowerInvariant());
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return originPath;
            }
        }

        private string GetCurAppBgImg()
        {
            string tmpFullPath = "";
            try
            {
                // Path.GetTempFileName creates an empty temp file. The screenshot goes to a second
                // file whose name is that one with "bg.png" appended.
                tmpFullPath = Path.GetTempFileName() + "bg.png";
                var hWndHelper = new WindowInteropHelper(mTextbookOverlay);
                using (var bmp = ScreenCaptureHelper.CaptureWindow(hWndHelper.Handle, false))
                {
                    // When the capture returns null nothing is saved, but the path is still
                    // returned. Only an exception makes the method return null.
                    bmp?.Save(tmpFullPath);
                }

                return tmpFullPath;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// 获取资源封面地址，本地路径或在线路径
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        internal string GetResThumbUrl(string bookId, string resId)
        {
            // The relative cloud path from GetResThumbFileUrl is resolved for the ReadMachine
            // device flag. GetResPreviewUrl does the same with the preview path.
            return TransFileCommonHelper.GetResUrl(DeviceFlags.ReadMachine, GetResThumbFileUrl(bookId, resId));
        }

        /// <summary>
        /// 获取资源预览图地址，本地路径或在线路径
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        internal string GetResPreviewUrl(string bookId, string resId)
        {
            return TransFileCommonHelper.GetResUrl(DeviceFlags.ReadMachine, GetResPreviewFileUrl(bookId, resId));
        }

        internal string GetResThumbFileUrl(string bookId, string resId)
        {
            // Thumbnail and preview paths share the book/resource layout and differ only in the
            // file name: thumb0.jpg here, prev0.jpg below.
            return string.Format("/pub_cloud/21/{0}/{1}/thumb0.jpg", bookId, resId);
        }

        internal string GetResPreviewFileUrl(string bookId, string resId)
        {
            return string.Format("/pub_cloud/21/{0}/{1}/prev0.jpg", bookId, resId);
        }

        internal CoursewareAnnotContentModel ConvertResToAnnotModel(ResourcesModel res)
        {
            CoursewareAnnotContentModel annotContentModel = null;

            // Content type defaults to Img. In the LinkType switch only Video changes it, while
            // Audio and Img keep Img.
            int contentType = (int)AnnotContentType.Img;

            switch (res.LinkType)
            {
                case (int)ReslinkType.Video:
                    contentType = (int)AnnotContentType.Video;

                    break;

                case (int)ReslinkType.Audio:
                    break;

                case (int)ReslinkType.Img:
                    break;
            }

            // These Gallery checks override the LinkType result: a Gallery value of 4 gives
            // SanMaoBook, and a value equal to ReslinkType.DictTranslate gives DictTranslate. The
            // two branches below replace the content type entirely.
            if (res.Gallery == 4)
            {
                contentType = (int)AnnotContentType.SanMaoBook;
            }
            else if (res.Gallery == (int)ReslinkType.DictTranslate)
            {
                contentType = (int)AnnotContentType.DictTranslate;
            }

            if (res.Gallery == (int)GalleryResComeFrom.PrecisionProfessionForStudy)
            {
                annotContentModel = new CoursewareAnnotContentModel
                {
                    Id = res.ResID,
                    ResType = (int)AnnotContentType.PrecisionProfessionForStudy,
                    FilePath = res.FilePath,
                    Title = res.Title,
                    TurnPageInfo = res.TurnPage,
                    GotoPageIndex = -1,
                    Yhlx = res.Yhlx,
                };
            }
            else if (res.Gallery == (int)GalleryResComeFrom.SpeechEvaluatorForRead)
            {
                // For read-aloud evaluation the file path comes from Ex4. When Ex4 is empty it is
                // loaded from the resource table and written back onto the caller's res object.
                if (string.IsNullOrEmpty(res.Ex4))
                {
                    var resDa = new ResourcesDataAccess();
                    var tmpRes = resDa.GetResInfoByResId(res.ResID);
                    if (tmpRes != null)
                    {
                        res.Ex4 = tmpRes.Ex4;
                    }
                }

                annotContentModel = new CoursewareAnnotContentModel
                {
                    Id = res.ResID,
                    ResType = (int)AnnotContentType.SpeechEvaluatorForRead,
                    FilePath = res.Ex4,
                    Title = res.Title,
                    TurnPageInfo = res.TurnPage,
                    GotoPageIndex = -1,
                    Yhlx = res.Yhlx,
                };
            }
            else
            {
                // HTML resources keep their parent folder name with the file name, so
                // ".../pkg/index.html" becomes "pkg\index.html". Other formats keep only the file
                // name.
                var dirPath = res.FileFormat.EndsWith("html", StringComparison.OrdinalIgnoreCase) ? Path.GetFileName(Path.GetDirectoryName(res.FilePath)) + "\\" + Path.GetFileName(res.FilePath) : Path.GetFileName(res.FilePath);
                annotContentModel = new CoursewareAnnotContentModel
                {
                    Id = res.ResID,
                    ResType = contentType,
                    FilePath = dirPath,
                    Title = res.Title,
                    TurnPageInfo = res.TurnPage,
                    GotoPageIndex = -1,
                    Yhlx = res.Yhlx,
                };
            }

            // These fields are set after every branch. The thumbnail is the relative preview path,
            // not the resolved URL from GetResPreviewUrl.
            annotContentModel.TextBookId = res.TbId;
            annotContentModel.ThunbImg = GetResPreviewFileUrl(res.TbId, res.ResID);

            return annotContentModel;
        }

        #region 打开教材

        /// <summary>
        /// 子类接口，返回已经解析好的DicIndexByPageNum字典集合，格式为（key:页码页码值，value:ImageUrl）。
        /// </summary>
        public Dictionary<int, int> DicIndexByPageNum => mDicIndexByPageNnum;

        /// <summary>
        /// 子类接口，返回已经解析好的DicPageNumByIndex字典集合。格式为（key:ImageUrl，value:页码值）。
        /// </summary>
        public Dictionary<int, int> DicPageNumByIndex => mDicPageNumByIndex;

        /// <summary>
        /// 子类接口，返回已经解析好的lstPageNum集合
        /// </summary>
        public List<int> LstPageNum => mlstPageNum;

        /// <summary>
        /// A busy worker makes the request fail right away, and this is reported through the
        /// callback, the log and a message-bus toast. If InitOpenTextbookThread has not run,
        /// mOpenTextBook is null and the exception is only logged by the catch below.
        /// </summary>
        protected void InternalOpenTextbook(List<UserResourceModel> userResList = null)
        {
            try
            {
                if (mOpenTextBook.IsBusy)
                {
                    NotifyOpenBookReusltCallBack?.Invoke(false, TextbookID, "教材正在打开");
                    LogHelper.Instance.Error("教材正在打开！");
                    MessageBus.Default.Send(new ToastInfo
                    {
                        Content = "教材正在打开",
                        IconType = ToastMessageIconType.Info
                    }, SdkConstants.MESSAGEBUS_TOKEN_MYTEXTBOOK);
                    return;
                }

                var tbId = TextbookID;
                // The collection's textbook id is set before the parameters are checked, so it
                // changes even when this open is rejected.
                lantevan.sdk.reader.ViewModel.MyCollectionViewModel.Instance.TextbookId = TextbookID;
                var userId = UserId;
                if (string.IsNullOrEmpty(tbId)
                    || string.IsNullOrEmpty(userId)
                    )
                {
                    var sbErr = $"参数不正确。tbId={tbId},userId={userId}";
                    NotifyOpenBookReusltCallBack?.Invoke(false, TextbookID, sbErr);
                    LogHelper.Instance.Error(sbErr);
                    CustomMessageBox.Info("打开教材的参数错误，请联系管理员!", owner: this);
                    return;
                }

                // The tracking event is recorded and synced before the background work starts.
                TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx200001", Passive = tbId, FromPos = mClassPath + ".InternalOpenTextbook", Params = string.Format("教材id:" + tbId) });
                TrackerManager.Tracker.NotifySync();

                // Hot zones are switched on exactly when the app is in internal use.
                CommonParamter.Instance.HotZoneSwitch = CommonParamter.Instance.IsInternalUse;

                // The lock overlay and loading animation appear before the worker starts. The work
                // and its completion run in mOpenTextBook_DoWork and
                // mOpenTextBook_RunWorkerCompleted.
                mTextbookCore.ucLock.Visibility = Visibility.Visible;
                mTextbookCore.ucLock.LoadingStart();
                // The worker receives user id, textbook id and the optional resource list as one
                // tuple; the list may be null.
                var tuplePar = Tuple.Create(userId, tbId, userResList);
                mOpenTextBook.RunWorkerAsync(tuplePar);
                mShowErrInfo = false;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开教材失败调用：[OpenBookFileByBookID}。" + ex);
            }

        }

        /// <summary>
        /// 初始化打开教材线程
        /// </summary>
        private void InitOpenTextbookThread()
        {
            // BackgroundWorker runs DoWork on a pool thread and raises RunWorkerCompleted through
            // the synchronization context present when RunWorkerAsync is called. Called from the
            // window, that is its UI thread.
            mOpenTextBook = new BackgroundWorker();
            //工作线程
            mOpenTextBook.DoWork += mOpenTextBook_DoWork;
            //完成回调（UI线程）
            mOpenTextBook.RunWorkerCompleted += mOpenTextBook_RunWorkerCompleted;

            this.InitToolBar();
        }
        #endregion
    }
}
