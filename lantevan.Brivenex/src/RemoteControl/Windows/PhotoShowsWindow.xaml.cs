using System.Linq;
using System.Windows;
using System.Windows.Media;
using lantevan.Brivenex.RemoteControl.ViewModels;
using lantevan.Brivenex.RemoteControl.Views;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// 照片展示: the pictures a phone sends, full screen side by side; minimised it leaves an icon
    /// on the desktop (DesktopPhotoShowsWindow) that brings it back.
    /// </summary>
    public partial class PhotoShowsWindow : SafeWindow
    {
        public PhotoShowsWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
            Closed += (s, e) => Application.Current.Windows.OfType<DesktopPhotoShowsWindow>().FirstOrDefault()?.Close();
        }

        public PhotoShowMainViewModel ViewModel { get; } = new PhotoShowMainViewModel();

        public void ChangePhotoShowsState(WindowState state)
        {
            var desktop = Application.Current.Windows.OfType<DesktopPhotoShowsWindow>().FirstOrDefault();
            if (state == WindowState.Minimized)
            {
                Hide();
                if (desktop == null)
                {
                    desktop = new DesktopPhotoShowsWindow { Topmost = true, ShowInTaskbar = false };
                    desktop.Show();
                }
                desktop.AppearStoryboard();
                return;
            }
            desktop?.Close();
            Show();
            WindowState = WindowState.Maximized;
            Activate();
        }

        /// <summary>
        /// The view showing the picture at that place of the phone's list, if it is shown.
        /// </summary>
        public PhotoSilder FindSilder(int index)
        {
            var item = ViewModel.BoardViewModel.ShowSilders.FirstOrDefault(p => p.Index == index);
            var container = item == null ? null : BoardItems.ItemContainerGenerator.ContainerFromItem(item);
            return container == null ? null : FindChild<PhotoSilder>(container);
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
