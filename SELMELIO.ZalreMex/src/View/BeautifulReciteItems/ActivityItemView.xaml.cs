/*
 * Code-behind for a user control whose constructor only loads its layout from XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.BeautifulReciteItems
{
    /// <summary>
    /// ActivityItemView.xaml 的交互逻辑
    /// </summary>
    public partial class ActivityItemView : UserControl
    {
        public ActivityItemView()
        {
            InitializeComponent();
        }
    }
}
