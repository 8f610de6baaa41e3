/*
 * Code-behind for the exit confirmation content; it only loads its markup.
 */
using System.Windows.Controls;

namespace SystemPlugin
{
    /// <summary>
    /// ExitConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class ExitConfirm : UserControl
    {
        public ExitConfirm()
        {
            this.InitializeComponent();
        }

    }
}
