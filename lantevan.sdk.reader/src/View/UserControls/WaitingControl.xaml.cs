using System.Windows.Controls;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 等待控件: a turning ring, shown while a package is made or read.
    /// </summary>
    public partial class WaitingControl : UserControl
    {
        public WaitingControl()
        {
            InitializeComponent();
        }
    }
}
