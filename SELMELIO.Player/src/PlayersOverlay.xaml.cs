/*
 * Hosts a document toolbar in an overlay window and passes each button click on to a delegate
 * property that the host assigns, so the host decides what every action does. The Init methods set
 * up the toolbar for each document type. The PPT mode with source shown and the class-activity
 * mode show an 80-pixel row with page navigation. Word, Excel, PDF, Foxit and PPT without source
 * shrink that row to zero and hide it. InitPageComboxData fills the page pickers with page numbers
 * spaced ten apart, and choosing one passes that page number to the host. A drag handler lets a
 * toggle button be moved by rewriting its margin while it holds mouse capture.
 */
using SELMELIO.Player.ViewModel;
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SELMELIO.Controls;
using SELMELIO.Windows;

namespace SELMELIO.Player.Players
{
    /// <summary>
    /// PlayersOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class PlayersOverlay : WindowOverlay
    {
        PlayersOverlayViewModel mPlayersOverlayVM;

        private double mScreenWidth;
        private double mScreenHeight;

        /// <summary>
        ///  上一页
        /// </summary>
        public EventHandler PrevPageClick { get; set; }
        /// <summary>
        ///  页码选择改变
        /// </summary>
        public Action<int> PageSelectionChanged { get; set; }
        /// <summary>
        ///  下一页
        /// </summary>
        public EventHandler NextPageClick { get; set; }
        /// <summary>
        ///  目录
        /// </summary>
        public EventHandler CataLogClick { get; set; }
        /// <summary>
        ///  演示PPT
        /// </summary>
        public EventHandler PPtClick { get; set; }
        /// <summary>
        ///  还原
        /// </summary>
        public EventHandler RestoreClick { get; set; }
        /// <summary>
        ///  缩小
        /// </summary>
        public EventHandler ZoomoutClick { get; set; }
        /// <summary>
        ///  放大
        /// </summary>
        public EventHandler ZoominClick { get; set; }
        /// <summary>
        ///  保存
        /// </summary>
        public EventHandler SaveClick { get; set; }
        /// <summary>
        ///  最小化
        /// </summary>
        public EventHandler MinimizedClick { get; set; }
        /// <summary>
        ///  关闭
        /// </summary>
        public EventHandler CloseClick { get; set; }

        /// <summary>
        /// InitializeComponent builds the XAML tree, so named elements such as rowToolBar and
        /// btnSave exist only after it runs; call the Init methods after construction.
        /// </summary>
        public PlayersOverlay()
        {
            this.InitializeComponent();
        }

        /// <summary>
        ///  初始化演示PPT工具栏
        /// </summary>
        public void InitPPtToolBar(bool showSrcPPT)
        {
            // With the source shown, paging, catalog, minimize and close are usable, while
            // presentation, restore, zoom and save stay visible but disabled.
            if (showSrcPPT)
            {
                rowToolBar.Height = new GridLength(80, GridUnitType.Pixel);
                gridToolBar.Visibility = System.Windows.Visibility.Visible;

                // The disabled brush is the same as the enabled one, so a disabled arrow looks the
                // same as an enabled one.
                btnPrevPage.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
                btnPrevPage.DisabledIconBrush = btnPrevPage.IconBrush;

                borPageInput.Visibility = System.Windows.Visibility.Visible;
                // FindResource throws if the key cannot be found up the resource tree, and the
                // as-cast leaves Style null if the resource is not a Style.
                ComboxPage.Style = this.FindResource("ComboBoxStyle38x24") as Style;

                btnNextPage.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
                btnNextPage.DisabledIconBrush = btnNextPage.IconBrush;

                btnCataLog.IsEnabled = true;

                btnPPt.IsEnabled = false;
                btnRestore.IsEnabled = false;
                btnZoomin.IsEnabled = false;
                btnZoomout.IsEnabled = false;
                btnSave.IsEnabled = false;
                
                btnMinimized.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
                btnMinimized.IsEnabled = true;

                // Close uses red while the other toolbar icons use blue.
                btnClose.IconBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0x36, 0x36));
                btnClose.IsEnabled = true;
            }
            else
            {
                // A zero-height row takes no layout space, so Hidden here only stops the toolbar
                // drawing inside it.
                rowToolBar.Height = new GridLength(0, GridUnitType.Pixel);
                gridToolBar.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        ///  初始化Word文档工具栏
        /// </summary>
        public void InitWordToolBar()
        {
            // This mode is the same as PPT without source: the toolbar is removed and no button
            // state is changed.
            rowToolBar.Height = new GridLength(0, GridUnitType.Pixel);
            gridToolBar.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        ///  初始化Excel文档工具栏
        /// </summary>
        public void InitExcelToolBar()
        {
            // Same as the Word toolbar setup: the row collapses and the toolbar is hidden.
            rowToolBar.Height = new GridLength(0, GridUnitType.Pixel);
            gridToolBar.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        ///  初始化PDF文档工具栏
        /// </summary>
        public void InitPdfToolBar()
        {
            rowToolBar.Height = new GridLength(0, GridUnitType.Pixel);
            gridToolBar.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        ///  初始化Pdf-Foxit文档工具栏
        /// </summary>
        public void InitPdfFoxitToolBar()
        {
            rowToolBar.Height = new GridLength(0, GridUnitType.Pixel);
            gridToolBar.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        ///  【教学活动】打开的课件 - 工具栏
        /// </summary>
        /// <param name="showSaveBtn"></param>
        public void InitClassActivityToolBar(bool showSaveBtn) {
            // This mode differs from the PPT one in three ways: presentation and restore are
            // Collapsed, not disabled, so they take no space. Save is enabled and blue. Save's
            // visibility depends on showSaveBtn.
            rowToolBar.Height = new GridLength(80, GridUnitType.Pixel);
            gridToolBar.Visibility = System.Windows.Visibility.Visible;

            btnPrevPage.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
            btnPrevPage.DisabledIconBrush = btnPrevPage.IconBrush;

            borPageInput.Visibility = System.Windows.Visibility.Visible;
            ComboxPage.Style = this.FindResource("ComboBoxStyle38x24") as Style;

            btnNextPage.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
            btnNextPage.DisabledIconBrush = btnNextPage.IconBrush;

            btnCataLog.IsEnabled = true;
            btnPPt.Visibility = System.Windows.Visibility.Collapsed;

            btnRestore.Visibility = System.Windows.Visibility.Collapsed;

            btnZoomin.IsEnabled = false;
            btnZoomout.IsEnabled = false;

            btnSave.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
            btnSave.IsEnabled = true;
            // Hidden, unlike Collapsed, keeps the button's slot, so the minimize and close buttons
            // do not shift when save is absent.
            btnSave.Visibility = showSaveBtn ? Visibility.Visible : Visibility.Hidden;

            btnMinimized.IconBrush = new SolidColorBrush(Color.FromRgb(0x15, 0xB6, 0xFF));
            btnMinimized.IsEnabled = true;

            btnClose.IconBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0x36, 0x36));
            btnClose.IsEnabled = true;
        }
        /// <summary>
        /// 页码菜单列表数据
        /// </summary>
        /// <param name="allPageNum">总记录数</param>
        public void InitPageComboxData(int allPageNum) {
            // Builds the first page number of each block of ten. For 25 pages, divPageNum is 2, so
            // i goes 0..2 and gives 1, 11, 21.
            var comboxItems = new List<int>();
            int divPageNum = allPageNum / 10;
            for (int i = 0; i <= divPageNum; i++) {
                // The guard drops a start past the end when the count is a multiple of ten. For 20
                // pages the loop still reaches i=2, but 21 > 20, so the list is 1, 11. For 0 or a
                // negative count it yields an empty list, because integer division truncates
                // toward zero.
                if (i * 10 + 1 <= allPageNum)
                    comboxItems.Add(i * 10 + 1);
            }
            // Both combo boxes are given the same list instance.
            ComboxPage1.ItemsSource = comboxItems;
            ComboxPage.ItemsSource = comboxItems;
        }

        /// <summary>
        ///  页码输入框左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void borPageInput_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking anywhere on the input border moves keyboard focus to the combo box inside
            // it, so the whole border acts as the hit area.
            ComboxPage.Focus();
        }
        /// <summary>
        ///  页码输入框左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void borPageInput1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ComboxPage1.Focus();
        }
        /// <summary>
        ///  当向前翻页按钮被点击时，向前跳转一页
        /// </summary>
        private void btnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            // If the host has not assigned the delegate, the click does nothing; each forwarder
            // passes the overlay as sender and a new EventArgs.
            if (PrevPageClick != null)
            {
                PrevPageClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  页码下拉选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboxPage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // With a list of ints as ItemsSource and no SelectedValuePath, SelectedValue is the
            // selected boxed int, and null when the selection is cleared. Replacing ItemsSource
            // can clear it, and that case is skipped.
            var selectItems = (sender as ComboBox).SelectedValue;
            // Zero is skipped as well; the generated lists only hold values of 1 or more, so this
            // only filters values set some other way.
            if (selectItems != null && (int)selectItems != 0) {
                if (PageSelectionChanged != null)
                {
                    PageSelectionChanged((int)selectItems);
                }
            }
        }
        /// <summary>
        ///  当向后翻页按钮被点击时，向后跳转一页
        /// </summary>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Like the previous-page forwarder, this only notifies the host, which owns the
            // current page and its bounds.
            if (NextPageClick != null)
            {
                NextPageClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  目录按钮被点击
        /// </summary>
        private void btnCataLog_Click(object sender, RoutedEventArgs e)
        {
            if (this.CataLogClick != null)
            {
                this.CataLogClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  演示PPT按钮被点击
        /// </summary>
        private void btnPPt_Click(object sender, RoutedEventArgs e)
        {
            if (this.PPtClick != null)
            {
                this.PPtClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  还原按钮被点击
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.RestoreClick != null)
            {
                this.RestoreClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  缩小按钮被点击
        /// </summary>
        private void btnZoomout_Click(object sender, RoutedEventArgs e)
        {
            if (this.ZoomoutClick != null)
            {
                this.ZoomoutClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  放大按钮被点击
        /// </summary>
        private void btnZoomin_Click(object sender, RoutedEventArgs e)
        {
            if (this.ZoominClick != null)
            {
                this.ZoominClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  保存按钮被点击
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.SaveClick != null)
            {
                this.SaveClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  最小化按钮被点击
        /// </summary>
        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            if (this.MinimizedClick != null)
            {
                this.MinimizedClick(this, new EventArgs());
            }
        }
        /// <summary>
        ///  关闭按钮被点击
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (this.CloseClick != null)
            {
                this.CloseClick(this, new EventArgs());
            }
        }

        #region 拖拽屏幕上的工具栏逻辑处理

        /// <summary>
        ///  预览鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point and the element's margin at press time, then captures the
            // mouse. Capture keeps move and release events coming to this element even when the
            // cursor leaves it mid-drag.
            FrameworkElement element = sender as FrameworkElement;

            _isMouseDown = true;
            // The position is taken relative to the overlay, not the element; the element moves as
            // its margin changes, so its own coordinates would shift under the cursor.
            _mouseDownPosition = e.GetPosition(this);
            _mouseDownMargin = element.Margin;

            element.CaptureMouse();
        }
        /// <summary>
        /// Drag state shared by the three handlers: the flag is set on press and cleared on
        /// release, and the point and margin are the press-time baseline.
        /// </summary>
        bool _isMouseDown = false;
        Point _mouseDownPosition;
        Thickness _mouseDownMargin;
        /// <summary>
        ///  重写鼠标预览移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            // Moves are ignored unless a press on this element started a drag.
            if (_isMouseDown)
            {
                // Both the current and the pressed positions are taken relative to this window before
                // they are subtracted. The offset is therefore measured in one coordinate space.
                Vector offset = e.GetPosition(this) - _mouseDownPosition;

                // Adding the offset to Left/Top and subtracting it from Right/Bottom moves the
                // element without changing Left+Right or Top+Bottom, so a stretched element keeps
                // its size. Example: press margin (100,50,20,30) and offset (+15,-10) give
                // (115,40,5,40). Each move is computed from the press-time margin, not the last
                // one, so rounding does not build up.
                Thickness newMargin = new Thickness(
                    _mouseDownMargin.Left + offset.X,
                    _mouseDownMargin.Top + offset.Y,
                    _mouseDownMargin.Right - offset.X,
                    _mouseDownMargin.Bottom - offset.Y);

                element.Margin = newMargin;
            }
        }
        /// <summary>
        ///  重写鼠标左键释放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            // Clearing the flag before releasing capture stops any later move from shifting the
            // element until the next press.
            _isMouseDown = false;

            element.ReleaseMouseCapture();
        }

        #endregion
        
    }
}
