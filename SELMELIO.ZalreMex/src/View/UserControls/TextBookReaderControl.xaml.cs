using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxlaNia;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 教材阅读控件: the PDF reader (ucReader) with the book's page numbering, the pins of user
    /// and book resources, their tooltips and their context menu.
    /// </summary>
    public partial class TextBookReaderControl : UserControl
    {
        /// <summary>
        /// Side of a resource pin, in page coordinates.
        /// </summary>
        private const float PIN_SIZE = 32f;
        /// <summary>
        /// Zoom moves by 10 per click and never goes above 400 when zooming in.
        /// </summary>
        private const int ZOOM_STEP = 10;
        private const int ZOOM_MAX = 400;

        private readonly List<AnnotTooltipModel> mAnnotTooltips = new List<AnnotTooltipModel>();
        private readonly JsonHelper mJsonOper = new JsonHelper();
        private string mContextMenuTag = string.Empty;
        private OpenPDFFileParamter mParamter;
        /// <summary>
        /// Maps page number to page index, as filled in OpenPDFByBookID.
        /// </summary>
        private Dictionary<int, int> mPageNumByIndex = new Dictionary<int, int>();

        public event SELMELIO.Utilities.EventHandler<RoutedEventArgs> CmAnnotClosed;
        public event SELMELIO.Utilities.EventHandler<RoutedEventArgs> AnnotDeleteClick;
        public event SELMELIO.Utilities.EventHandler<RoutedEventArgs> AnnotDownloadClick;
        public event SELMELIO.Utilities.EventHandler<RoutedEventArgs> AnnotReameClick;
        public event SELMELIO.Utilities.EventHandler<RoutedEventArgs> AnnotSyncClick;

        public TextBookReaderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 教材目录的批注信息（打开时传入）
        /// </summary>
        public List<TextbookCatalogModel> CatalogList { get; private set; }

        /// <summary>
        /// 打开教材: opens the PDF, numbers its pages (the pages from BookPageIndexS to
        /// BookPageIndexE carry the numbers from BookFirstPageNum on), imports the user's FDF and
        /// pins the book's and the user's resources. Item2 maps a page index to its page number and
        /// Item3 a page number to its index; Item1 is false when the file could not be opened.
        /// </summary>
        public Tuple<bool, Dictionary<int, int>, Dictionary<int, int>> OpenPDFByBookID(OpenPDFFileParamter paramter,
            List<YResourcesModel> resList, List<UserResourceModel> userResList, List<TextbookCatalogModel> catalogList)
        {
            var failed = Tuple.Create(false, (Dictionary<int, int>)null, (Dictionary<int, int>)null);
            // A missing file fails before the reader is touched.
            if (paramter == null || string.IsNullOrEmpty(paramter.PDFFilePath) || !File.Exists(paramter.PDFFilePath))
            {
                return failed;
            }
            // The reader's PDF control is made on the first open, once the window is up (as lantevan.sdk.reader's BaseBookReader does),
            // on the UI thread: the book opens on a worker (MainWindow's mOpenTextBook).
            Dispatcher.Invoke(() => ucReader.InitPdfSDK());
            // Any open book is closed first; mParamter, CatalogList and the tooltips are replaced
            // only after a successful open.
            ucReader.ClosePdfFile();
            if (!ucReader.OpenFile(paramter.PDFFilePath, null))
            {
                return failed;
            }
            mParamter = paramter;
            CatalogList = catalogList;
            mAnnotTooltips.Clear();

            var indexToNum = new Dictionary<int, int>();
            var numToIndex = new Dictionary<int, int>();
            int pageCount = ucReader.GetPDFPageCount();
            // E of 0 or less means up to the last page, and a larger E is capped there. Example:
            // 100 pages and E 120 give last 99.
            int last = paramter.BookPageIndexE > 0 ? Math.Min(paramter.BookPageIndexE, pageCount - 1) : pageCount - 1;
            // A negative S starts at index 0.
            for (int index = Math.Max(0, paramter.BookPageIndexS); index <= last; index++)
            {
                // Example: S 4 and first number 1 make index 4 page 1 and index 10 page 7; pages
                // before S get no number.
                int pageNum = paramter.BookFirstPageNum + index - paramter.BookPageIndexS;
                indexToNum[index] = pageNum;
                // Numbers rise by one with the index, so no number maps to two indexes.
                numToIndex[pageNum] = index;
            }
            // Kept so a screen capture can turn the current index back into a page number.
            mPageNumByIndex = numToIndex;

            if (!string.IsNullOrEmpty(paramter.FDFFilePath) && File.Exists(paramter.FDFFilePath))
            {
                // The user's FDF annotations are imported before any pins are added.
                ucReader.ImportAnnotsFromFDFFile(paramter.FDFFilePath);
            }
            // A null list counts as empty; resources on pages with no number are not pinned.
            foreach (var res in resList ?? new List<YResourcesModel>())
            {
                int index;
                if (numToIndex.TryGetValue(res.PageNum, out index))
                {
                    AddBookRes(index, res);
                }
            }
            foreach (var userRes in userResList ?? new List<UserResourceModel>())
            {
                int index;
                // Resources of other books are skipped even on a numbered page.
                if (userRes.Tbid == paramter.TextBookID && numToIndex.TryGetValue(userRes.PageNum, out index))
                {
                    AddUserRes(index, userRes, false);
                }
            }
            return Tuple.Create(true, indexToNum, numToIndex);
        }

        /// <summary>
        /// 在页面上添加用户资源图钉: OriTreePos holds ",页码,left,top,right,bottom"; without a
        /// position the pin goes to the page's top left corner. A note shows the note icon.
        /// </summary>
        public PDFAnnot AddUserRes(int pageIndex, UserResourceModel userRes, bool isRefresh)
        {
            if (userRes == null)
            {
                return null;
            }
            // Default pin: 10 units in from the left and from the top. Y grows upward here, so top
            // is page height minus 10 and bottom lies 32 below it.
            float left = 10f, top = ucReader.GetPageHeight(pageIndex) - 10f, right = left + PIN_SIZE, bottom = top - PIN_SIZE;
            string[] pos = (userRes.OriTreePos ?? string.Empty).Split(',');
            // Fewer than six fields keep the default; a field that fails to parse becomes 0,
            // because TryParse sets its output to 0 on failure.
            if (pos.Length >= 6)
            {
                float.TryParse(pos[2], out left);
                float.TryParse(pos[3], out top);
                float.TryParse(pos[4], out right);
                float.TryParse(pos[5], out bottom);
            }
            bool isNote = userRes.PvtbizType == PvtbizType.PRIVATE_NOTE;
            var content = new AnnotContentModel
            {
                Id = userRes.ID,
                ResType = (int)(isNote ? ResType.Note : ResType.UserRes),
                FilePath = userRes.FilePath,
                Title = userRes.Title,
                PageNum = userRes.PageNum,
                GotoPageIndex = -1
            };
            string image = isNote ? LantevanLocalPath.GetNoteImagePath()
                : LantevanLocalPath.GetImagePath(userRes.FileFormat, false, userRes.PosType != (int)ResourcePosType.Cloud);
            var annot = ucReader.AddImageAnnot(image, left, top, right, bottom, mJsonOper.SerializeString(content), pageIndex, userRes.ID);
            // The tooltip is kept only when the pin was placed. Refresh is optional so that
            // opening a book adds many pins without a repaint each.
            if (annot != null)
            {
                AddAnnotTooltip(new AnnotTooltipModel { Id = userRes.ID, Title = userRes.Title, PageIndex = pageIndex, Left = left, Top = top, Right = right, Bottom = bottom });
                if (isRefresh)
                {
                    ucReader.Refresh();
                }
            }
            return annot;
        }

        /// <summary>
        /// 截图保存为当前页的用户资源: asks for its title, keeps the picture in the user's resource
        /// folder, records it and pins it on the page.
        /// </summary>
        public void AddUserScreenCapture(System.Drawing.Image capture)
        {
            if (capture == null || mParamter == null)
            {
                return;
            }
            // Default title is 截图 plus month, day, hour, minute and second.
            var titleWin = new TextBookCaptureTitle { TitleName = "截图" + DateTime.Now.ToString("MMddHHmmss"), Owner = Window.GetWindow(this) };
            if (titleWin.ShowDialog() != true)
            {
                return;
            }
            int pageIndex = ucReader.GetCurPageIndnex();
            // Reverse lookup; a page outside the numbered range gives page number 0.
            int pageNum = mPageNumByIndex.FirstOrDefault(p => p.Value == pageIndex).Key;
            var vm = new MainWindowViewModel();
            string chapterId, chapterName;
            vm.GetChapterIDName(mParamter.TextBookID, pageNum, out chapterId, out chapterName);
            string folder = UtilityHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId);
            // Named after the chapter id, or the book id when there is none, plus a time stamp.
            string file = Path.Combine(folder, (chapterId ?? mParamter.TextBookID) + DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE1) + ".png");
            // Written before the record is saved, so the record's path points at an existing file.
            capture.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            string resId = vm.SaveCapture(mParamter.TextBookID, titleWin.TitleName, chapterId, chapterName, file, ResourceType.CAPTURE, TBookSubType.PNG);
            var userRes = new CalveNix.UserResourceDataAccess().GetUserResourcesById(resId);
            // Pinned only if the saved record can be read back.
            if (userRes != null)
            {
                AddUserRes(pageIndex, userRes, true);
            }
        }

        public bool RemoveUserResByID(int pageIndex, string id)
        {
            // The tooltip is removed even if no pin is found.
            DeleteAnnotTooltip(pageIndex, id);
            return ucReader.DelImageAnnotByID(pageIndex, id);
        }

        /// <summary>
        /// 清除页面上的用户批注: notes (TYPE_USER_NOTE*) are text annotations, lines
        /// (TYPE_USER_LINE*) ink, line and square annotations.
        /// </summary>
        public void RemoveUserAnnotByIndex(int pageIndex, List<string> annotTypes)
        {
            // Unknown types add nothing, so then nothing is removed.
            var subTypes = new HashSet<string>();
            foreach (var type in annotTypes ?? new List<string>())
            {
                if (type == AnnotDefaultCode.TYPE_USER_NOTE || type == AnnotDefaultCode.TYPE_USER_NOTE_SHARE)
                {
                    subTypes.Add(FoxitConstants.PDFANNOT_NOTE);
                    subTypes.Add(FoxitConstants.PDFANNOT_FreeText);
                }
                else if (type == AnnotDefaultCode.TYPE_USER_LINE || type == AnnotDefaultCode.TYPE_USER_LINE_SHARE)
                {
                    subTypes.Add(FoxitConstants.PDFANNOT_INK);
                    subTypes.Add(FoxitConstants.PDFANNOT_LINE);
                    subTypes.Add(FoxitConstants.PDFANNOT_SQUARE);
                }
            }
            var annots = ucReader.GetPageAnnots(pageIndex);
            if (annots == null)
            {
                return;
            }
            // Walks backwards so that removing an annotation does not shift the indexes still to
            // visit.
            for (int i = annots.GetAnnotsCount() - 1; i >= 0; i--)
            {
                var annot = annots.GetAnnot(i);
                if (annot != null && subTypes.Contains(annot.GetSubType()))
                {
                    annots.RemoveAnnot(annot);
                }
            }
        }

        #region 批注提示

        public void AddAnnotTooltip(AnnotTooltipModel tooltip)
        {
            if (tooltip == null)
            {
                return;
            }
            // One tooltip per resource and page; adding again replaces it and moves it to the top.
            mAnnotTooltips.RemoveAll(t => t.Id == tooltip.Id && t.PageIndex == tooltip.PageIndex);
            // SortIndex is the position when added; later removals do not renumber.
            tooltip.SortIndex = mAnnotTooltips.Count;
            mAnnotTooltips.Add(tooltip);
        }

        /// <summary>Removes the tooltips of a resource; returns the first one removed (null when none).</summary>
        public AnnotTooltipModel DeleteAnnotTooltip(string id)
        {
            var first = mAnnotTooltips.FirstOrDefault(t => t.Id == id);
            mAnnotTooltips.RemoveAll(t => t.Id == id);
            return first;
        }

        public void DeleteAnnotTooltip(int pageIndex, string id)
        {
            mAnnotTooltips.RemoveAll(t => t.Id == id && t.PageIndex == pageIndex);
        }

        public AnnotTooltipModel GetAnnotTooltipById(int pageIndex, string id)
        {
            return mAnnotTooltips.FirstOrDefault(t => t.Id == id && t.PageIndex == pageIndex);
        }

        /// <summary>
        /// 页面坐标所在的资源提示（后加的在上）
        /// </summary>
        public AnnotTooltipModel GetAnnotTooltipByPos(int pageIndex, PointF pagePos)
        {
            // The last match wins, so the pin added last is found. Min and Max let a box match
            // with top above or below bottom.
            return mAnnotTooltips.LastOrDefault(t => t.PageIndex == pageIndex
                && pagePos.X >= Math.Min(t.Left, t.Right) && pagePos.X <= Math.Max(t.Left, t.Right)
                && pagePos.Y >= Math.Min(t.Top, t.Bottom) && pagePos.Y <= Math.Max(t.Top, t.Bottom));
        }

        #endregion

        #region 右键菜单

        public void SetContexMenueTag(string tag)
        {
            // Null is kept as empty.
            mContextMenuTag = tag ?? string.Empty;
        }

        public string GetContexMenueTag()
        {
            return mContextMenuTag;
        }

        /// <summary>
        /// 显示资源的右键菜单: -1 笔记（删除）; 1 本地资源（重命名、同步、删除）; 2 已修改的资源
        /// （重命名、同步、删除）; 3 云端资源（下载、重命名、删除; 音视频在线播放，不下载）.
        /// </summary>
        public void ShowContextMenue(int posType, bool isNote)
        {
            // Notes never show download.
            miAnnotDownload.Visibility = posType == 3 && !isNote ? Visibility.Visible : Visibility.Collapsed;
            // Rename depends only on posType, so it is hidden for -1 whatever isNote says.
            miAnnotRename.Visibility = posType > 0 ? Visibility.Visible : Visibility.Collapsed;
            miAnnotSync.Visibility = posType == 1 || posType == 2 ? Visibility.Visible : Visibility.Collapsed;
            // Delete is always shown.
            miAnnotDelete.Visibility = Visibility.Visible;
            cmAnnot.PlacementTarget = this;
            cmAnnot.IsOpen = true;
        }

        private void CmAnnot_Closed(object sender, RoutedEventArgs e)
        {
            CmAnnotClosed?.Invoke(this, e);
        }

        private void MiAnnotDelete_Click(object sender, RoutedEventArgs e)
        {
            AnnotDeleteClick?.Invoke(this, e);
        }

        private void MiAnnotDownload_Click(object sender, RoutedEventArgs e)
        {
            AnnotDownloadClick?.Invoke(this, e);
        }

        private void MiAnnotRename_Click(object sender, RoutedEventArgs e)
        {
            AnnotReameClick?.Invoke(this, e);
        }

        private void MiAnnotSync_Click(object sender, RoutedEventArgs e)
        {
            AnnotSyncClick?.Invoke(this, e);
        }

        #endregion

        #region 视图

        /// <summary>
        /// 阅读区上方工具条的高度
        /// </summary>
        public void SetRowBarHeight(double height)
        {
            rowBar.Height = new GridLength(height);
        }

        public void TextBookZoomIn(int initZoomLevel)
        {
            // Starts from the larger of the current and the opening zoom. Example: opening 100 and
            // current 80 give 110; the result never goes above 400.
            ucReader.SetZoom(Math.Min(ZOOM_MAX, Math.Max(initZoomLevel, ucReader.GetZoomLevel()) + ZOOM_STEP));
        }

        /// <summary>
        /// 缩小，不小于打开时的缩放
        /// </summary>
        public void TextBookZoomOut(int initZoomLevel)
        {
            // Example: opening 100 and current 105 give 100, not 95.
            ucReader.SetZoom(Math.Max(initZoomLevel, ucReader.GetZoomLevel() - ZOOM_STEP));
        }

        /// <summary>
        /// 复原手型工具
        /// </summary>
        public void RestoreToolType()
        {
            ucReader.SetHandTool();
        }

        #endregion

        /// <summary>
        /// 教材资源的图钉: 音频为 Audio，其余（视频、图片、文档）为 Video，点开时都由 OpenNQRes 按扩展名打开
        /// （UserRes 是用户资源，Picture 点开不做处理）
        /// </summary>
        private void AddBookRes(int pageIndex, YResourcesModel res)
        {
            // The extension is lower case with its leading dot; no extension gives an empty
            // string.
            string ext = (Path.GetExtension(res.FilePath) ?? string.Empty).ToLower();
            // Only sound formats count as Audio; everything else is pinned as Video.
            ResType type = FileFormat.lstFormateSound.Contains(ext) ? ResType.Audio : ResType.Video;
            var content = new AnnotContentModel { Id = res.ResID, ResType = (int)type, FilePath = res.FilePath, Title = res.Title, PageNum = res.PageNum, TurnPageInfo = res.TurnPage, GotoPageIndex = -1 };
            // Book pins always go to the default corner, so several on one page overlap; they get
            // no tooltip.
            float left = 10f, top = ucReader.GetPageHeight(pageIndex) - 10f;
            ucReader.AddImageAnnot(LantevanLocalPath.GetImagePath(ext, false, true), left, top, left + PIN_SIZE, top - PIN_SIZE,
                mJsonOper.SerializeString(content), pageIndex, res.ResID);
        }
    }
}
