/*
 * Code-behind for a user control that restarts its listing at page 1 whenever one of its filter
 * radio buttons is checked.
 */
using System.Windows;
using System.Windows.Controls;
using SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems;

namespace SELMELIO.ZalreMex.View.BeautifulReciteItems
{
    /// <summary>
    /// HotItemView.xaml 的交互逻辑
    /// </summary>
    public partial class HotItemView : UserControl
    {
        public HotItemView()
        {
            InitializeComponent();
        }

        #region 过滤查询

        /// <summary>
        /// Does nothing if DataContext is not a HotItemViewModel; otherwise it sets page 1 before
        /// calling InitResData to reload data.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            HotItemViewModel hotItemViewModel = DataContext as HotItemViewModel;
            if (hotItemViewModel != null)
            {
                hotItemViewModel.CurrentPage = 1;
                hotItemViewModel.InitResData();
            }
        }
        #endregion

    }
}
