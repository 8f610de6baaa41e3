/*
 * Shows a page navigator. Setting TotalPageCount rebuilds PageList as the numbers 1 to that count,
 * moves CurrentPage to the first entry and selects the first item in PageLb. Every CurrentPage
 * change, whether from the previous and next buttons or from outside, restyles both buttons
 * against the ends of the list and calls OffsetOfCenter on PageLb. CurrentPage handling does
 * nothing until a total has produced a non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using lantevan.Brivenex.Extensions;

namespace lantevan.Brivenex.UserControls
{
    /// <summary>
    /// FrontPageControlOld.xaml 的交互逻辑
    /// </summary>
    public partial class FrontPageControlOld : UserControl
    {
        #region 

        public FrontPageControlOld()
        {
            InitializeComponent();
        }

        #endregion

        #region 依赖属性

        /// <summary>
        /// 总页数依赖属性
        /// </summary>
        public static readonly DependencyProperty TotalPageCountProperty
            = DependencyProperty.Register("TotalPageCount", typeof(int), typeof(FrontPageControlOld),
                                          new FrameworkPropertyMetadata(-1, OnTotalPageCountPropertyChanged));

        public int TotalPageCount
        {
            get { return (int) GetValue(TotalPageCountProperty); }
            set { SetValue(TotalPageCountProperty, value); }
        }

        /// <summary>
        ///  当前页依赖属性
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty
            = DependencyProperty.Register("CurrentPage", typeof(int), typeof(FrontPageControlOld),
                                          new FrameworkPropertyMetadata(-1, OnCurrentPagePropertyChanged));

        /// <summary>
        /// Defaults to -1 before any total is set. After a rebuild it is 1, or 0 when the total is
        /// 0.
        /// </summary>
        public int CurrentPage
        {
            get { return (int) GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        /// <summary>
        ///页码集合
        /// </summary>
        public ObservableCollection<int> PageList { get; private set; } = new ObservableCollection<int>();

        #endregion

        #region 属性changed

        /// <summary>
        /// Marking every key event handled keeps keyboard input, such as arrow keys, from changing
        /// the list box selection.
        /// </summary>
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private static void OnTotalPageCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrontPageControlOld fc = (FrontPageControlOld)d;
            // A total of 5 yields 1,2,3,4,5 and a total of 0 yields an empty list. A negative
            // total makes Enumerable.Range throw.
            var pages = Enumerable.Range(1, fc.TotalPageCount).Select(p => p).ToList();
            var localPageList = fc.PageList;
            localPageList.Clear();
            localPageList.AddRange(pages);
            // FirstOrDefault gives 1, or 0 when the list is empty.
            fc.CurrentPage = localPageList.FirstOrDefault();
            // Setting CurrentPage runs its callback only when the value changes. If it was already
            // 1, the buttons would keep their old styles, so this explicit call restyles them
            // either way.
            OnCurrentPagePropertyChanged(d, e);
            fc.PageLb.SelectedIndex = 0;
        }

        private static void OnCurrentPagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrontPageControlOld fc = (FrontPageControlOld)d;
            ObservableCollection<int> pageList = fc.PageList;
            if (!pageList.Any())
            {
                return;
            }
            int currentPage = fc.CurrentPage;
            //按钮样式
            var enableStyle = fc.FindResource("PagingButtonEnable") as Style;
            var selectedStyle = fc.FindResource("SelectPagingButtonStyle") as Style;
            // With pages 1 to 5 and page 5 current, next gets PagingButtonEnable and previous gets
            // SelectPagingButtonStyle. At page 1 it is the reverse, and with a single page both
            // get PagingButtonEnable.
            fc.btnNextPage.Style = (currentPage == pageList.Max()) ? enableStyle : selectedStyle;
            fc.btnPrePage.Style = (currentPage == 1) ? enableStyle : selectedStyle;
            //将当前页滚动到中间 
            fc.PageLb.OffsetOfCenter(currentPage);
        }
        #endregion

        #region 按钮事件

        private void BtnPrePage_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == 1)
            {
                return;
            }
            --CurrentPage;
        }

        private void BtnNextPage_OnClick(object sender, RoutedEventArgs e)
        {
            // The Any check must come first because Max throws on an empty sequence.
            if (!PageList.Any() || CurrentPage == PageList.Max())
            {
                return;
            }
            ++CurrentPage;
        }

        #endregion
    }
}
