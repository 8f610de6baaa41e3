/*
 * The launcher window sizes itself relative to the primary screen and binds to a MainWinViewModel,
 * then starts that view model's server. It shows the product version of Rostrum.exe from the
 * parent of the startup folder, runs the update check after the content first renders, and kills
 * processes named Rostrum when it closes.
 */
using RostrumLauncher.ViewModels;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace RostrumLauncher.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        MainWinViewModel viewModel = new MainWinViewModel();
        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
            this.Closed += MainWindow_Closed;
            // The main program sends "Close" over IPC once it runs; a second launcher cannot
            // take the port, and goes on without the listener.
            try { viewModel.StartServer(); } catch (Exception) { }
        }

        #region --event---
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var size = SetSizeByScreen(800, 500);
            this.Width = size.Width;
            this.Height = size.Height;
        }


        /// <summary>
        /// Keeps the target's share of a 1920-wide reference screen and its aspect ratio. For
        /// 800x500 on a 2560-wide screen, 2560*800/1920 gives a width of 1066.7, and 1066.7*0.625
        /// gives a height of 666.7.
        /// </summary>
        public Size SetSizeByScreen(double targetWidth, double targetHeight, int fixWidth = 1920)
        {
            double zoomPercentage = targetWidth / fixWidth;
            double proportionNumber = targetHeight / targetWidth;
            double width = SystemParameters.PrimaryScreenWidth * zoomPercentage;
            double height = width * proportionNumber;
            var size = new Size() { Width = width, Height = height };
            return size;
        }
        #endregion
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // 关闭主程序
            MainWinViewModel.KillProcByName("Rostrum");
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure here, such as a missing executable, leaves the version text
                // unchanged.
                DirectoryInfo currentDirectory = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                string parentDirectory = currentDirectory.Parent.FullName;
                txt_VersionNo.Text = "V"+FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(parentDirectory, "Rostrum.exe")).ProductVersion;//读取版本号1.0.0.0
            }
            catch (Exception)
            {
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
           // This runs after the first render, so the window is already visible before the update
           // check starts.
           viewModel.CheckForUpdates();
        }
    }
}
