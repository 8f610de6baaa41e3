/*
 * Code-behind for the micro-class series view; it only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.Series
{
    /// <summary>
    /// MicroClassSeries.xaml 的交互逻辑
    /// </summary>
    public partial class MicroClassSeries : UserControl
    {
        public MicroClassSeries()
        {
            InitializeComponent();
        }
    }
}
