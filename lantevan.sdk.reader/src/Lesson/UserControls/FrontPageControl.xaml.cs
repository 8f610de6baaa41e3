/*
 * Pager control that keeps a list of page numbers from 1 to TotalPageCount and tracks the selected
 * CurrentPage. Changing the total rebuilds the list, resets to the first page and reapplies the
 * button styles. Changing the current page swaps the previous and next button styles and recentres
 * the page list box. The buttons step CurrentPage by one within the list's range.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using lantevan.sdk.reader.Lesson.Extensions;

namespace lantevan.sdk.reader.Lesson.UserControls
{
    public partial class FrontPageControl
    {
        public static readonly DependencyProperty TotalPageCountProperty = DependencyProperty.Register(
            "TotalPageCount",
            typeof(int),
            typeof(FrontPageControl),
            new FrameworkPropertyMetadata(-1, OnTotalPageCountPropertyChanged));

        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            "CurrentPage",
            typeof(int),
            typeof(FrontPageControl),
            new FrameworkPropertyMetadata(-1, OnCurrentPagePropertyChanged));

        public ObservableCollection<int> PageList { get; private set; } = new ObservableCollection<int>();

        public FrontPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPageCount
        {
            get => (int) GetValue(TotalPageCountProperty);

            set => SetValue(TotalPageCountProperty, value);
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get => (int) GetValue(CurrentPageProperty);

            set => SetValue(CurrentPageProperty, value);
        }

        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key as handled in the preview stage, so the list box never changes its
            // selection from the keyboard.
            e.Handled = true;
        }

        private static void OnTotalPageCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userControl = (FrontPageControl) d;
            // TotalPageCount must be zero or more, because Enumerable.Range throws on a negative
            // count. A count of 3 gives [1, 2, 3]; a count of 0 gives an empty list and sets
            // CurrentPage to 0.
            var list = Enumerable.Range(1, userControl.TotalPageCount).Select(p => p).ToList();
            var pageList = userControl.PageList;
            pageList.Clear();
            pageList.AddRange(list);
            userControl.CurrentPage = pageList.FirstOrDefault();
            // Called directly because assigning CurrentPage the value it already had raises no
            // change callback, yet the button styles still need refreshing for the new list.
            OnCurrentPagePropertyChanged(d, e);

            userControl.PageLb.SelectedIndex = 0;
        }

        private static void OnCurrentPagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userControl = (FrontPageControl) d;
            var pageList = userControl.PageList;

            if (!pageList.Any())
            {
                return;
            }

            var currentPage = userControl.CurrentPage;
            var normalStyle = userControl.FindResource("PagingButtonEnable") as Style;
            var selectStyle = userControl.FindResource("SelectPagingButtonStyle") as Style;

            // With pages 1..5 and CurrentPage 5, the next button takes PagingButtonEnable and the
            // previous button takes SelectPagingButtonStyle. At page 1 it is the other way round.
            userControl.btnNextPage.Style = currentPage == pageList.Max() ? normalStyle : selectStyle;
            userControl.btnPrePage.Style = currentPage == 1 ? normalStyle : selectStyle;

            userControl.PageLb.OffsetOfCenter(currentPage);
        }

        private void BtnPrePage_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == 1)
            {
                return;
            }

            CurrentPage--;
        }

        private void BtnNextPage_OnClick(object sender, RoutedEventArgs e)
        {
            // The emptiness check comes first because Max throws on an empty list.
            if (!PageList.Any() || CurrentPage == PageList.Max())
            {
                return;
            }

            CurrentPage++;
        }
    }
}
