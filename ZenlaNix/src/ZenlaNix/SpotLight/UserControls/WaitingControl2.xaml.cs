/*
 * Code-behind for a waiting control whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaNix.SpotLight.UserControls
{
    /// <summary>
    /// WaitingControl2.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingControl2 : UserControl
    {
        public WaitingControl2()
        {
            InitializeComponent();
        }
    }
}
