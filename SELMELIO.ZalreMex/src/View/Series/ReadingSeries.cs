/*
 * Code-behind for the reading series view; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.Series
{
    /// <summary>
    /// ReadingSeries.xaml 的交互逻辑
    /// </summary>
    public partial class ReadingSeries : UserControl
    {
        public ReadingSeries()
        {
            InitializeComponent();
        }
    }
}
