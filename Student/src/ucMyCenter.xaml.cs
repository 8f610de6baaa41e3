using System.ComponentModel;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// "我的": its menu and the page MainViewModel.CurrentMyCenterPage names, under its title.
    /// </summary>
    public partial class ucMyCenter : UserControl
    {
        public ucMyCenter()
        {
            InitializeComponent();
            // The page and title follow MainViewModel from here on. ShowPage runs once now so the
            // current state shows without waiting for a change.
            AppViewModel.Main.PropertyChanged += Main_PropertyChanged;
            ShowPage();
        }

        private void Main_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainViewModel.CurrentMyCenterPage))
                Dispatcher.Invoke(ShowPage);
            else if (e.PropertyName == nameof(MainViewModel.MyCenterTitle))
                Dispatcher.Invoke(() => host.title.Text = AppViewModel.Main.MyCenterTitle);
        }

        private void ShowPage()
        {
            host.title.Text = AppViewModel.Main.MyCenterTitle;
            UserControl view = null;
            // A page value not listed below leaves view null, so the host shows nothing.
            switch (AppViewModel.Main.CurrentMyCenterPage)
            {
                case MyCenterPage.MyReport:
                    view = MenuSingletons.MyReportModuleInstance();
                    break;
                case MyCenterPage.MyInfo:
                    view = MenuSingletons.PersonalCenterModuleInstance();
                    break;
                case MyCenterPage.ContactUs:
                    view = MenuSingletons.ContactUsInstance();
                    break;
                case MyCenterPage.Help:
                    view = MenuSingletons.HelpInstance();
                    break;
                case MyCenterPage.About:
                    view = MenuSingletons.AboutInstance();
                    break;
            }
            host.CurrentUserControl = view;
        }
    }
}
