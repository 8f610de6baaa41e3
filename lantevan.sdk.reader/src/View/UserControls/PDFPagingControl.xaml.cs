/*
 * Shows book page thumbnails in a flip-book view (myBook, mirrored into bookItemImage) and turns
 * pages through the Reader held in PageReader. PageReader must be set before the control loads,
 * because SetContent reads it on Loaded. SetContent chooses single or double view and fills the
 * left and right images around CurrentIndex. ShowFlipPage records fromPage, toPage and the
 * direction, then shows a page corner. When a turn finishes, the turn events call PageTurned,
 * which asks PageReader.TurnPage and afterwards moves CurrentIndex on the reader's dispatcher,
 * while isProcessing is shared across these steps and cleared when a turn is skipped or its task
 * completes.
 */
using lantevan.sdk.reader.View.UserControls;
using SELMELIO.Logs;
using SELMELIO.Reader.View.UserControls;
using System;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.Models;

namespace lantevan.sdk.reader.View.UserControls
{
    public partial class PDFPagingControl : UserControl
    {
        private int fromPage;
        private int toPage;
        /// <summary>
        /// 默认不显示左右翻页的双箭头
        /// </summary>
        private bool isAutoFlip;
        /// <summary>
        /// 是否翻到下一页，还是之前的页
        /// </summary>
        private bool isGoToNext = false;

        //缩放系数
        private static float factor = 2f;

        public SELMELIO.Reader.View.UserControls.Reader PageReader { get; set; }
        private string image1Path;
        private string image2Path;
        private string image3Path;
        private string image4Path;
        private string image5Path;
        private string image6Path;
        public int CurrentIndex { get; set; }
        /// <summary>
        /// 总的页数
        /// </summary>
        public int TotalPageCount { get; set; }
        public bool IsSingleModel { get; set; }

        /// <summary>
        /// Constructrion
        /// </summary>
        public PDFPagingControl()
        {
            InitializeComponent();
            // factor is static, so each new control resets it for every instance; it is passed to
            // every GetMemoryImage call in SetContent.
            factor = Constraints.PAGE_FACTOR;
            this.Loaded += MyBook_Loaded;

        }
        #region 鼠标移出区域后立即隐藏
        /// <summary>
        /// Acts only while isProcessing is set, then unsubscribes itself from the raising corner
        /// control, so it hides the flip at most once per subscription; the cast requires sender to
        /// be a FlipPageCornerControl.
        /// </summary>
        private void WhenMouseOutofCorner(object sender, EventArgs e)
        {
            if (isProcessing)
            {
                isProcessing = false;
                HideFlipPage();
                ((WpfFlipPageControl.FlipPageCornerControl)sender).MouseOutofCorner -= WhenMouseOutofCorner;
            }
        }


        #endregion


        private void MyBook_Loaded(object sender, RoutedEventArgs e)
        {
            SetContent(TotalPageCount);
        }

        private void SetContent(int length)
        {
            // Single view is used for a one-page book or when the textbook puts two pages in one,
            // and it also decides how far PageTurned moves CurrentIndex.
            this.IsSingleModel = length == 1 || PageReader.TextBook.TwoPageInOne;
            int pageCount;
            if (IsSingleModel)
            {
                pageCount = length;
            }
            else
            {
                // In double view each spread holds two pages, so 7 pages give 4 spreads, rounding
                // up.
                pageCount = (length + 1) / 2;
            }
            // An index past the last page is reset to 1, e.g. length 10 with CurrentIndex 12
            // becomes 1; with length 0 any non-negative index is reset.
            if (CurrentIndex > length - 1)
            {
                CurrentIndex = 1;
            }
            // Only the two slots of the spread that holds CurrentIndex are filled, so the pages
            // shown are the current ones (pages 2k-2 and 2k-1 make spread k).
            for (int i = CurrentIndex / 2 * 2 + 1; i <= CurrentIndex / 2 * 2 + 2; i++)
            {
                // Rounds i/2 up: for CurrentIndex 4, i takes 5 and 6, and both give thumbnail 3.
                int current = ((i / 2) + (i % 2));
                var path = PageReader.GetThumbnail(current);
                //如果是单页，则设定两个角
                if (this.IsSingleModel)
                {
                    // In single view both sides get the same image on each pass, so the second
                    // pass overwrites the first; for CurrentIndex 4 the tags end as 4 and 5.
                    myBook.LeftPage.Source = bookItemImage.LeftPage.Source = SystemService.GetMemoryImage(path, factor);
                    myBook.LeftPage.Tag = bookItemImage.LeftPage.Tag = i - 2;

                    myBook.RightPage.Source = bookItemImage.RightPage.Source = SystemService.GetMemoryImage(path, factor);
                    myBook.RightPage.Tag = bookItemImage.RightPage.Tag = i - 1;
                }
                //双页
                else
                {
                    // Even i fills the left page and odd i the right page.
                    if (i % 2 == 0)
                    {
                        myBook.LeftPage.Source = bookItemImage.LeftPage.Source = SystemService.GetMemoryImage(path, factor);
                        // Left tag is i-2 and right tag is i, so CurrentIndex 4 yields right tag 5
                        // (i=5) and left tag 4 (i=6).
                        myBook.LeftPage.Tag = bookItemImage.LeftPage.Tag = i - 2;
                    }
                    else
                    {
                        myBook.RightPage.Source = bookItemImage.RightPage.Source = SystemService.GetMemoryImage(path, factor);
                        myBook.RightPage.Tag = bookItemImage.RightPage.Tag = i;
                    }
                }
                // Runs inside the loop, so the page count and arrows are set twice with the same
                // values.
                myBook.PageNavigator.SetPageCount(pageCount);
                //设置箭头相关
                myBook.LeftArrow.Visibility = Visibility.Visible;
                myBook.RightArrow.Visibility = Visibility.Visible;
            }
        }
        #region 显示动态翻页效果
        /// <summary>
        /// 显示指定的页面

        /// </summary>
        /// <param name="tbid">当前显示的页码</param>
        /// <param name="isGoToNext">是否翻到下一页，还是之前的页</param>
        /// <param name="isAutoFlipPage">是否自动翻页</param>
        /// <param name="corner">页角参数（默认左下角）</param>
        public void ShowFlipPage(string tbid, bool isGoToNext = true, bool isAutoFlipPage = false, WpfFlipPageControl.CornerOrigin corner = WpfFlipPageControl.CornerOrigin.BottomLeft)
        {
            //如果是动态效果展示中
            if (myBook.UnderCursor.Visibility == Visibility.Collapsed)
            {
                // With the cursor view collapsed, any shown corner is hidden first; isProcessing
                // ends false, so the check below passes.
                isProcessing = true;
                HideFlipPage();
                isProcessing = false;
            }
            // Returns only when the cursor view is visible and a turn is still marked as
            // processing.
            if (isProcessing)
            {
                return;
            }
            this.isAutoFlip = isAutoFlipPage; //自动翻页(无引导动画)
            this.isGoToNext = isGoToNext;
            // toPage is always one away from fromPage, in single and double view alike.
            fromPage = CurrentIndex;

            //计算当前页数
            if (isGoToNext)
            {
                toPage = fromPage + 1;
            }
            else
            {
                toPage = fromPage - 1;
            }

            // fromPage exceeds toPage only when going back, so a backward turn in single view
            // always uses the top-right corner, whatever corner was passed.
            if (IsSingleModel && fromPage > toPage)
            {
                corner = WpfFlipPageControl.CornerOrigin.TopRight;
            }

            //触发翻页
            try
            {
                // A failure here is logged and swallowed; fromPage, toPage and the flip flags stay
                // as just set.
                myBook.ShowCorner(corner);
            }
            catch (Exception exx)
            {
                LogService.WriteError(Constraints.LOG_READER_NAME, GetType().Name, exx);
            }
        }

        private bool isProcessing;

        /// <summary>
        /// hide the flip book
        /// </summary>
        private void HideFlipPage()
        {
            // Arrows are hidden only for an automatic flip; the corner is hidden in every case.
            if (isAutoFlip)
                myBook.ShowLeftRightArrow(false);
            myBook.HideCorner();

        }
        #endregion

        #region 确定翻页结果
        private void myBook_OnLeftPageTurned(object sender, EventArgs e)
        {
            // A finished turn of either page asks the reader to turn; the index moves once the
            // turn completes.
            PageTurned();
        }
        private void PageTurned()
        {
            try
            {
                LogService.WriteDebug("PDFPagingControl.PageTurned", this.GetType().Name, $"翻页结束 fromPage={fromPage},toPage={toPage},isGoToNext {isGoToNext}，IsSingleModel {IsSingleModel} ");
                // Automatic flips and disabled turning stop here: the reader is not turned and
                // CurrentIndex stays as it is.
                if (isAutoFlip || ProcessAgent.IsTurnPageDisable())
                {
                    isProcessing = false;
                    return;
                }

                // A null task means nothing to wait for, so the flag is cleared at once below.
                var task = PageReader.TurnPage(isGoToNext);

                if (task != null)
                {
                    // ContinueWith without options also runs when the task faulted or was
                    // cancelled, so CurrentIndex moves in those cases too.
                    task.ContinueWith(t =>
                    {
                        //翻页成功
                        Action updatePage = () =>
                        {
                            // Single view moves by one page per turn, double view by two,
                            // forward or backward.
                            if (IsSingleModel)
                            {
                                CurrentIndex = isGoToNext ? CurrentIndex + 1 : CurrentIndex - 1;
                            }
                            else
                            {
                                CurrentIndex = isGoToNext ? CurrentIndex + 2 : CurrentIndex - 2;
                            }
                            // Shows the reader window's own page number rather than CurrentIndex.
                            PageReader.ContentWin.ShowPage(PageReader.RWindow.xPageNo);
                        };
                        try
                        {
                            // When the window cannot run UI work, CurrentIndex is left unchanged
                            // and only a debug line is written.
                            if (SELMELIO.Player.UserControls.Window.CanRunUIWork(PageReader.RWindow.WindowId))
                            {
                                // Posting to PageReader's dispatcher keeps the index change and
                                // ShowPage on its thread.
                                PageReader.Dispatcher.BeginInvoke(updatePage);
                            }
                            else
                            {
                                LogService.WriteDebug("", "PDFPagingControl.PageTurned", "窗口状态不对，不执行翻页");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogService.WriteError(Constraints.LOG_READER_NAME, "PDFPagingControl.PageTurned", ex);
                        }

                        // Cleared right after posting, which can be before updatePage has run.
                        isProcessing = false;
                    });
                }
                else
                {
                    isProcessing = false;
                }
            }
            catch (Exception ex)
            {
                // This catch logs only; isProcessing keeps whatever value it had.
                LogService.WriteError(Constraints.LOG_READER_NAME, "PDFPagingControl.PageTurned", ex);
            }
        }
        #endregion

        /// <summary>
        /// Same handling as the left page: any finished turn goes through PageTurned.
        /// </summary>
        private void myBook_OnRightPageTurned(object sender, EventArgs e)
        {
            PageTurned();
        }
        #region 翻页事件
        private void myBook_PageTurned(object sender, RoutedEventArgs e)
        {
            try
            {
                // After an automatic flip only the flag is cleared; otherwise the reader turns
                // only when MyMathHelper.HaveSubValue of fromPage and toPage equals Limit.MinPage
                // or Limit.MaxPage.
                if (isAutoFlip)
                    isProcessing = false;
                else if (MyMathHelper.HaveSubValue(fromPage, toPage) == Limit.MinPage)
                {
                    PageTurned();
                }
                else if (MyMathHelper.HaveSubValue(fromPage, toPage) == Limit.MaxPage)
                {
                    PageTurned();
                }
                else
                {
                    // Any other result clears the flag without turning the reader.
                    isProcessing = false;
                }
            }
            catch (Exception ex)
            {
                LogService.WriteError(Constraints.LOG_READER_NAME, "myBook_PageTurned", ex, fromPage, toPage, ex.StackTrace);
            }
        }
        #endregion
    }
}
