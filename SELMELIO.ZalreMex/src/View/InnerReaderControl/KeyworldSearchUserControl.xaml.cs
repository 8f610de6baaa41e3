/*
 * Code-behind for a keyword search control that only loads its XAML layout and adds no behaviour
 * of its own.
 */
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.CustomControl;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// KeyworldSearchUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class KeyworldSearchUserControl : UserControl
    {
        public KeyworldSearchUserControl()
        {
            InitializeComponent();
        }
    }
}
