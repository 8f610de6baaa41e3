/*
 * Code-behind for the keyword search view; its constructor only loads the layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// KeywordSearchControl.xaml 的交互逻辑
    /// </summary>
    public partial class KeywordSearchControl : UserControl
    {
        public KeywordSearchControl()
        {
            InitializeComponent();
        }
    }
}
