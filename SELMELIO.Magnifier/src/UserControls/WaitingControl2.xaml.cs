/*
 * Code-behind for a waiting control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SELMELIO.Magnifier.SpotLight.UserControls
{
    /// <summary>
    /// 等待控件
    /// </summary>
    public partial class WaitingControl2 : UserControl
    {
        public WaitingControl2()
        {
         
            InitializeComponent();
        }
    }
}
