/*
 * Hosts the resource picker as a full-height, 300-wide panel against the right edge of the work
 * area. CourseInfo and ResType must be set after construction and before the window loads, because
 * the Loaded handler builds MyResourceMindViewModel from them. The handler also copies Owner into
 * mOwner, which the view model and the Closed handler use.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using lantevan.Brivenex.BriveNexMind.ViewModels;
using lantevan.Brivenex.UserControls;

namespace lantevan.Brivenex.BriveNexMind.Views
{
    /// <summary>
    /// MyResourceMindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MyResourceMindWindow
    {
        public Window mOwner;
        public CalbeVanwareInfoResponse CourseInfo { get; set; } = new CalbeVanwareInfoResponse();

        public string ResType { get; set; } = "02,05";

        public MyResourceMindWindow()
        {
            InitializeComponent();
            DockLeft();
            SelectChapterBtn.Owner = mOwner;
            this.Loaded += MyResourceMindWindow_Loaded;
            this.Closed += MyResourceMindWindow_Closed;
        }

        private void MyResourceMindWindow_Closed(object sender, EventArgs e)
        {
            // Hands focus back to the owner once this window closes.
            mOwner?.Focus();
            mOwner?.Activate();
        }

        private void MyResourceMindWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Detached first, so the view model is built only once.
            this.Loaded -= MyResourceMindWindow_Loaded;
            this.mOwner = this.Owner;
            this.DataContext = new MyResourceMindViewModel(CourseInfo, ResType, this);
        }

        private void DockLeft()
        {
            Rect rect = SystemParameters.WorkArea;
            this.Height = rect.Height;
            this.Width = 300;
            // Width is set first so the right edges line up; with a 1920-wide work area, Left =
            // 1920 - 300 = 1620.
            this.Left = rect.Right - Width;
            this.Top = 0;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
