/*
 * Draws a pager: TotalPageCount fills PageList with pages 1..N and resets to page 1, and
 * CurrentPage decides the styles of the previous and next buttons and where the page list is
 * centred. Both callbacks are static and act on the control passed in. The button handlers only
 * change CurrentPage and leave the restyling to its callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SELMELIO.ZalreMex.Controls
{
    /// <summary>
    /// FrontPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrontPageControl
    {
        #region Properties

        /// <summary>
        /// 分页集合
        /// </summary>
        public ObservableCollection<int> PageList { get; private set; }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// 默认页数属性
        /// </summary>
        public static readonly DependencyProperty TotalPageCountProperty =
            DependencyProperty.Register(
                            "TotalPageCount", typeof(int), typeof(FrontPageControl),
                            new FrameworkPropertyMetadata(-1, OnTotalPageCountPropertyChanged));

        /// <summary>
        /// 当前页数属性
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register(
                            "CurrentPage", typeof(int), typeof(FrontPageControl),
                            new FrameworkPropertyMetadata(-1, OnCurrentPagePropertyChanged));

        #endregion

        #region Constructor

        public FrontPageControl()
        {
            // PageList is created before InitializeComponent, so it is not null while the XAML
            // loads or when the page-count callback runs.
            PageList = new ObservableCollection<int>();
            InitializeComponent();
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// 禁止按键滚动
        /// </summary>
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 默认页数（大于0）
        /// </summary>
        public int TotalPageCount
        {
            get { return (int)GetValue(TotalPageCountProperty); }
            set { SetValue(TotalPageCountProperty, value); }
        }

        /// <summary>
        /// 初始化默认页数
        /// </summary>
        private static void OnTotalPageCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // TotalPageCount must be zero or more, because Enumerable.Range throws for a negative
            // count; with 0 the list empties and CurrentPage becomes 0.
            var fpc = (FrontPageControl)d;

            // 生成页数集合
            var countCol = Enumerable.Range(1, fpc.TotalPageCount).Select(p => p).ToList();

            // 获取页数容器集合
            ObservableCollection<int> cols = fpc.PageList;
            cols.Clear();
            // AddRange comes from the Prism extensions and adds the pages to the existing
            // collection, so the PageList instance itself is kept.
            cols.AddRange(countCol);

            // 初始化当前页为第一页
            fpc.CurrentPage = cols.FirstOrDefault();
            // Called directly because if CurrentPage already held the first page, setting it again
            // raises no change, and the button styles would not reflect the new page count; that
            // handler does not read e.
            OnCurrentPagePropertyChanged(d, e);

            // 页数列表选中改为第一个
            fpc.PageLb.SelectedIndex = 0;
        }

        /// <summary>
        /// 当前页数（不能为-1）
        /// </summary>
        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 改变当前页控件样式
        /// </summary>
        private static void OnCurrentPagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fpc = (FrontPageControl)d;
            ObservableCollection<int> cols = fpc.PageList;

            // 如果容器为空，则直接返回
            if (!cols.Any()) return;
            // Example with 5 pages: on page 5 the next button gets "paerNext" and the previous one
            // "paerNormal"; on page 1 it is the reverse; pages 2 to 4 give both buttons
            // "paerNormal".
            int currentPage = fpc.CurrentPage;

            // 获取上一页样式
            var nextStyle = fpc.FindResource("paerNext") as Style;
            var preStyle = fpc.FindResource("paerNormal") as Style;

            // 设置上一页，下一页样式
            fpc.btnNextPage.Style = currentPage == cols.Max() ? nextStyle : preStyle;
            fpc.btnPrePage.Style = currentPage == 1 ? nextStyle : preStyle;

            // 将选中的项移动到中间位置
            fpc.PageLb.OffsetOfCenter(currentPage);
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// 上一页，下一页处理
        /// </summary>
        private void BtnPrePage_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == 1) return;
            // The change runs OnCurrentPagePropertyChanged, which restyles the buttons and
            // recentres the list.
            CurrentPage--;
        }

        /// <summary>
        /// 上一页，下一页处理
        /// </summary>
        private void BtnNextPage_OnClick(object sender, RoutedEventArgs e)
        {
            // PageList.Max() is the last page because the list holds 1..N; the Any check keeps Max
            // from throwing on an empty list.
            if (!PageList.Any() || CurrentPage == PageList.Max()) return;
            CurrentPage++;
        }

        #endregion
    }
}
