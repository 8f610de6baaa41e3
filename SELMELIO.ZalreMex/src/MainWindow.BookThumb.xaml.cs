/*
 * Handles the textbook window's toolbar actions (notes, screen capture, bookmarks, spotlight,
 * logo): each switches the reader back to the hand tool, records a tracker event and may open a
 * modal window behind a shared mask. Printed page numbers and reader page indexes are translated
 * through two dictionaries, DicPageNumByIndex (number to index) and DicIndexByPageNum (index to
 * number). Those lookups drive navigation, bookmark parameters and the resource-not-downloaded
 * popup, which fades in and out by storyboard and closes itself when it finishes. A thumbnail
 * window mirrors the visible page region in both directions: reader draw events become normalized
 * rectangles for the thumbnail, and dragging that rectangle moves the reader, with the draw
 * handler detached during the drag.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using SELMELIO.CaptureLib;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Networks;
using SELMELIO.OsInfo;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System.Drawing;
using System.Timers;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit;
using ZenlaNix;
using System.Windows.Resources;
using System.Windows.Interop;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Attributes;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// PushpinList opens the notes list as a modal dialog; PushpinInput switches the reader to
        /// the note tool. Any other value only resets the hand tool set at the start. Exceptions
        /// are logged and swallowed.
        /// </summary>
        private void ucTextBookOperator_PushpinMenuClicked(MainMenusTypes pencilType)
        {
            try
            {
                ucTBReader.ucReader.SetHandTool();

                if (pencilType == MainMenusTypes.PushpinList)
                {
                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = EnumActionIdType.NotesClicked,
                        Passive = TextbookID,
                        FromPos = EnumFromPos.ScreenTopNavBar
                    });
                    // The notes window calls back into this window: deletion removes the note from
                    // the rendered page, go-to navigates by printed page number, and open shows a
                    // note.
                    string loginUserID = CommonParamter.Instance.LoginUserId;
                    TextBookNotes winNotes = new TextBookNotes(TextbookID, loginUserID);
                    winNotes.DelNoteCallback = new DelNote(DelNoteFromPDF);
                    winNotes.GotoPageCallBack = new GotoPage(GotoPageByPageNum);
                    winNotes.OpenNoteCallback = new OpenNote(OpenNote);
                    // The mask is shown before the modal dialog and closed only after ShowDialog
                    // returns. The dialog is owned by the mask so that it stacks above it.
                    TextBookMaskWindow.SingleInstance().ShowTextBookMask();
                    winNotes.Owner = TextBookMaskWindow.SingleInstance();
                    winNotes.ShowDialog();  //Fix: BugID: 1601 
                    TextBookMaskWindow.SingleInstance().CloseTextBookMask();
                    VisualHelper.CorrectMouseCapture(this);
                }
                else if (pencilType == MainMenusTypes.PushpinInput)
                {
                    // Resource windows are closed before the note tool becomes active.
                    CloseResWindow();

                    ucTBReader.ucReader.SetNoteTool();

                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = EnumActionIdType.NotesWriteClicked,
                        Passive = TextbookID,
                        FromPos = EnumFromPos.ScreenTopNavBar
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击笔记菜单异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// 来自笔记列表删除笔记
        /// </summary>
        /// <param name="nPageNum">查找页码</param>
        /// <param name="strid">ID</param>
        private void DelNoteFromPDF(int nPageNum, string strid)
        {
            // nPageNum is a printed page number, not a reader index; it is translated first. A
            // missing map or an unknown number does nothing. For example, with map entry 5→7,
            // deleting a note on page 5 removes it from reader index 7.
            try
            {
                if (DicPageNumByIndex == null
                    || (!DicPageNumByIndex.ContainsKey(nPageNum)))
                { return; }

                int pdfPageIndex = DicPageNumByIndex[nPageNum];

                ucTBReader.RemoveUserResByID(pdfPageIndex, strid);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("来自笔记列表删除笔记异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Capture flow: hand tool, a pause, the modal capture dialog (which reports through
        /// ScreenCaputred), then a queued tool restore and a tracker event.
        /// </summary>
        private void ucTextBookOperator_CaptureMenuClicked()
        {
            try
            {
                this.ucTBReader.ucReader.SetHandTool();

                // Blocks the current thread for 300 ms after the tool change and before the
                // capture dialog is created.
                Thread.Sleep(300);

                CaptureImageTool ct = new CaptureImageTool(0);
                ct.GetCaptureImageCallBack = new GetCaptureImage(ScreenCaputred);
                // ShowDialog blocks until capture ends. RestoreToolType is queued with
                // BeginInvoke, so it runs after the work already pending on the dispatcher.
                ct.ShowDialog();

                //BUG: 1845 修复：[学习端][截屏功能]在教材页面截屏界面输入笔记界面切换截屏工具笔不能使用第二次
                //截图工作完成后，复原手型工具
                Dispatcher.BeginInvoke(new Action(() => this.ucTBReader.RestoreToolType()));


                // CaptureClicked is recorded whether or not an image was actually captured.
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = EnumActionIdType.CaptureClicked,
                    Passive = TextbookID,
                    FromPos = EnumFromPos.ScreenTopNavBar
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击截屏菜单异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Callback from the capture tool. A null image shows a retry message and returns without a
        /// CaptureSaved event.
        /// </summary>
        private void ScreenCaputred(System.Drawing.Image curImage)
        {
            try
            {
                if (curImage == null)
                {
                    CustomMessageBox.Info("存储选中区域截屏图片失败，请重试", "提示", "", null);
                    LogHelper.Instance.Error("存储选中区域截屏图片失败");
                    return;
                }

                // Adding the image is only queued, so CaptureSaved is recorded before the image
                // reaches the reader. Exceptions inside the queued action are not caught by this
                // try block.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.ucTBReader.AddUserScreenCapture(curImage);
                    }));

                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = EnumActionIdType.CaptureSaved,
                    Passive = TextbookID,
                    FromPos = EnumFromPos.None
                });
            }
            catch (Exception ex)
            {
                CustomMessageBox.Info("存储选中区域截屏图片失败，请重试", "提示", "", null);
                LogHelper.Instance.Error("存储选中区域截屏图片失败：!!!!!\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the bookmark dialog for the current left page, behind the same mask and modal
        /// pattern as the notes list.
        /// </summary>
        private void ucTextBookOperator_BookMarkMenuClicked()
        {
            try
            {
                ucTBReader.ucReader.SetHandTool();

                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = EnumActionIdType.BookMarksClicked,
                    Passive = TextbookID,
                    FromPos = EnumFromPos.ScreenTopNavBar
                });

                // This is -1 when no page map is loaded or the current index has no printed
                // number.
                int curCustomPageNum = GetCurPageNum();

                // PdfFileName carries the current reader index as text, not a file name.
                TextBookMarks winBookMarks = new TextBookMarks(new BookMarkParamter()
                {
                    BookID = TextbookID,
                    PageNum = curCustomPageNum,
                    PdfFileName = GetCurPageIndex().ToString(),
                    UserID = CommonParamter.Instance.LoginUserId
                });
                winBookMarks.GotoPagePageCallBack = new GotoPage(GotoPageByPageNum);
                TextBookMaskWindow.SingleInstance().ShowTextBookMask();
                winBookMarks.Owner = TextBookMaskWindow.SingleInstance();
                winBookMarks.ShowDialog();
                TextBookMaskWindow.SingleInstance().CloseTextBookMask();
                VisualHelper.CorrectMouseCapture(this);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击书签异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// The spotlight window is owned directly by this window, with no mask.
        /// </summary>
        private void TextBookOperatorUC_SpotlightMenuClicked()
        {
            try
            {
                ucTBReader.ucReader.SetHandTool();

                Window winSpotlight = new SpotLightWindow();
                winSpotlight.Owner = this;
                winSpotlight.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击聚光灯异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// This handler has no try/catch, unlike the other menu handlers.
        /// </summary>
        private void ucTextBookOperator_LogoClicked()
        {
            ucTBReader.ucReader.SetHandTool();
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = EnumActionIdType.TeacherLogoClicked,
                Passive = TextbookID,
                FromPos = EnumFromPos.ScreenTopNavBar
            });
        }

        /// <summary>
        /// Page Number NavigateTo(转到指定页码页面，非PDFPageIndex)
        /// </summary>
        /// <param name="nPageNum">指定页码</param>
        public void GotoPageByPageNum(int nPageNum)
        {
            // Translates a printed number to a reader index and rejects unknown numbers or indexes
            // outside 0..pageCount-1. For example, with 100 pages, number 12 mapped to index 14
            // navigates, while a mapping to 100 is ignored. The chapter popup is closed before the
            // page changes.
            try
            {
                if (!DicPageNumByIndex.ContainsKey(nPageNum))
                { return; }

                int pageIndex = DicPageNumByIndex[nPageNum];

                int pageCount = ucTBReader.ucReader.GetPDFPageCount();

                if (pageIndex >= pageCount
                    || pageIndex < 0)
                { return; }

                //点击目录弹出框为开启状态
                TextBookOperatorWin textBookOperatorWin = TextBookOperatorWin.SingleInstance();

                textBookOperatorWin.popChapter.IsOpen = false;


                // After navigating, the window's own page-change handling runs directly from here.
                ucTBReader.ucReader.GoToPage(pageIndex);

                //内部监测页码变化
                this.InternalOnPageIndexChanged();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("跳到指定页码异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Get Current PageNum by PageIndex(当前所看页码页面<Left>，非PDFPageIndex)
        /// </summary>
        public int GetCurPageNum()
        {
            // Returns -1 for an empty or missing map, or when the adjusted left index has no
            // printed number.
            if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0)
            { return -1; }

            int pageIndex = this.GetCurPageIndex();

            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            { return -1; }
            else
            { return DicIndexByPageNum[pageIndex]; }
        }

        /// <summary>
        /// Get Current Page Index(当前所看页码页面<Left>)
        /// </summary>
        public int GetCurPageIndex()
        {
            //当前显示左侧页面
            int pageCount = ucTBReader.ucReader.GetPDFPageCount();
            // The left index is shifted off both ends: with 10 pages, 0 becomes 1, 9 becomes 8,
            // and 4 stays 4. With a single page, 0 becomes 1 because the first branch wins.
            int curPageIndex = ucTBReader.ucReader.CurLeftPage;

            if (curPageIndex == 0)
            {
                curPageIndex += 1;
            }
            else if (curPageIndex == pageCount - 1)
            {
                curPageIndex -= 1;
            }

            return curPageIndex;
        }


        /// <summary>
        /// Get Current Page Index(双页情况下的右侧对应页码<Right>)
        /// </summary>
        public int GetDoubleRightPageIndex()
        {
            // Returns -1 outside double-page mode. Otherwise the edges are adjusted as in
            // GetCurPageIndex, and a middle left page yields the next index. With 10 pages, left 0
            // gives 1, left 9 gives 8, and left 4 gives 5. At the edges the result equals the left
            // index.
            if (!ucTBReader.ucReader.IsDoubleSheet())
            { return -1; }

            //当前显示左侧页面
            int pageCount = ucTBReader.ucReader.GetPDFPageCount();
            int curPageIndex = ucTBReader.ucReader.CurLeftPage;

            if (curPageIndex == 0)
            {
                curPageIndex += 1;
            }
            else if (curPageIndex == pageCount - 1)
            {
                curPageIndex -= 1;
            }
            else
            {
                curPageIndex += 1;
            }

            return curPageIndex;
        }

        /// <summary>
        /// Get Current Page Num(双页情况下的右侧对应页码<Right>)
        /// </summary>
        public int GetDoubleRightPageNum()
        {
            // Returns -1 for single-page mode, an empty map, or a right index with no printed
            // number.
            if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0 || !ucTBReader.ucReader.IsDoubleSheet())
            { return -1; }

            int pageIndex = this.GetDoubleRightPageIndex();

            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            { return -1; }
            else
            { return DicIndexByPageNum[pageIndex]; }
        }

        /// <summary>
        /// Get PageIndex by PageNum(根据页码获取<非PDF索引>)
        /// </summary>
        /// <param name="nPageNum">页码</param>
        public int GetPageIndex(int nPageNum)
        {
            // Reverse lookup; returns -1 when the map is absent or the number is unknown.
            if (DicPageNumByIndex == null
                || (!DicPageNumByIndex.ContainsKey(nPageNum)))
            { return - 1; }

            return DicPageNumByIndex[nPageNum];
        }

        /// <summary>
        /// Get Current PageNum by PageIndex(当前所看页码页面<Left>，非PDFPageIndex)
        /// </summary>
        /// <param name="pageIndex">pageIndex</param>
        public int GetPageNum(int pageIndex)
        {
            // Returns -1 when the index has no printed number.
            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            { return -1; }
            else
            { return DicIndexByPageNum[pageIndex]; }
        }


        /// <summary>
        /// 资源没有下载弹出提示窗
        /// </summary>
        public void ShowResNotDownloadPop()
        {
            // The animation is reset and the popup closed before reopening, so repeated calls
            // restart the fade from the beginning instead of stacking.
            ResetResNotDownloadAnimation();
            HideResNotDownloadPop();

            if (!this.resourceNotDownloadPop.IsOpen)
            {
                this.resourceNotDownloadPop.IsOpen = true;
            }

            // The storyboard has no explicit target, so it animates the Opacity of the popup's
            // child passed here.
            storyResNotDownload.Begin(resourceNotDownloadPop.Child as FrameworkElement);
        }

        /// <summary>
        /// 隐藏资源没有下载弹出提示窗
        /// </summary>
        public void HideResNotDownloadPop()
        {
            this.HidePop(this.resourceNotDownloadPop);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.HideResNotDownloadPop();
        }

        /// <summary>
        /// Queued on the dispatcher: the download page is shown first, then the popup is hidden.
        /// </summary>
        private void btnGotoDownload_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ShowResDownloadPage();
                this.HideResNotDownloadPop();
            }));
        }

        /// <summary>
        /// 重置资源未下载动画效果
        /// </summary>
        private void ResetResNotDownloadAnimation()
        {
            // The storyboard is built lazily on first use. Later calls stop it and detach
            // Completed, then reattach, so exactly one Completed subscription exists.
            if (storyResNotDownload != null)
            {
                storyResNotDownload.Completed -= StoryResNotDownloadOnCompleted;
                storyResNotDownload.Stop();
            }
            else
            {
                this.storyResNotDownload = this.GetResNotDownloadPopupAnimation();
            }

            storyResNotDownload.Completed += StoryResNotDownloadOnCompleted;
        }

        /// <summary>
        /// Fires when the fade-out ends, closing the popup about five seconds after Begin.
        /// </summary>
        private void StoryResNotDownloadOnCompleted(object sender, EventArgs eventArgs)
        {
            HideResNotDownloadPop();
        }

        /// <summary>
        /// 获取资源未下载的动画效果
        /// </summary>
        private Storyboard GetResNotDownloadPopupAnimation()
        {
            // Timeline: fade in from 0 to 2 s, hold full opacity from 2 to 3 s, fade out from 3 to
            // 5 s. Completed then fires at 5 s.
            var storyboard = new Storyboard();

            DoubleAnimation opacity = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                BeginTime = TimeSpan.FromSeconds(0),
                Duration = TimeSpan.FromSeconds(2)
            };

            Storyboard.SetTargetProperty(opacity, new PropertyPath("Opacity"));
            storyboard.Children.Add(opacity);

            DoubleAnimation closeOpacity = new DoubleAnimation()
            {
                From = 1.0,
                To = 0.0,
                BeginTime = TimeSpan.FromSeconds(3),
                Duration = TimeSpan.FromSeconds(2)
            };

            Storyboard.SetTargetProperty(closeOpacity, new PropertyPath("Opacity"));
            storyboard.Children.Add(closeOpacity);

            return storyboard;
        }

        /// <summary>
        /// 隐藏Popup(如果Popup未关闭则关闭,否则直接返回)
        /// </summary>
        private void HidePop(Popup popup)
        {
            // Off the UI thread, the close is marshalled synchronously with Invoke. In both paths
            // the popup is only closed when it is open.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (popup.IsOpen)
                    {
                        popup.IsOpen = false;
                    }
                }));
            }

            else
            {
                if (popup.IsOpen)
                {
                    popup.IsOpen = false;
                }

            }
        }

        /// <summary>
        /// When the popup sits in a window, it is redrawn on host move, resize, activation and
        /// deactivation. The handlers are anonymous lambdas and cannot be detached individually.
        /// </summary>
        private void InitNotDownloadResPop(Popup popup)
        {
            Window currentWindow = Window.GetWindow(popup);

            if (currentWindow != null)
            {
                currentWindow.LocationChanged += (sender, args) => this.RedrawPopup(popup);
                currentWindow.SizeChanged += (sender, args) => this.RedrawPopup(popup);
                currentWindow.Activated += (sender, args) => this.RedrawPopup(popup);
                currentWindow.Deactivated += (sender, args) => this.RedrawPopup(popup);
            }
        }



        /// <summary>
        /// 刷新页面
        /// </summary>
        private void RedrawPopup(Popup popup)
        {
            // Changing the offset away and back forces the popup to re-place itself without net
            // movement, for example 20 → 21 → 20.
            double offset = popup.HorizontalOffset;
            popup.HorizontalOffset = offset + 1;
            popup.HorizontalOffset = offset;
        }


        /// <summary>
        /// 设置做提示窗口
        /// </summary>
        private void SetResNotDownloadPopStatus()
        {

            // The popup shows when either visible page has status 0. Page numbers of -1 (unmapped,
            // or no right page in single-page mode) normally find no entry and therefore read as
            // -1, which never triggers it.
            int pageNumL = this.GetCurPageNum();
            int pageNumR = this.GetDoubleRightPageNum();

            if (this.GetSingPageResDownloadStatus(pageNumL) == 0
                || this.GetSingPageResDownloadStatus(pageNumR) == 0)
            {
                this.ShowResNotDownloadPop();
            }
            else
            {
                this.HideResNotDownloadPop();
            }
        }

        /// <summary>
        /// 获取下载状态
        /// </summary>
        private int GetSingPageResDownloadStatus(int pageNum)
        {
            // TryGetValue leaves statusCode at 0 on a miss, so the explicit -1 return is what
            // keeps missing pages from reading as 0, which would show the popup.
            int statusCode = -1;

            //未找到的话默认返回-1
            if (!this.mDicPageResourceDownloadStatus.TryGetValue(pageNum, out statusCode))
            {
                return -1;
            }
            else
            {
                return statusCode;
            }
        }
        #region 书本缩略图，相关事件
        /// <summary>
        /// UcReader_OnReaderDraw
        /// </summary>
        private void UcReader_OnReaderDraw(object sender, FoxitDrawEventArgs e)
        {
            // Converts the reader's visible region into a rectangle normalized to 0..1 for the
            // thumbnail. It does nothing while no thumbnail window exists.
            if (this.mBookThumbWin == null)
                return;

            int actualPageHeight = e.ActualPageHeight;          //Fixed bug 1331
            int actualPageWith = e.ActualPageWidth;             //Fixed bug 1331

            // The clamps write back into e itself, so anything reading e afterwards sees the
            // clamped values.
            if (e.Left < 0)
            {
                e.Left = 0;
            }
            if (e.Bottom < 0)
            {
                e.Bottom = 0;
            }
            if (e.Right > actualPageWith)
            {
                e.Right = actualPageWith;
            }
            if (e.Top > actualPageHeight)
            {
                e.Top = actualPageHeight;
            }

            RectangleF thumbRect = new RectangleF();
            thumbRect.X = e.Left;
            // Top is measured upward from the bottom edge, so the top-left Y is height minus Top.
            // For example, with width 800, height 1000, Left 100, Right 500, Top 900 and Bottom
            // 400, the result is X 0.125, Y 0.1, W 0.5, H 0.5.
            thumbRect.Y = actualPageHeight - e.Top;
            thumbRect.Width = e.Right - e.Left;
            thumbRect.Height = e.Top - e.Bottom;

            thumbRect.X = thumbRect.X / actualPageWith;
            thumbRect.Y = thumbRect.Y / actualPageHeight;
            thumbRect.Width = thumbRect.Width / actualPageWith;
            thumbRect.Height = thumbRect.Height / actualPageHeight;

            // Queued on the thumbnail's own dispatcher, without waiting.
            this.mBookThumbWin.Dispatcher.BeginInvoke(new Action(() =>
                 {
                     this.mBookThumbWin.MoveRect(thumbRect);
                 }));
        }

        /// <summary>
        /// Only one thumbnail window exists at a time. Events are attached before Show, and the
        /// image is filled on a background task afterwards.
        /// </summary>
        private void OpenBookThumbWin()
        {
            if (this.mBookThumbWin != null)
                return;

            this.mBookThumbWin = new TextBookThumbWin();
            this.mBookThumbWin.Owner = TextBookOperatorWin.SingleInstance();    //Fixed bug 1331
            this.mBookThumbWin.PlacementTarget = TextBookOperatorWin.SingleInstance().ThumbWinPlaceTarget;
            this.AttatchBookThumbWinEvent();
            this.mBookThumbWin.Show();
            this.UpdateBookThumbWinAsync();
        }

        private void CloseBookThumbWin()
        {
            // Closing triggers MBookThumbWin_Closing, which detaches events and clears the field.
            this.mBookThumbWin?.Close();
        }

        /// <summary>
        /// Exports the current view at half scale to a PNG under the app's Cache\BookThumb folder,
        /// hands it to the thumbnail, deletes the file, and then asks the reader to redraw.
        /// </summary>
        private void UpdateBookThumbWin()
        {
            if (this.mBookThumbWin == null)
                return;

            string png = string.Empty;

            try
            {
                // The folder is created on demand. An export failure is logged and leaves png
                // empty, so the File.Exists check below returns early.
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache", "BookThumb");

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                //导出当前书的截图
                png = this.ucTBReader.ucReader.ExportCurViewToPng(dir, 0.5f);
            }
            catch (Exception ex)
            {
                //Fixed bug 1331
                LogHelper.Instance.Error(string.Format("临时缓存导出书本缩略图，发生错误:{0}", ex));
            }

            try
            {
                if (!File.Exists(png))
                    return;

                // Invoke waits for UpdateThumbImg to return before File.Delete runs.
                this.mBookThumbWin?.Dispatcher.Invoke(new Action(() =>
                {
                    this.mBookThumbWin.UpdateThumbImg(png);
                }));

                File.Delete(png);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("修改书本缩略图，发生错误:{0}", ex));
                return;
            }

            // This runs only after a successful image update. Any earlier return or error skips
            // it.
            this.ucTBReader.ucReader.PerfReaderDraw();
        }

        private void UpdateBookThumbWinAsync()
        {
            // Runs the export off the calling thread.
            TaskEx.Run(() => this.UpdateBookThumbWin());
        }

        /// <summary>
        /// Clearing the field lets OpenBookThumbWin create a new window later.
        /// </summary>
        private void MBookThumbWin_Closing(object sender, CancelEventArgs e)
        {
            this.DeAttatchBookThumbWinEvent();
            this.mBookThumbWin = null;
        }

        private void AttatchBookThumbWinEvent()
        {
            if (this.mBookThumbWin == null)
                return;

            // Detaching first keeps repeated attach calls from subscribing twice.
            this.DeAttatchBookThumbWinEvent();

            //视窗事件
            this.mBookThumbWin.Closing += MBookThumbWin_Closing;

            //书本缩略图矩形拖动开始事件
            this.mBookThumbWin.OnRectMoveStart += MBookThumbWin_OnRectMoveStart;

            //书本缩略图矩形移动中事件
            this.mBookThumbWin.OnRectMoving += MBookThumbWin_OnRectMoving;

            //书本缩略图矩形移动完毕
            this.mBookThumbWin.OnRectMoveEnd += MBookThumbWin_OnRectMoveEnd;

            //点击还原
            this.mBookThumbWin.OnRestoreClick += MBookThumbWin_OnRestoreClick;
        }

        private void DeAttatchBookThumbWinEvent()
        {
            if (this.mBookThumbWin == null)
                return;

            //视窗事件
            this.mBookThumbWin.Closing -= MBookThumbWin_Closing;

            //书本缩略图矩形拖动开始事件
            this.mBookThumbWin.OnRectMoveStart -= MBookThumbWin_OnRectMoveStart;

            //书本缩略图矩形移动中事件
            this.mBookThumbWin.OnRectMoving -= MBookThumbWin_OnRectMoving;

            //书本缩略图矩形移动完毕
            this.mBookThumbWin.OnRectMoveEnd -= MBookThumbWin_OnRectMoveEnd;

            //点击还原
            this.mBookThumbWin.OnRestoreClick -= MBookThumbWin_OnRestoreClick;
        }

        /// <summary>
        /// Drawing no longer updates the rectangle while the user drags it, so the two directions
        /// cannot feed back.
        /// </summary>
        private void MBookThumbWin_OnRectMoveStart(object sender, RectMoveEventArgs e)
        {
            this.ucTBReader.ucReader.OnReaderDraw -= this.UcReader_OnReaderDraw;
        }

        /// <summary>
        /// Maps the dragged normalized rectangle to a position on a reader page. Errors are
        /// silently ignored.
        /// </summary>
        private void MBookThumbWin_OnRectMoving(object sender, RectMoveEventArgs e)
        {
            try
            {
                int curPageIndex = this.ucTBReader.ucReader.CurLeftPage;
                int pdfPageHeight = this.ucTBReader.ucReader.SinglePageHeight;
                int pdfPageWidth = this.ucTBReader.ucReader.SinglePageWidth;

                int targetPageIndex = 0;

                // The variable named left holds the vertical offset (ThumbRect.Top times page
                // height). The variable named top holds the horizontal offset; both are passed as
                // they are to GoToPagePos.
                float left = e.ThumbRect.Top * pdfPageHeight;
                float top = 0f;

                if (this.ucTBReader.ucReader.IsDoubleSheet())
                {
                    // In double-page mode the thumbnail spans two pages side by side. With width
                    // 600, X 0.75 gives offset 300 on the next page, and X 0.25 gives 300 on the
                    // current page.
                    if (e.ThumbRect.X > 0.5f)
                    {
                        top = (e.ThumbRect.X - 0.5f) * pdfPageWidth * 2;
                        targetPageIndex = curPageIndex + 1;
                    }
                    else
                    {
                        top = e.ThumbRect.X * pdfPageWidth * 2;
                        targetPageIndex = curPageIndex;
                    }
                }
                else
                {
                    top = e.ThumbRect.X * pdfPageWidth;
                    targetPageIndex = curPageIndex;
                }

                this.ucTBReader.ucReader.GoToPagePos(targetPageIndex, top, left);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Removing before adding guarantees exactly one subscription. The redraw then syncs the
        /// rectangle to the final position.
        /// </summary>
        private void MBookThumbWin_OnRectMoveEnd(object sender, RectMoveEventArgs e)
        {
            this.ucTBReader.ucReader.OnReaderDraw -= this.UcReader_OnReaderDraw;
            this.ucTBReader.ucReader.OnReaderDraw += this.UcReader_OnReaderDraw;
            this.ucTBReader.ucReader.PerfReaderDraw();          //刷新页面
        }

        /// <summary>
        /// The zoom produced by ZoomAuto becomes the new InitZoomLevel.
        /// </summary>
        private void MBookThumbWin_OnRestoreClick(object sender, EventArgs e)
        {
            this.ucTBReader.ucReader.ZoomAuto();
            this.InitZoomLevel = this.ucTBReader.ucReader.GetZoomLevel();
        }
        #endregion



        /// <summary>
        /// Creates and wires the three background workers; this must run before any of them is
        /// started. Calling it again replaces the workers with new ones.
        /// </summary>
        private void InitInitToolBarThread()
        {
            this.mHotZoneSwitch = new BackgroundWorker();
            this.mHotZoneSwitch.DoWork += MHotZoneSwitch_DoWork;
            this.mHotZoneSwitch.RunWorkerCompleted += MHotZoneSwitch_RunWorkerCompleted;

            this.mSysncBookWorker = new BackgroundWorker();
            this.mSysncBookWorker.DoWork += MSysncBookWorker_DoWork;
            this.mSysncBookWorker.RunWorkerCompleted += MSysncBookWorker_RunWorkerCompleted;

            this.mImportResWorker = new BackgroundWorker();
            // Only the import worker supports cancellation, so CancelAsync on the other two throws
            // InvalidOperationException.
            this.mImportResWorker.WorkerSupportsCancellation = true;
            this.mImportResWorker.DoWork += MImportResWorker_DoWork;
            this.mImportResWorker.RunWorkerCompleted += MImportResWorker_RunWorkerCompleted;
        }
    }
}
