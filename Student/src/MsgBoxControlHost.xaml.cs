/*
 * Hosts one UserControl at a time inside GridMain. Assigning CurrentUserControl runs a static
 * change callback that clears the grid and then adds the new control, or leaves the grid empty
 * when the value is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// 消息框右边的容器
    /// </summary>
    public partial class MsgBoxControlHost : UserControl
    {
        public UserControl CurrentUserControl
        {
            get { return (UserControl)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentUserControl", typeof(UserControl), typeof(MsgBoxControlHost),
                new UIPropertyMetadata(CurrentUserControlPropertyChanged));


        /// <summary>
        /// This is static, so every MsgBoxControlHost shares it. If any host was last given control
        /// X, assigning X to another host returns early and leaves that host's grid unchanged.
        /// </summary>
        static UserControl lastPage = null;
        private static void CurrentUserControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The comparison is by reference, so assigning the same control again (or null twice)
            // skips the clear-and-add.
            if (lastPage != e.NewValue as UserControl) { lastPage = e.NewValue as UserControl; }
            else { return; }
            var grid = (d as MsgBoxControlHost).GridMain;
            grid.Children.Clear();
            if (e.NewValue != null)
            {
                grid.Children.Add(e.NewValue as UserControl);
            }
        }
        public MsgBoxControlHost()
        {
            this.InitializeComponent();
        }
    }
}
