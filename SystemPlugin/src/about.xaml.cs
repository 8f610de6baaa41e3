/*
 * Single-instance About window that binds to itself so its markup can read Version. Version is the
 * product version stored in the running executable's file version resource.
 */
using System.Diagnostics;
using System.Windows;
using Application = System.Windows.Application;

namespace SystemPlugin
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Window
    {

        private static About window;

        /// <summary>
        /// Shows the window, the open one when there is one.
        /// </summary>
        public static void ShowWindow()
        {
            // A window that has been closed is no longer loaded and is replaced by a new one; an
            // open one is shown and brought to the front.
            if (window == null || !window.IsLoaded)
                window = new About();
            window.Show();
            window.Activate();
        }
        public About()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        public string Version
        {
            get { return FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.ExecutablePath).ProductVersion; }
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
