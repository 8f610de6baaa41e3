/*
 * Shows one UserControl at a time in GridMain. Setting CurrentUserControl runs a static callback
 * that clears the grid and adds the new control, leaving the grid empty for null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// WebUserControlHost.xaml 的交互逻辑
    /// </summary>
    public partial class WebUserControlHost : UserControl
    {
        public UserControl CurrentUserControl
        {
            get { return (UserControl)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentUserControl", typeof(UserControl), typeof(WebUserControlHost),
                new UIPropertyMetadata(CurrentUserControlPropertyChanged));

        /// <summary>
        /// This is static and shared by every WebUserControlHost. Assigning the control that any
        /// host was last given returns early without touching this host's grid.
        /// </summary>
        static UserControl lastPage = null;



        static bool HasAddHook = false;

        private static void CurrentUserControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The comparison is by reference, so reassigning the same control (or null after null)
            // does nothing.
            if (lastPage != e.NewValue as UserControl) { lastPage = e.NewValue as UserControl; }
            else { return; }
            var grid = (d as WebUserControlHost).GridMain;
            grid.Children.Clear();
            if (e.NewValue != null) { 

                    grid.Children.Add(e.NewValue as UserControl);
            }
        }
        public WebUserControlHost()
        {
            this.InitializeComponent();
        }


    }



}
