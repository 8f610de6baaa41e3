/*
 * Provides a keyword search dialog over results held in a `TextSearchViewModel`, with paging, two
 * sort toggles and keyword highlighting. The window does not search itself. The search button
 * resets the paging counters and raises `ExecuteSearch` with the view model, and clicking a result
 * raises `Navigate` and hides the window. Once loaded, it links the paging control and the view
 * model through callbacks: page changes go to `ChangePage`, and the view model calls
 * `SetPagingData` to push totals back. Clearing `IsUpdateHighLight` makes the result grid's next
 * layout pass recolour matches once and set the flag again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.reader.View.UserControls;
using SELMELIO.Logs;
using System.Text.RegularExpressions;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// SearchWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SearchWindow : Window
    {
        /// <summary>
        /// Assigned only by `SingleInstance`; a window built directly with `new` is not stored
        /// here.
        /// </summary>
        static SearchWindow mSearchWindow;
        private TextSearchViewModel mTextSearchViewModel = new TextSearchViewModel();
        /// <summary>
        /// Foreground brush applied to matched keyword runs.
        /// </summary>
        private System.Windows.Media.SolidColorBrush highightBrush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF57BB7E"));

        public event TextSearchClickEventHandler TextSearchClicked;
        /// <summary>
        /// Raised with the view model after the paging counters are reset; the subscriber performs
        /// the search.
        /// </summary>
        public event ExecuteSearchEventHandler ExecuteSearch;
        /// <summary>
        /// Raised with the clicked `PDFTextSearchResult` just before the window is hidden.
        /// </summary>
        public event NavigateEventHandler Navigate;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SearchWindow()
        {
            InitializeComponent();
            // XAML bindings resolve against this view model.
            DataContext = mTextSearchViewModel;
            Loaded += SearchWindow_Loaded;
        }
       
        /// <summary>
        /// 窗体加载完毕事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Both callbacks are wired on `Loaded`, so neither is in place before the window first
            // loads.
            ucPagingControl.PageIndexChanngedCallBack = new UserControls.PageIndexChannged(ChangePage);
           this.mTextSearchViewModel.SetPagingControlCallBack = new EventHandler(SetPagingData);
            // Clears all four sort flags so neither column starts sorted.
            InitSort();
        }

        /// <summary>
        /// 获取单一实例
        /// </summary>
        /// <returns></returns>
        public static SearchWindow SingleInstance()
        {
            // Creates the window on the first call and returns the same object afterwards.
            if (mSearchWindow == null)
            {
                mSearchWindow = new SearchWindow();              
            }
            return mSearchWindow;
        }
        /// <summary>
        /// 重置窗口，把数据清空
        /// </summary>
        public void ClearSearchWindow()
        {
            // Checks the shared static field rather than this instance.
            if (mSearchWindow == null)
            {
                return;
            }
            // The clear is posted to the UI thread from a background task, so it finishes after
            // this method returns.
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    mTextSearchViewModel.Clear();
                }));
            });
        }

        /// <summary>
        /// 按钮查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Counters are reset before the event so the handler sees page 1 and zero totals.
            mTextSearchViewModel.ResultCount = 0;
            mTextSearchViewModel.CurPageNum = 1;
            mTextSearchViewModel.TotlePage = 0;
            // With no subscriber nothing is searched, but the result title still becomes visible.
            if (ExecuteSearch != null) ExecuteSearch(mTextSearchViewModel);
            this.mTextSearchViewModel.SearchTitleVisibility = System.Windows.Visibility.Visible; //搜索结果标题栏显示
        }
        /// <summary>
        /// 点击搜索结果，跳转到指标的页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PDFTextSearchResult _rst = null;
            if (sender is Grid)
            {
                Grid gd = sender as Grid;
                // A Grid whose context is null or a string is ignored; only result objects
                // navigate.
                if (gd.DataContext == null || gd.DataContext is String)
                    return;
                else
                _rst = (PDFTextSearchResult)gd.DataContext;
            }
            else if (sender is TextBlock)
            {
                var tb = sender as TextBlock;
                _rst = (PDFTextSearchResult)tb.DataContext;
            }

            if (_rst != null)
            {
                if (Navigate != null) Navigate(_rst);
                // The window is hidden rather than closed, so the shared instance stays usable.
                this.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 快捷键添加回车键搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_keyword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Passes a null event argument; `btnSearch_Click` does not read it.
                this.btnSearch_Click(sender, null);
                e.Handled = true;
            }
        }
        /// <summary>
        /// 根据关键字高亮显示
        /// </summary>
        /// <param name="keyWords">关键字</param>
        /// <param name="depObj">查找范围，数据集合</param>
        private void HighlighterKeyWords(string keyWords, DependencyObject depObj)
        {
            if (string.IsNullOrEmpty(keyWords))
                return;
            // The escaped keyword matches literally, and the capture group makes `Split` keep the
            // matches: "cat" on "A cat CAT" gives "A ", "cat", " ", "CAT", "".
            string strKeywords = string.Format("({0})", Regex.Escape(keyWords));
            Regex r = new Regex(strKeywords, RegexOptions.IgnoreCase);
            // Deferred with `BeginInvoke` so the visual tree is walked after the current
            // dispatcher work finishes.
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                foreach (TextBlock tb in FindVisualChildren<TextBlock>(depObj))
                {
                    // Skips empty or whitespace text, text equal to that one-character string, and
                    // any TextBlock carrying a Tag.
                    if (!String.IsNullOrEmpty(tb.Text) && !String.IsNullOrWhiteSpace(tb.Text) && !String.IsNullOrEmpty(tb.Text.Trim()) && tb.Text != "\uE62D" && tb.Tag == null)
                    {
                        string[] parts = r.Split(tb.Text);
                        // Replaces the block's content with runs so single matches can be
                        // coloured.
                        tb.Inlines.Clear();
                        foreach (string s in parts)
                        {
                            // Only the captured pieces can match, because `Split` already cut the
                            // text at every match.
                            if (r.Match(s).Success)
                            {
                                Run r1 = new Run(s);
                                r1.Foreground = highightBrush;
                                tb.Inlines.Add(r1);
                            }
                            else
                            {
                                tb.Inlines.Add(s);
                            }
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// 查找ViewModel里的TextBlock子级
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="depObj">父级</param>
        /// <returns>T</returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Depth-first: each child is yielded before its own descendants, and a null root
                // yields nothing.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        /// <summary>
        /// 单次实例化高亮显示
        /// </summary>
        private void HighlighterKeyWords()
        {
            // Uses the current text box contents, which may differ from the text last searched.
            HighlighterKeyWords(tb_keyword.Text,(DependencyObject)datagridLst);
        }
        /// <summary>
        /// 数据翻页事件
        /// </summary>
        /// <param name="nPagNum">页号</param>
        public void ChangePage(int nPagNum)
        {
            mTextSearchViewModel.CurPageNum = nPagNum;
            // Rebuilds the displayed rows for the new page number.
            mTextSearchViewModel.RefreshDisplayUserRes();           
        }
        /// <summary>
        /// 数据分页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SetPagingData(object sender, EventArgs e)
        {
            // `Invoke` runs synchronously on the UI thread, so a caller on another thread waits
            // until the control is updated.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ucPagingControl.TotalPages = mTextSearchViewModel.TotlePage;
                // The page number is cast to int for the control.
                ucPagingControl.CurrentPage = (int)mTextSearchViewModel.CurPageNum;
                ucPagingControl.SetbuttonColor();
            }));
        }
        /// <summary>
        /// 标题排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The old flags are read before `InitSort` clears all four. None becomes ascending,
            // ascending becomes descending and descending becomes ascending, and the other column
            // always ends unsorted.
            bool asc = mTextSearchViewModel.TitleSortAsc;
            bool desc = mTextSearchViewModel.TitleSortDesc;
            InitSort();
            if (asc)
            {
                mTextSearchViewModel.TitleSortDesc = true;
            }
            else if (desc)
            {
                mTextSearchViewModel.TitleSortAsc = true;
            }
            else
            {
                mTextSearchViewModel.TitleSortAsc = true;
            }
            e.Handled = true;
        }
        /// <summary>
        /// 位置排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridPos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same cycle as the title sort, applied to the position flags.
            bool asc = mTextSearchViewModel.PosSortAsc;
            bool desc = mTextSearchViewModel.PosSortDesc;
            InitSort();
            if (asc)
            {
                mTextSearchViewModel.PosSortDesc = true;
            }
            else if (desc)
            {
                mTextSearchViewModel.PosSortAsc = true;
            }
            else
            {
                mTextSearchViewModel.PosSortAsc = true;
            }
            e.Handled = true;
        }
        /// <summary>
        /// 选中当前分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rabtnSort_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any sort change goes back to page 1 and refreshes the rows. Clearing
                // `IsUpdateHighLight` then lets the next layout pass re-highlight them.
                mTextSearchViewModel.CurPageNum = 1;
                mTextSearchViewModel.TotlePage = 0;
                mTextSearchViewModel.RefreshDisplayUserRes();
                mTextSearchViewModel.IsUpdateHighLight = false;
            }
            catch (Exception err)
            {
                LogHelper.Instance.Error( "搜索结果排序失败。" + err.ToString());
            }
        }
        /// <summary>
        /// 排序按钮初始化
        /// </summary>
        private void InitSort()
        {
            mTextSearchViewModel.TitleSortAsc = false;
            mTextSearchViewModel.TitleSortDesc = false;
            mTextSearchViewModel.PosSortAsc = false;
            mTextSearchViewModel.PosSortDesc = false;
        }
        /// <summary>
        /// 数据布局更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datagridLst_LayoutUpdated(object sender, EventArgs e)
        {
            // `LayoutUpdated` fires often; the flag limits highlighting to one pass after each
            // reset.
            if (mTextSearchViewModel.IsUpdateHighLight == false)
            {
                HighlighterKeyWords();
                mTextSearchViewModel.IsUpdateHighLight = true;
            }
        }
    }
}
