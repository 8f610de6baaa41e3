/*
 * Code-behind for the creating-new-resource waiting view; its constructor only loads the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// CreatNewResWaiting.xaml 的交互逻辑
    /// </summary>
    public partial class CreatNewResWaiting : UserControl
    {
        public CreatNewResWaiting()
        {
            InitializeComponent();
        }
    }
}
