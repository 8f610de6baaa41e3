/*
 * Code-behind for a user control that, once loaded, ties its IsEnabled to
 * NbParameters.Instance.KillMe and refreshes a MyCourseWaresViewModel each time it becomes
 * visible. The view model is created only when DataContext is still null, so a context of that
 * type set from outside is kept and only refreshed.
 */
using lantevan.Brivenex.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// MyCourseWaresView.xaml 的交互逻辑
    /// </summary>
    public partial class MyCourseWaresView : UserControl
    {
        public MyCourseWaresView()
        {
            this.InitializeComponent();

            this.IsVisibleChanged += MyCourseWaresView_IsVisibleChanged;
            this.Loaded += MyCourseWaresView_Loaded;
        }

        private void MyCourseWaresView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is detached first, so the binding is not set up again if the control is
            // unloaded and loaded a second time.
            this.Loaded -= MyCourseWaresView_Loaded;
            //绑定弹窗禁用标识
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
        }

        private void MyCourseWaresView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isShow = (bool)e.NewValue;

            //无法显示时不继续执行
            if (isShow == false)
                return;

            SetContext();
        }

        private void SetContext()
        {
            if (this.DataContext == null)
            {
                this.DataContext = new MyCourseWaresViewModel();
            }

            (this.DataContext as MyCourseWaresViewModel)?.UpdateSource();
        }
    }
}
