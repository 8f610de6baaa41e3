/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DesktopTool
{
    /// <summary>
    /// OffClassNotice.xaml 的交互逻辑
    /// </summary>
    public partial class OffClassNotice : UserControl
    {
        public OffClassNotice()
        {
            InitializeComponent();
        }
    }
}
