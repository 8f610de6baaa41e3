/*
 * Relays user actions from a search panel to its host through three events, and does no searching
 * itself. A search starts from the search button or from Return in the text box. Both paths read
 * the TextSearchViewModel from DataContext, zero its ResultCount, then raise ExecuteSearch with
 * it. A click inside a result row finds that row's ListBoxItem and raises Navigate with its
 * PDFTextSearchResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Utilities;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// Interaction logic for SearchTextControl.xaml
    /// </summary>
    public partial class SearchTextControl
    {
        public event TextSearchClickEventHandler TextSearchClicked;
        public event ExecuteSearchEventHandler ExecuteSearch;
        public event NavigateEventHandler Navigate;

        public SearchTextControl()
        {
            InitializeComponent();
        }

        private void Grid_LostFocus(object sender, RoutedEventArgs e)
        {
            if (searchregiongrid.Visibility == Visibility.Visible)
            {
                searchregiongrid.Visibility = Visibility.Visible;
            }
        }

        private void imgSearch_Click(object sender, RoutedEventArgs e)
        {
            if (TextSearchClicked != null)
            {
                // Only the control itself is passed, so a handler has to reach any state through
                // it.
                TextSearchClicked(this);
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            //  执行搜索
            var viewModel = (TextSearchViewModel)DataContext;
            if (viewModel != null)
            {
                // ResultCount is reset before the event is raised, so each new search starts from
                // zero even when no handler is attached.
                viewModel.ResultCount = 0;
                if (ExecuteSearch != null)
                {
                    ExecuteSearch(viewModel);
                }
            }
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click can land on a nested element of the item template, so the enclosing
            // ListBoxItem is looked up to reach the row's data; clicks outside any item are left
            // unhandled.
            var item = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item != null)
            {
                // This is a direct cast, so the item's DataContext must be a PDFTextSearchResult
                // or null.
                var result = (PDFTextSearchResult)item.DataContext;
                if (result != null)
                {
                    if (Navigate != null)
                    {
                        Navigate(result);
                    }
                }

                // The press is marked handled whenever it hit an item, even if no Navigate handler
                // ran, which stops its further routing.
                e.Handled = true;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search, using the same steps as btnSearch_Click; other keys
            // pass through unhandled.
            if (e.Key == Key.Return)
            {
                //  执行搜索
                var viewModel = (TextSearchViewModel)DataContext;
                if (viewModel != null)
                {
                    viewModel.ResultCount = 0;
                    if (ExecuteSearch != null)
                    {
                        ExecuteSearch(viewModel);
                    }
                }
                e.Handled = true;
            }
        }
    }
}
