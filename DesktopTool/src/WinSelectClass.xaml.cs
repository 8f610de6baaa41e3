/*
 * Dialog for picking a class, backed by a SelectClassViewModel that receives this window, the
 * reader window and the teaching info. Class data is fetched only after the window has loaded, and
 * the close button just closes the window.
 */
using Rostrum.BusinessContext;
using System.Windows;
using System.Windows.Controls;
using MyMessageHub;
using Rostrum.Entity;

namespace DesktopTool
{
    /// <summary>
    /// WinSelectClass.xaml 的交互逻辑
    /// </summary>
    public partial class WinSelectClass : Window
    {
        public WinSelectClass(Window readerWin, TeachInfoModel teachInfo)
        {
            InitializeComponent();

            this.DataContext = new SelectClassViewModel(this, readerWin, teachInfo);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as SelectClassViewModel).FetchClassInfo();
        }
    }
}
