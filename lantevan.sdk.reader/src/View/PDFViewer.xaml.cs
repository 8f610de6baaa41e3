/*
 * Shows a PDF file in a window and drives its reader control. The constructor sizes the window to
 * the work area and adds player feature flags, which Closing removes again. Loaded starts the
 * reader, hooks its events and opens PDFPath on a deferred dispatcher call. When the document-open
 * event arrives, the handler picks the zoom baseline, turns on double-page view, shows the
 * controls and reads the page count. SetTurnPageControl uses that count to show or hide the
 * page-turn buttons, and the ICardPlayer members route to the same handlers as the on-screen
 * buttons.
 */
using AxIxlaNia;

using System;
using System.Windows;
using System.Windows.Input;

using SELMELIO.Logs;
using SELMELIO.Models.Interface;
using SELMELIO.Windows;

using SELMELIO.Reader.Wrapper;
using SELMELIO.WinAPI;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using lantevan.sdk.utility.View;
namespace lantevan.sdk.reader.View
{

    public partial class PDFViewer : SDKBaseWindow, SELMELIO.Models.Interface.ICardPlayer
    {


        /// <summary>
        /// Read only by the Loaded handler, so it must be set before the window is shown.
        /// </summary>
        public string PDFPath { get; set; } = string.Empty;
        public bool IsUserRes { get; set; } = false;

        private static readonly double hwScale = 0.6483704974271012;   // 文库预览Pdf分辨率：650 : 421，高宽比为：0.6483704974271012 


        /// <summary>
        /// Native window handle of the reader. It is set when a document opens and reset to zero
        /// when it closes, and the draw handler does nothing while it is zero.
        /// </summary>
        private IntPtr mReaderWnd = IntPtr.Zero;



        /// <summary>
        /// Zoom level the reader picks by itself on open. Each zoom step is a quarter of it, it is
        /// the zoom-out floor, and three times it is the zoom-in ceiling.
        /// </summary>
        private int InitZoomLevel;
        private bool IsDocOpened = false;
        /// <summary>
        /// Stays 0 until the deferred part of the open handler runs, and SetTurnPageControl hides
        /// both page buttons while it is 1 or less.
        /// </summary>
        private int pageCount=0;
        public PDFViewer()
        {
            InitializeComponent();

            this.Loaded += PDFViewer_Loaded;
            this.Closing += PDFViewer_Closing;
            ucLock.Loaded += UcLock_Loaded;





            // The height is 70% of the work area and the width follows from the aspect ratio. For
            // example, a work area of 1000 high gives a height of 700 and a width of about 1080.
            // If the work area is only 1000 wide, the width is clamped to 1000 and the height
            // falls to about 648.
            this.Height = System.Windows.SystemParameters.WorkArea.Height * 0.7;
            try
            {                
                this.Width = this.Height / hwScale;
                if (this.Width> System.Windows.SystemParameters.WorkArea.Width)
                {
                    this.Width = System.Windows.SystemParameters.WorkArea.Width;
                    this.Height = this.Width*hwScale;
                }


            }catch(Exception ex)
            {
                System.Console.WriteLine("打开pdf页面失败：" + ex);
            }




            // PlayControl and NoPower are added to the current features while the window is open.
            // PDFViewer_Closing removes both again.
            SELMELIO.Windows.PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg
            {
                Features = SELMELIO.Windows.PlayerWinManager.Instance.CurFeatures | PlayerFeatures.PlayControl | PlayerFeatures.NoPower,
                Uid = nameof(PDFViewer)
            });
        }
        /// <summary>
        /// Sets the busy text on the lock overlay, which is shown until SetControlsVisible hides
        /// it.
        /// </summary>
        private void UcLock_Loaded(object sender, RoutedEventArgs e)
        {
            ucLock.txtSearch.Text = "正在打开，请稍候...";
        }

        private void PDFViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // The reader is reset and started before its events are hooked and the file is opened.
            InitReaderSdk();

            // Each handler is removed before it is added, so a repeated Loaded event does not
            // leave two subscriptions that would fire twice.
            this.ucReader.OnDocumentClose -= this.PdfSDK_OnDocumentClose;
            this.ucReader.OnDocumentOpen -= this.PdfSDK_OnDocumentOpen;
            this.ucReader.OnReaderKeyDown -= this.UcReader_OnReaderKeyDown;

            //一定要开启监听，
            this.ucReader.OnDocumentClose += this.PdfSDK_OnDocumentClose;
            this.ucReader.OnDocumentOpen += this.PdfSDK_OnDocumentOpen;
            this.ucReader.OnReaderKeyDown += this.UcReader_OnReaderKeyDown;
            this.ucReader.OnReaderDraw -= this.UcReader_OnReaderDraw;
            this.ucReader.OnReaderDraw += this.UcReader_OnReaderDraw;
            this.ucReader.OnCurPageIndexChanged -= UcReader_OnCurPageIndexChanged;
            this.ucReader.OnCurPageIndexChanged += UcReader_OnCurPageIndexChanged;
            // The open is deferred through the dispatcher, so the actual work happens after this
            // handler returns.
            OpenPDf(PDFPath);
        }

        private void UcReader_OnCurPageIndexChanged(object sender, _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent e)
        {
            SetTurnPageControl();
        }

        private void UcReader_OnReaderDraw(object sender, FoxitDrawEventArgs e)
        {
            // Zero means no document is open, so there is no window whose scroll bars could be
            // checked.
            if (this.mReaderWnd == IntPtr.Zero)
            {
                return;
            }
            // The margin keeps -10 on every side and adds a further -10 on the right when a
            // vertical scroll bar shows, and on the bottom when a horizontal one shows.
            System.Windows.Forms.ScrollBars scrollBars = WinApi.GetVisibleScrollbars(this.mReaderWnd);
            switch (scrollBars)
            {
                case ScrollBars.Both:
                    this.ucReader.BookMargin = new System.Windows.Thickness(-10, -10, -20, -20);
                    break;
                case ScrollBars.Vertical:
                    this.ucReader.BookMargin = new System.Windows.Thickness(-10, -10, -20, -10);
                    break;
                case ScrollBars.Horizontal:
                    this.ucReader.BookMargin = new System.Windows.Thickness(-10, -10, -10, -20);
                    break;
                case ScrollBars.None:
                    this.ucReader.BookMargin = new System.Windows.Thickness(-10, -10, -10, -10);
                    break;
            }
        }

        private void UcReader_OnReaderKeyDown(object sender, FoxitKeyboardEventArgs e)
        {
            // Escape arrives through the reader's own keyboard event as well as through
            // Window_KeyDown, so either path closes the window.
            if (e.KeyData == System.Windows.Forms.Keys.Escape)
            {
                Close();
            }
        }


        private void PDFViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The bitwise AND with the complement clears only the two flags the constructor added
            // and leaves the other current features as they are.
            SELMELIO.Windows.PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg
            {
                Features = SELMELIO.Windows.PlayerWinManager.Instance.CurFeatures &~(PlayerFeatures.PlayControl | PlayerFeatures.NoPower),
                Uid = nameof(PDFViewer)
            });
            ucReader.ClosePdfFile();
        }





        internal void ImgBtnDoublePage_Click(object sender, RoutedEventArgs e)
        {
            
            // Reads the page index before the mode changes, because the change to single view can
            // move the current page.
            int pno = ucReader.GetCurPageIndnex();

            if (this.ucReader.IsDoubleSheet())
            {
                ucReader.SetSingeSheet();

                // If the right-hand page of a pair was current, the view jumps back to its left
                // page. If the left page itself was current, it goes one page further back,
                // clamped at 0. For example, with CurLeftPage 4, index 5 goes to 4 and index 4
                // goes to 3.
                if (pno > ucReader.CurLeftPage)
                {
                    ucReader.GoToPage(ucReader.CurLeftPage);//放在下面运行有可能当作用被取消了
                }
                else if (pno == ucReader.CurLeftPage)
                {
                    pno -= 1;
                    if (pno < 0)
                    {
                        pno = 0;
                    }
                    ucReader.GoToPage(pno);//放在下面运行有可能当作用被取消了
                }



                Dispatcher.BeginInvoke(new Action(() => {
                    this.imgBtnDoublePage.Content = "\ue60d";


                }));
            }
            else
            {
                ucReader.SetDoubleSheet();

                Dispatcher.BeginInvoke(new Action(() => {
                    this.imgBtnDoublePage.Content = "\ue67c";


                }));

            }
            // Page-turn visibility depends on the view mode, so it is worked out again after every
            // toggle.
            SetTurnPageControl();
        }
        private void ImgBtnZoomout_Click(object sender, RoutedEventArgs e)
        {
            ZoomOut(InitZoomLevel);
        }

        private void ImgBtnZoomin_Click(object sender, RoutedEventArgs e)
        {
            ZoomIn(InitZoomLevel);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();//对于电子白板的全屏，有些资源被最大化后依然置顶并且恢复为normal状态。如果执行窗口正常化最大化，会触发重建。 因此直接关闭即可避免这种情况
        }

        protected virtual void PdfSDK_OnDocumentOpen(object sender, string e)
        {
            // Stored so the draw handler can look up this window's scroll bars.
            mReaderWnd = this.ucReader.ReaderWnd;

            
            this.ucReader.ZoomAuto();
            this.ucReader.SetDoubleSheet();
            this.IsDocOpened = true;
            // Read after ZoomAuto and the switch to double view, so the baseline is the automatic
            // fit in double-page mode.
            this.InitZoomLevel = this.ucReader.GetZoomLevel();
            SetControlsVisible();
     
            
            // The page count and the button update run on a later dispatcher pass. Until then
            // pageCount stays 0 and the page buttons stay hidden.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    pageCount = this.ucReader.GetPDFPageCount();
                    this.Activate();
                    SetTurnPageControl();
                }
                catch(Exception ex)
                {
                    System.Console.WriteLine($"{ex}");
                }
            }));
        }

        private void SetControlsVisible()
        {
            ucReader.Visibility = Visibility.Visible;
            grid_bottom.Visibility = Visibility.Visible;

            // Both buttons are made visible here, and SetTurnPageControl then hides whichever does
            // not apply.
            BtnLeftPrePage.Visibility = BtnRightNextPage.Visibility = Visibility.Visible;

            //基本加载完了 低速录制会出现加载中的loading，去掉卡顿问题
            ucLock.Visibility = Visibility.Collapsed;
            ucLock.LoadingEnd();
        }

        private void PdfSDK_OnZoomChanged(object sender, EventArgs e)
        {
            if (this.InitZoomLevel == 0)
            {
                return;
            }
        }

        protected virtual void PdfSDK_OnDocumentClose(object sender, string e)
        {

            // Clearing the handle stops the draw handler from adjusting margins once the document
            // is gone.
            this.mReaderWnd = IntPtr.Zero;
            IsDocOpened = false;

        }

        public void OpenPDf(string path)
        {


            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // If OpenFile succeeds, the overlay is only cleared later, by
                    // SetControlsVisible in the document-open handler. On an exception it is
                    // stopped here and shows the failure text instead.
                    ucLock.LoadingStart();
                    this.ucReader.OpenFile(path, "");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine($"{ex}");
                    ucLock.LoadingEnd();
                    ucLock.txtSearch.Text = "打开失败";
                }
            }));
        }

        public void InitReaderSdk()
        {
            try
            {
                // InternalLoadReader catches and logs its own exceptions, so it is the main place
                // failures get recorded.
                this.InternalLoadReader();

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"初始化ReaderSdk的时候发生错误.[Reason:{ex}]");

            }
        }

        /// <summary>
        /// 放大页面
        /// </summary>
        /// <param name="initZoomLevel"></param>
        /// <returns></returns>
        public int ZoomIn(int initZoomLevel)
        {
            // With initZoomLevel 100 the ceiling is 300 and each step is 25, so a current level of
            // 290 becomes 315 and is clamped to 300. The (int) cast truncates the step, so an
            // initZoomLevel below 4 gives a step of 0.
            int maxZoomLevel = initZoomLevel * 3;
            int zoomLevel = this.ucReader.GetZoomLevel();
            // A level already above the ceiling, for example from automatic zooming, is pulled
            // straight back to the ceiling instead of growing by another step.
            if (zoomLevel > maxZoomLevel)
            {
                this.ucReader.SetZoom(maxZoomLevel);
                return maxZoomLevel;
            }
            int newZoomLevel = zoomLevel + (int)(initZoomLevel * 0.25);
            if (newZoomLevel > maxZoomLevel)
            {
                this.ucReader.SetZoom(maxZoomLevel);
                return maxZoomLevel;
            }
            this.ucReader.SetZoom(newZoomLevel);
            return newZoomLevel;
        }

        /// <summary>
        /// 缩小页面
        /// </summary>
        /// <param name="initZoomLevel"></param>
        /// <returns></returns>
        public int ZoomOut(int initZoomLevel)
        {
            int zoomLevel = this.ucReader.GetZoomLevel();
            // With initZoomLevel 100, a current level of 110 steps down to 85, which is at or
            // below the floor, so the result is exactly 100. A level already under 100 is raised
            // to 100.
            if (zoomLevel < initZoomLevel)
            {
                this.ucReader.SetZoom(initZoomLevel);
                return initZoomLevel;
            }
            int newZoomLevel = zoomLevel - (int)(initZoomLevel * 0.25);
            if (newZoomLevel <= initZoomLevel)
            {
                this.ucReader.SetZoom(initZoomLevel);
                return initZoomLevel;
            }
            this.ucReader.SetZoom(newZoomLevel);
            return newZoomLevel;
        }

        /// <summary>
        /// 内部加载
        /// </summary>
        internal void InternalLoadReader()
        {
            try
            {

                // Resets the reader before starting it, so calling this more than once starts from
                // a clean state.
                this.ucReader.ResetPdfSDK();
                this.ucReader.InitPdfSDK(false);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("初始化阅读器失败！" + ex);
            }
        }


        private void SetTurnPageControl()
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    // In double view the buttons step by two pages and in single view by one. For
                    // example, with 5 pages in double view, index 2 shows both buttons (2-2 >= 0
                    // and 2+2 <= 4), while index 4 hides the next button (6 > 4).
                    if (pageCount <= 1)
                    {
                        BtnRightNextPage.Visibility = BtnLeftPrePage.Visibility = Visibility.Collapsed;
                        return;
                    }
                    int curlp = ucReader.GetCurPageIndnex();
                    if (ucReader.IsDoubleSheet())
                    {
                        // A document of one or two pages fits on one double spread, so both
                        // buttons are hidden.
                        if (pageCount <= 2)
                        {
                            BtnRightNextPage.Visibility = BtnLeftPrePage.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (curlp - 2 >= 0)
                            {
                                BtnLeftPrePage.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                BtnLeftPrePage.Visibility = Visibility.Collapsed;
                            }

                            if (curlp + 2 <= pageCount - 1)
                            {
                                BtnRightNextPage.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                BtnRightNextPage.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else
                    {
                        if (curlp - 1 >= 0)
                        {
                            BtnLeftPrePage.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            BtnLeftPrePage.Visibility = Visibility.Collapsed;
                        }

                        if (curlp + 1 <= pageCount - 1)
                        {
                            BtnRightNextPage.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            BtnRightNextPage.Visibility = Visibility.Collapsed;
                        }
                    }

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine($"{ex}");
                }
            }));

        }

        private void BtnLeftPrePage_Click(object sender, RoutedEventArgs e)
        {
            ucReader.GoToPrevPage();
        }

        private void BtnLeftNextPage_Click(object sender, RoutedEventArgs e)
        {
            ucReader.GoToNextPage();
        }

        protected void ShowToastInfo(ToastInfo info)
        {
            // When called from another thread, the method re-queues itself on the dispatcher and
            // then shows the toast on the second pass.
            if (base.Dispatcher.CheckAccess())
            {
                SELMELIO.Windows.ToastWin.GetToaster(gridTarget, true).ShowInfo(info);
                return;
            }
            else
            {
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ShowToastInfo(info);
                }));
            }
        }

        private  void BtnRightNextPage_Click(object sender, RoutedEventArgs e)
        {
            // The right and left buttons of each direction share one handler, so both trigger the
            // same reader call.
            BtnLeftNextPage_Click(sender, e);
        }

        private void BtnRightPrePage_Click(object sender, RoutedEventArgs e)
        {
            BtnLeftPrePage_Click(sender,e);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void SDKBaseWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)//整个屏幕的拖动
        {
            //拖动时，i如果不是最大化窗体就执行拖动
            if (this.WindowState == WindowState.Maximized)
            {
                return;
            }
            else
            {
                // Dragging is skipped while maximized and only runs while the left button is
                // actually held. DragMove exceptions are swallowed so that a quick click does not
                // end in an error.
                if (e.LeftButton.ToString() == "Pressed")
                {
                    try
                    {

                        this.DragMove();
                    }
                    catch (Exception)//鼠标按下的时间多长，决定了是单击还是双击  
                    {


                    }
                }
            }
        }


        /// <summary>
        /// Uses the same step sizes as SetTurnPageControl, but reads the page count from the reader
        /// instead of the cached field. For example, with 5 pages in double view, index 3 gives 5
        /// &gt;= 5, so the result is false.
        /// </summary>
        public bool HasNext()
        {
            int curlp = ucReader.GetCurPageIndnex();
            if (ucReader.IsDoubleSheet())
            {
                curlp += 2;
            }
            else
            {
                curlp += 1;
            }
            if (curlp >= ucReader.GetPDFPageCount())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Index 1 in double view gives -1, so the result is false, while index 1 in single view
        /// gives 0, so the result is true.
        /// </summary>
        public bool HasPrevious()
        {
            int curlp = ucReader.GetCurPageIndnex();
            if (ucReader.IsDoubleSheet())
            {
                curlp -= 2;
            }
            else
            {
                curlp -= 1;
            }

            if (curlp < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Player commands go through the button handlers with a null argument, which those
        /// handlers never read.
        /// </summary>
        public void PlayNext()
        {
            BtnLeftNextPage_Click(this, null);
        }

        public void PlayPrevious()
        {
            BtnLeftPrePage_Click(this, null);
        }

        public void CloseWin()
        {
            this.Close();
        }

        /// <summary>
        /// Zoom commands apply the same clamped step as the toolbar buttons, based on the baseline
        /// captured when the document opened.
        /// </summary>
        public void ZoomIn()
        {
            ImgBtnZoomin_Click(this, null);
        }

        public void ZoomOut()
        {
            ImgBtnZoomout_Click(this, null);
        }

        public void RotationLeft()
        {
           
        }

        public void RotationRight()
        {
           
        }
    }
}
