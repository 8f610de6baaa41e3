using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SpeechEvaluator.Model;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.PdfComment;
using lantevan.sdk.utility.View;
using Xilium.CefGlue;
using PlayerPara = lantevan.sdk.reader.View.PlayerPara;
using PlayerMode = lantevan.sdk.reader.View.PlayerMode;

namespace lantevan.sdk.reader.TextbookUtils
{
    /// <summary>
    /// 教材资源窗口: decrypts a textbook's resources and opens each in its window (H5 page, image
    /// viewer, audio or video player, GeoGebra, PDF, flash, online preview, speech evaluation),
    /// owned by the host window; keeps the open ones so that they can be closed together, and tells
    /// the host when one opens and closes.
    /// </summary>
    public sealed class BookResHelper : IDisposable
    {
        private static readonly string[] mOnlinePreviewFormats = { ".pdf", ".doc", ".docx", ".ppt", ".pptx", ".xls", ".xlsx", ".txt" };

        private readonly EncryptorHelper mEncryptorHelper = new EncryptorHelper();

        private readonly List<Window> mResWindows = new List<Window>();

        private Window mHostWin;

        /// <param name="hostWin">The owner of the resource windows (none: they stand alone).</param>
        public BookResHelper(Window hostWin)
        {
            mHostWin = hostWin;
        }

        /// <summary>Told the id and kind of each resource window that closed (statistics).</summary>
        public event Action<string, WindowObjectType> CommonCloseExMehtod;

        /// <summary>Told each resource window that opened, with its resource id.</summary>
        public event Action<Window, string> OpenResMethod2;

        /// <summary>Told each window opened for a resource model (the reviewers' tool follows it).</summary>
        public event Action<Window, BaseModel, bool> OpenResExMehtod;

        /// <summary>Called when a resource window closed.</summary>
        public Action CloseExMehtod { get; set; }

        /// <summary>Called with the analytics data of a resource window that closed.</summary>
        public Action<BookResAnalyticsData> CloseResMethod { get; set; }

        /// <summary>While set, CloseResWindow leaves the audio and video players open.</summary>
        public bool StopClosePlayers { get; set; }

        /// <summary>Whether the server's online preview shows files of the format.</summary>
        public static bool IsSupportFormat(string fileFormat)
        {
            string ext = (fileFormat ?? string.Empty).ToLowerInvariant();
            if (ext.Length > 0 && !ext.StartsWith("."))
            {
                ext = "." + ext;
            }
            return FileFormat.lstFormateImage.Contains(ext) || FileFormat.lstFormateSound.Contains(ext)
                || FileFormat.lstFormateMV.Contains(ext) || mOnlinePreviewFormats.Contains(ext);
        }

        #region 解密
        /// <summary>
        /// 解密 普通的教材资源: images are used in place; other files are decrypted from srcDir to
        /// destDir. Returns the file to open (which may not exist when the source is missing).
        /// </summary>
        public string DecryptNormalRes(string relativeResPath, string srcDir, string destDir)
        {
            string srcPath = Path.Combine(srcDir, relativeResPath);
            if (FileFormat.lstFormateImage.Contains(Path.GetExtension(relativeResPath).ToLowerInvariant()))
            {
                return srcPath;
            }
            string destPath = Path.Combine(destDir, relativeResPath);
            if (File.Exists(srcPath))
            {
                mEncryptorHelper.FileDecrypt(srcPath, destPath);
            }
            return destPath;
        }

        /// <summary>
        /// 解密 画廊资源: the gallery zip is unpacked once next to itself, into the folder named
        /// after the zip up to its first underscore; returns that folder.
        /// </summary>
        public string DecryptGalleryRes(string relativeResPath, string srcDir, string destDir)
        {
            string folderName = Path.GetFileNameWithoutExtension(relativeResPath);
            int index = folderName.IndexOf('_');
            if (index > 0)
            {
                folderName = folderName.Substring(0, index);
            }
            string destPath = Path.Combine(srcDir, folderName);
            string zipPath = Path.Combine(srcDir, relativeResPath);
            if (!Directory.Exists(destPath) && File.Exists(zipPath))
            {
                DotZipHelper.Decompression(zipPath, srcDir, true);
            }
            return destPath;
        }

        /// <summary>
        /// 解密 H5: the page's package (the file at the page's path, encrypted unless isEcyrpt is
        /// false) is unpacked into destDir; returns the page there, in the folder named after the
        /// page's folder up to its first underscore.
        /// </summary>
        public string DecryptH5Res(string relativeResPath, string srcDir, string destDir, bool isEcyrpt = true)
        {
            string folderName = Path.GetDirectoryName(relativeResPath) ?? string.Empty;
            int index = folderName.IndexOf('_');
            if (index > 0)
            {
                folderName = folderName.Substring(0, index);
            }
            string destPath = Path.Combine(destDir, folderName, Path.GetFileName(relativeResPath));
            string srcPath = Path.Combine(srcDir, PathHelper.GetConvertPath(relativeResPath));
            if (File.Exists(srcPath))
            {
                string zipPath = srcPath;
                if (isEcyrpt)
                {
                    zipPath = Path.Combine(destDir, Path.GetDirectoryName(relativeResPath) ?? string.Empty, "temp.zip");
                    mEncryptorHelper.FileDecrypt(srcPath, zipPath);
                }
                DotZipHelper.Decompression(zipPath, destDir, true);
                if (isEcyrpt)
                {
                    ThreadEx.Run(() =>
                    {
                        try
                        {
                            File.Delete(zipPath);
                        }
                        catch
                        {
                        }
                    });
                }
            }
            return destPath;
        }
        #endregion

        #region 打开资源窗口
        /// <summary>
        /// Opens an H5 page (a local page or a url).
        /// </summary>
        /// <param name="deleteLocalFolder">The page's decrypted folder goes when the window closes.</param>
        /// <param name="isEmbededPlay">The page plays over its place in the textbook.</param>
        public H5ViewPlayer OpenH5Resource(string filePath, string resId, WindowObjectType windowType, string title = "",
            CefRequestHandler requestHandler = null, Window owner = null, BookResAnalyticsData resData = null, BaseModel resource = null,
            bool deleteLocalFolder = false, bool isEmbededPlay = false, bool isPopMenuRes = false)
        {
            var player = new H5ViewPlayer(filePath, title, requestHandler, deleteLocalFolder, isEmbededPlay);
            ShowResWindow(player, resId, windowType, owner, resData, resource, isPopMenuRes);
            return player;
        }

        /// <summary>
        /// Opens the H5 page of a question tip; the window stands for refId (the resource the tip
        /// refers to) when there is one.
        /// </summary>
        public H5ViewPlayer OpenH5Resource(string filePath, string resId, WindowObjectType windowType, string title,
            CefRequestHandler requestHandler, string refId, BookResAnalyticsData resData, BaseModel resource)
        {
            return OpenH5Resource(filePath, string.IsNullOrEmpty(refId) ? resId : refId, windowType, title, requestHandler, null, resData, resource);
        }

        /// <summary>
        /// Opens an unpacked H5 story (story.html with its data folder) in the slide player.
        /// </summary>
        public SliderH5Player OpenH5Resource(string htmlFullPath, string title, string dataFolderPath)
        {
            var player = new SliderH5Player(htmlFullPath, title) { DataFolderPath = dataFolderPath };
            ShowResWindow(player, string.Empty, WindowObjectType.Normal, null, null, null, false);
            return player;
        }

        /// <summary>Opens a web page.</summary>
        public H5ViewPlayer OpenOnlineH5Resource(string url, string title)
        {
            return OpenH5Resource(url, string.Empty, WindowObjectType.Normal, title);
        }

        /// <summary>
        /// Opens a resource in the server's preview page (a local page given the resource's query).
        /// </summary>
        /// <param name="target">The element the preview is for; its window owns the preview unless owner is given.</param>
        public H5ViewPlayer OpenOnlineRes(string previewPage, string param, FrameworkElement target, string resId = "",
            WindowObjectType windowType = WindowObjectType.Normal, Window owner = null)
        {
            string page = Path.IsPathRooted(previewPage) ? previewPage : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, previewPage);
            string url = new Uri(page).AbsoluteUri + "?" + param;
            return OpenH5Resource(url, resId, windowType, string.Empty, null, owner ?? (target == null ? null : Window.GetWindow(target)));
        }

        /// <summary>Opens a flash animation (its page) in the H5 player.</summary>
        public H5ViewPlayer OpenLocalResflash(string swfPath, string resId, WindowObjectType windowType, string caption, string title,
            Window owner = null, bool isAutoPlay = true)
        {
            return OpenH5Resource(new Uri(swfPath).AbsoluteUri, resId, windowType, title, null, owner);
        }

        /// <summary>Opens the images in the picture viewer.</summary>
        /// <param name="startIndex">The image shown first.</param>
        public PicturePreview OpenImageResource(List<string> imgUrlList, string resId, WindowObjectType windowType, BookResAnalyticsData resData = null,
            int startIndex = 0, Window owner = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            var viewer = new PicturePreview { ResId = resId };
            var images = imgUrlList.Skip(startIndex).Concat(imgUrlList.Take(startIndex)).ToList();
            if (!viewer.InitData(images))
            {
                LogHelper.Instance.Error("打开图片资源失败：" + resId);
                return null;
            }
            ShowResWindow(viewer, resId, windowType, owner, resData, resource, isPopMenuRes);
            return viewer;
        }

        /// <summary>Opens the images in the pop-up viewer (a document image shown over the page).</summary>
        public PopupImageViewer OpenPopupImageResource(List<string> imgUrlList, string resId, WindowObjectType windowType, BookResAnalyticsData resData,
            int resType, Window owner = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            var viewer = new PopupImageViewer { ResId = resId };
            if (!viewer.InitData(imgUrlList))
            {
                LogHelper.Instance.Error("打开图片资源失败：" + resId);
                return null;
            }
            ShowResWindow(viewer, resId, windowType, owner, resData, resource, isPopMenuRes);
            return viewer;
        }

        /// <summary>
        /// Plays audio; turnPage is told the page to turn to at each time in dicTurnToNextPage.
        /// </summary>
        public EditableAudioPlayer OpenAudioResource(PlayerPara playerPara, SortedDictionary<int, int> dicTurnToNextPage, bool isVisible,
            TurnPage turnPage, BookResAnalyticsData resData, string resId, WindowObjectType windowType = WindowObjectType.Embedded,
            Window owner = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            playerPara.IsVisible = isVisible;
            var player = new EditableAudioPlayer(playerPara, dicTurnToNextPage) { TurnPageCallBack = turnPage };
            ShowResWindow(player, resId, windowType, owner, resData, resource, isPopMenuRes);
            return player;
        }

        /// <summary>
        /// Plays audio with the clip controls (start and end times); OnOkClick is told the clip.
        /// </summary>
        public EditableAudioPlayer OpenEditableAudioResource(string filePath, string title, SortedDictionary<int, int> dicTurnToNextPage,
            TurnPage turnPage, BookResAnalyticsData resData, string resId, WindowObjectType windowType = WindowObjectType.Embedded,
            Window owner = null, string startTime = null, string endTime = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            var playerPara = new PlayerPara { FilePath = filePath, Title = title, StartTime = startTime, EndTime = endTime, PlayerMode = PlayerMode.Edit };
            return OpenAudioResource(playerPara, dicTurnToNextPage, true, turnPage, resData, resId, windowType, owner, resource, isPopMenuRes);
        }

        /// <summary>Plays a video (normal or mini player, as the parameters say).</summary>
        public EditableMediaPlayer OpenVideoResource(PlayerPara playerPara, BookResAnalyticsData resData, string resId,
            WindowObjectType windowType = WindowObjectType.Embedded, Window owner = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            var player = new EditableMediaPlayer(playerPara);
            ShowResWindow(player, resId, windowType, owner, resData, resource, isPopMenuRes);
            return player;
        }

        /// <summary>
        /// Plays a video with the clip controls (start and end times); OnOkClick is told the clip.
        /// </summary>
        public EditableMediaPlayer OpenEditableVideoResource(string filePath, string title, string startTime, string endTime,
            BookResAnalyticsData resData, string resId, WindowObjectType windowType = WindowObjectType.Embedded, Window owner = null,
            BaseModel resource = null, bool isPopMenuRes = false)
        {
            var playerPara = new PlayerPara { FilePath = filePath, Title = title, StartTime = startTime, EndTime = endTime, PlayerMode = PlayerMode.Edit };
            return OpenVideoResource(playerPara, resData, resId, windowType, owner, resource, isPopMenuRes);
        }

        /// <summary>
        /// Opens a GeoGebra file (or an empty board) in the GeoGebra page of the tool; saveFunc is
        /// given what the page saves (the file and its picture, base64) and returns 0 on success.
        /// </summary>
        public GGBToolWindow OpenGGB(string ggbHtmlPath, string ggbFile, bool isEditMode = true, Func<string, string, int> saveFunc = null,
            BookResAnalyticsData resData = null, string resId = "", WindowObjectType windowType = WindowObjectType.Embedded,
            Window owner = null, BaseModel resource = null, bool isPopMenuRes = false)
        {
            string url = new Uri(ggbHtmlPath).AbsoluteUri + "?edit=" + (isEditMode ? "1" : "0")
                + (string.IsNullOrEmpty(ggbFile) ? string.Empty : "&file=" + Uri.EscapeDataString(ggbFile));
            var win = new GGBToolWindow(url, saveFunc);
            ShowResWindow(win, resId, windowType, owner, resData, resource, isPopMenuRes);
            return win;
        }

        /// <summary>Opens a PDF in the PDF viewer.</summary>
        public PDFViewer OpenPDF(string pdfPath, string resId, WindowObjectType windowType, Window owner, BookResAnalyticsData resData = null,
            BaseModel resource = null, bool isUserRes = true, bool isPopMenuRes = false)
        {
            var viewer = new PDFViewer { PDFPath = pdfPath, IsUserRes = isUserRes };
            viewer.Loaded += (sender, e) =>
            {
                viewer.InternalLoadReader();
                viewer.OpenPDf(pdfPath);
            };
            ShowResWindow(viewer, resId, windowType, owner, resData, resource, isPopMenuRes);
            return viewer;
        }

        /// <summary>Opens a file (or a url) in the program the system has for it.</summary>
        public void OpenLocalFile(string path, string resId, WindowObjectType windowType)
        {
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开文件失败：" + path + " " + ex.Message);
            }
        }

        /// <summary>Opens the speech-evaluation tool for the textbook.</summary>
        public H5ViewPlayer OpenSpeechEvaluator(string tbId, Window owner, string toolId, WindowObjectType windowType)
        {
            return OpenH5Resource(GetToolPage(toolId) + "?tb_id=" + Uri.EscapeDataString(tbId ?? string.Empty), toolId, windowType, string.Empty, null, owner);
        }

        /// <summary>Opens the speech-evaluation tool on a textbook's voice resource.</summary>
        public H5ViewPlayer OpenSpeechEvaluator(ResourcesModel model, SpeechTestType type, Window owner, BookResAnalyticsData resData = null,
            string resId = "", WindowObjectType windowType = WindowObjectType.NormalRes)
        {
            string url = GetToolPage(((int)SELMELIO.Enums.AppType.SpecialtyScoring).ToString())
                + string.Format("?tb_id={0}&res_id={1}&type={2}", Uri.EscapeDataString(model.TbId ?? string.Empty), Uri.EscapeDataString(model.ResID ?? string.Empty), (int)type);
            return OpenH5Resource(url, resId, windowType, model.Title, null, owner, resData, model);
        }

        private static string GetToolPage(string toolId)
        {
            var app = AppUpdateHelper.Instance.GetAppEntity(toolId);
            string page = Path.Combine(LantevanPathHelper.GetAppToolPath(toolId), string.IsNullOrEmpty(app?.exeName) ? "index.html" : app.exeName);
            return new Uri(page).AbsoluteUri;
        }

        private void ShowResWindow(Window win, string resId, WindowObjectType windowType, Window owner, BookResAnalyticsData resData, BaseModel resource, bool isPopMenuRes)
        {
            owner = owner ?? mHostWin;
            if (owner != null && owner != win && owner.IsLoaded)
            {
                win.Owner = owner;
            }
            win.SetId(resId);
            if (resData != null)
            {
                win.SetAData(resData);
            }
            win.WatchClosed();
            win.Closed += (sender, e) =>
            {
                mResWindows.Remove(win);
                CommonCloseExMehtod?.Invoke(resId, windowType);
                CloseExMehtod?.Invoke();
                CloseResMethod?.Invoke(resData);
            };
            mResWindows.Add(win);
            win.Show();
            OpenResMethod2?.Invoke(win, resId);
            if (resource != null)
            {
                OpenResExMehtod?.Invoke(win, resource, isPopMenuRes);
            }
        }
        #endregion

        #region 关闭资源窗口
        /// <summary>Whether a resource window is open.</summary>
        public bool HasOpenedRes()
        {
            return mResWindows.Any(win => !win.IsClosed());
        }

        /// <summary>
        /// Closes the open resource windows: the picture viewers only when isClosePicView, the
        /// audio and video players only when isPlayer (and StopClosePlayers is not set).
        /// </summary>
        public void CloseResWindow(bool isClosePicView = true, bool isPlayer = false)
        {
            foreach (var win in mResWindows.ToList())
            {
                bool isPicView = win is PicturePreview || win is PopupImageViewer;
                bool isMediaPlayer = win is EditableAudioPlayer || win is EditableMediaPlayer;
                if ((isPicView && !isClosePicView) || (isMediaPlayer && (!isPlayer || StopClosePlayers)))
                {
                    continue;
                }
                win.Close();
            }
        }

        /// <summary>
        /// Closes the spotlight and clip windows, but the clip of objId when one is given.
        /// </summary>
        public void CloseMaskWin(string objId = "")
        {
            foreach (var win in Application.Current.Windows.OfType<Window>().ToList())
            {
                if ((win is MaskProWindowNew proWin && (string.IsNullOrEmpty(objId) || proWin.ObjectId != objId))
                    || (win is MaskWindowNew && string.IsNullOrEmpty(objId)))
                {
                    win.Close();
                }
            }
        }

        /// <summary>Closes the annotation settings window.</summary>
        public void ClosePdfCommentSettingWin()
        {
            foreach (var win in Application.Current.Windows.OfType<PdfCommentSettingWin>().ToList())
            {
                win.Close();
            }
        }
        #endregion

        public void Dispose()
        {
            CloseResWindow(true, true);
            mHostWin = null;
        }
    }
}
