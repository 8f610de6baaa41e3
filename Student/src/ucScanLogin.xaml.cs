/*
 * Code-behind for a scan-login user control whose constructor only loads the XAML-defined layout.
 */
namespace Student
{
    using Entity;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// ucScanLogin.xaml 的交互逻辑
    /// </summary>
    public partial class ucScanLogin : UserControl
    {
        public ucScanLogin()
        {
            InitializeComponent();
        }
    }
}
