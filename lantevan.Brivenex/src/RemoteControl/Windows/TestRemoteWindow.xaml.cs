/*
 * Test window: once loaded it starts remote control for a physics courseware response sourced from
 * a book, and any key press sends a last-page command.
 */
using System.Windows;
using System.Windows.Input;
using SELMELIO.Networks;
using lantevan.Brivenex.RemoteControl.Commands;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// TestRemoteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TestRemoteWindow : Window
    {
        public TestRemoteWindow()
        {
            InitializeComponent();
            Loaded += TestRemoteWindow_Loaded;
            KeyDown += TestRemoteWindow_KeyDown;
        }

        private void TestRemoteWindow_KeyDown(object sender,KeyEventArgs e)
        {
            // Any key, whatever its value, sends the same command with no payload.
            ExecuteRemoteCommand.Send(NetCommandType.LastPage, null);
        }

        private async void TestRemoteWindow_Loaded(object sender,RoutedEventArgs e)
        {
            await ExecuteRemoteCommand.StartRemoteControl(new PhysicsCoursewareResponse(),RemoteFrom.Book,this);
        }
    }
}
