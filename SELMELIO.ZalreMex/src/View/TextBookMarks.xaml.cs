/*
 * A bookmark list window for a text book. Loaded builds a TextBookMarkViewModel, binds it and
 * hands it the constructor's parameter. If the view model reports no bookmark on the current page,
 * it selects the first unnamed row and focuses that row's name box. A name is saved through the
 * view model when its text box loses focus. Clicking a bookmark sends its page number to
 * GotoPagePageCallBack and closes the window. The row and cell helpers walk the visual tree and
 * scroll to create virtualized containers.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// TextBookMarks.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookMarks : Window
    {
        /// <summary>
        /// Held until Loaded gives it to the view model; its BookID is also used when deleting.
        /// </summary>
        private BookMarkParamter mBookMarkParamter;
        private TextBookMarkViewModel mBookmarkVM;

        /// <summary>
        /// Set by the opener to receive a bookmark's page number; if left null, opening a bookmark
        /// still closes the window without navigating.
        /// </summary>
        public GotoPage GotoPagePageCallBack { get; set; }

        public TextBookMarks(BookMarkParamter bookmarkParamter)
        {
            InitializeComponent();
            this.mBookMarkParamter = bookmarkParamter;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model exists only once Loaded has run; the click and focus handlers
                // depend on it.
                mBookmarkVM = new TextBookMarkViewModel();
                this.DataContext = this.mBookmarkVM;

                this.mBookmarkVM.BookmarkInfo = this.mBookMarkParamter;
                this.mBookmarkVM.Init();

                //自动开启编辑模式
                if (this.mBookmarkVM.CurPageExist == false)
                {
                    // Stays -1 when every row has a name; with names "Ch1", "", "" the break stops
                    // at index 1, so the first blank row wins.
                    int index = -1;
                    for (int i = 0; i < this.mBookmarkVM.LstBookMark.Count; i++)
                    {
                        //找到空白名称
                        if (string.IsNullOrEmpty(this.mBookmarkVM.LstBookMark[i].MarkName) == true)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        this.dgBookmark.Focus();
                        // Rows must be bound and selected before FindCellControl can reach the
                        // cell's text box.
                        this.dgBookmark.ItemsSource = this.mBookmarkVM.LstBookMark;
                        this.dgBookmark.SelectedIndex = index;

                        // Column 0 is the one searched for the txtBookmark box; if the cell is not
                        // realized this returns null and focusing is skipped.
                        TextBox tx = FindCellControl<TextBox>(this.dgBookmark.SelectedIndex, 0, "txtBookmark");
                        if (tx == null)
                        {
                            return;
                        }
                        tx.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //关闭窗体
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //拖动
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 编辑书签名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection, SelectedIndex is -1 and FindCellControl returns null, so the
                // click does nothing.
                TextBox tx = FindCellControl<TextBox>(this.dgBookmark.SelectedIndex, 0, "txtBookmark");
                if (tx == null)
                {
                    return;
                }
                tx.Visibility = Visibility.Visible;
                tx.Focus();
                // Selecting all the text lets typing replace the old name at once.
                tx.SelectAll();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void txtBookmark_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Blank or whitespace text returns early, so the box stays visible and nothing is
            // saved.
            if (txt == null || string.IsNullOrWhiteSpace(txt.Text))
            {
                return;
            }
            // Climbing from the event source to its DataGridCell reaches the row's BookMarkModel
            // through the cell's DataContext.
            DataGridCell dgItem = VisualHelper.VisualUpwardSearch<DataGridCell>(e.OriginalSource as DependencyObject) as DataGridCell;
            BookMarkModel bkModel = (dgItem as FrameworkElement).DataContext as BookMarkModel;
            if (bkModel == null)
            {
                return;
            }
            // The edit time is stamped with the application's format before saving, so the saved
            // record carries it.
            bkModel.LastModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            txt.Visibility = Visibility.Hidden;
            mBookmarkVM.SaveBookmark(bkModel);
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A selection that is null or no longer in the list is ignored, so no prompt is
                // shown for it.
                if (mBookmarkVM.SelectBookmark == null || !(mBookmarkVM.LstBookMark.Contains(mBookmarkVM.SelectBookmark)))
                {
                    return;
                }
                bool bResult = CustomMessageBox.Question("当前操作将无法撤消，是否继续？", "提示", "", this);
                if (!bResult)
                {
                    return;
                }
                // Only the book ID is passed; the selection checked above is held by the view
                // model itself.
                mBookmarkVM.DelBookMark(mBookMarkParamter.BookID);
            }
            catch (Exception ex)
            {
                // On failure the user is told and the window stays open.
                CustomMessageBox.Info("删除书签失败", "提示", "", this);
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 打开书签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblBookmark_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataGridCell dgItem = VisualHelper.VisualUpwardSearch<DataGridCell>(e.OriginalSource as DependencyObject) as DataGridCell;
                BookMarkModel bkModel = (dgItem as FrameworkElement).DataContext as BookMarkModel;

                // The window closes only when GotoPage accepts the bookmark; unnamed rows keep it
                // open.
                bool result = GotoPage(bkModel);
                if (result == true)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        /// <summary>
        /// 打开当前书签
        /// </summary>
        /// <param name="bkInfo"></param>
        /// <returns></returns>
        private bool GotoPage(BookMarkModel bkInfo)
        {
            // TbID, FileName and MarkName must all be non-empty, so a row with a blank name cannot
            // be opened.
            if (bkInfo == null
                || string.IsNullOrEmpty(bkInfo.TbID)
                 || string.IsNullOrEmpty(bkInfo.FileName)
                  || string.IsNullOrEmpty(bkInfo.MarkName)
                )
            {
                return false;
            }

            if (this.GotoPagePageCallBack != null)
            {
                this.GotoPagePageCallBack(bkInfo.PageNum);
            }
            // Returns true even without a callback, which still closes the window.
            return true;
        }

        //根据行,列查找Cell内控件
        private T FindCellControl<T>(int nRowIndex, int nColIndex, string name)
            where T : System.Windows.Media.Visual
        {
            // -1 is what SelectedIndex reports with no selection; default(T) is null here because
            // T is a Visual class.
            if (-1 == nRowIndex || -1 == nColIndex)
            {
                return default(T);
            }

            return VisualHelper.FindFirstVisualChild<T>(this.GetCell(dgBookmark, nRowIndex, nColIndex), name);
        }

        /// <summary>
        /// 获取表格内一个单元格
        /// </summary>
        /// <param name="datagrid">指定表格</param>
        /// <param name="rowIndex">单元格所在的行号</param>
        /// <param name="columnIndex">单元格所在的列号</param>
        /// <returns>指定单元格</returns>
        public DataGridCell GetCell(DataGrid datagrid, int rowIndex, int columnIndex)
        {
            DataGridRow row = this.GetRow(datagrid, rowIndex);

            if (row != null)
            {
                // This is the first DataGridCellsPresenter found depth-first inside the row, and
                // it holds the row's cell containers.
                System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = this.GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);

                // try to get the cell but it may possibly be virtualized
                DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                // There is a single retry after scrolling; if the cell is still not generated,
                // null is returned.
                if (cell == null)
                {
                    // now try to bring into view and retreive the cell
                    datagrid.ScrollIntoView(row, datagrid.Columns[columnIndex]);
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                }

                return cell;
            }
            return null;
        }

        /// <summary>
        /// 获取表格内一行
        /// </summary>
        /// <param name="datagrid">指定表格</param>
        /// <param name="rowIndex">行号</param>
        /// <returns>指定行</returns>
        public DataGridRow GetRow(DataGrid datagrid, int rowIndex)
        {
            DataGridRow row = datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;

            // The retry happens once only, so a row that is still not generated comes back as
            // null.
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                datagrid.UpdateLayout();
                datagrid.ScrollIntoView(datagrid.Items[rowIndex]);
                row = datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }
            return row;
        }

        public T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Searches depth-first: each child is checked, then its whole subtree, before the next
            // sibling. The first match is returned, or null if there is none.
            T child = null;
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

    }
}
