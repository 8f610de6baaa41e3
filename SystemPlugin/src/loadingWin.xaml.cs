/*
 * Loading window whose markup binds to the window itself; it has no other code.
 */
using System.Windows;

namespace SystemPlugin
{
    /// <summary>
    /// loadingWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWin : Window
    {
        public LoadingWin()
        {
            InitializeComponent();
            this.DataContext = this;
        }
    }
}
