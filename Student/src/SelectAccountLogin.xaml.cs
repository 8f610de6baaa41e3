/*
 * Lets the user pick one of several scanned accounts from a list in a window. Clicking a row
 * stores that account in SelectedLoginUser and closes the window; closing through the close button
 * leaves SelectedLoginUser null.
 */
namespace Student
{
    using Student.Entity;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// SelectAccountLogin.xaml 的交互逻辑
    /// </summary>
    public partial class SelectAccountLogin : Window
    {
        public List<ScanUserInfo> studentAccounts = new List<ScanUserInfo>();
        public ScanUserInfo SelectedLoginUser;
        public SelectAccountLogin(List<ScanUserInfo> students)
        {
            this.InitializeComponent();
            // Each account gets an image built from its avatarUrl, or from the packaged default
            // avatar when the URL is null; the passed-in objects are changed in place.
            students.ForEach(p =>
            {
                if (p.avatarUrl != null)
                {
                    p.imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(p.avatarUrl, UriKind.RelativeOrAbsolute));
                }
                else
                {
                    p.imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Images/Logos/img_touxiang.png", UriKind.RelativeOrAbsolute));
                }
            });
            // The list field and the ItemsSource end up as the same list instance.
            this.listStudent.ItemsSource = this.studentAccounts = students;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Width and height come from SizeHelper.SetSizeByScreen called with 1060, 750 and
            // 1920.
            var _size = SizeHelper.SetSizeByScreen(1060, 750, 1920);
            this.Width = _size.Width;
            this.Height = _size.Height;
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedLoginUser = (sender as Grid).DataContext as ScanUserInfo;
            this.Close();
        }
    }
}
