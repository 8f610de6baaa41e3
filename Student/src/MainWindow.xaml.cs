using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DigiBook.SDK.Context;

namespace Student
{
    /// <summary>
    /// The main window: the menu on the left and the page MainViewModel.CurrentPage names; the
    /// textbook shelf stays in BookShelfGrid, shown for the shelf page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            AppViewModel.Main.PropertyChanged += Main_PropertyChanged;
            Loaded += (s, e) =>
            {
                AppViewModel.Main.SwitchMenu("Main");
                ShowPage();
            };
            Closed += (s, e) =>
            {
                AppViewModel.Main.PropertyChanged -= Main_PropertyChanged;
                DigiSDKContext.Dispose();
                Application.Current.Shutdown();
            };
        }

        private void Main_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainViewModel.CurrentPage))
                Dispatcher.Invoke(ShowPage);
        }

        private void ShowPage()
        {
            ApplicationPage page = AppViewModel.Main.CurrentPage;
            BookShelfGrid.Visibility = page == ApplicationPage.BookShelf ? Visibility.Visible : Visibility.Hidden;
            UserControl view = null;
            switch (page)
            {
                case ApplicationPage.Menu:
                    view = MenuSingletons.MainViewInstance();
                    break;
                case ApplicationPage.OnClass:
                    view = MenuSingletons.OnClassModuleInstance();
                    break;
                case ApplicationPage.Mission:
                    view = MenuSingletons.OnMissionModuleInstance();
                    break;
                case ApplicationPage.Homework:
                    view = MenuSingletons.OnHomeworkModuleInstance();
                    break;
                case ApplicationPage.MyCenter:
                    view = MenuSingletons.MyCenterInstance();
                    break;
            }
            pageHost.Content = view;
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            else
                DragMove();
        }
    }
}
