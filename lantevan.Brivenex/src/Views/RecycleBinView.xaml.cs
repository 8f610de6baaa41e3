/*
 * Code-behind for a recycle bin user control. On first load it binds IsEnabled two-way to
 * NbParameters.Instance.KillMe, and it reloads a RecycleBinViewModel each time it becomes visible.
 * Hiding the control does no work, because only the change to visible calls SetContext.
 */
using lantevan.Brivenex.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// RecycleBinView.xaml 的交互逻辑
    /// </summary>
    public partial class RecycleBinView : UserControl
    {
        public RecycleBinView()
        {
            this.InitializeComponent();

            this.IsVisibleChanged += RecycleBinView_IsVisibleChanged;
            this.Loaded += RecycleBinView_Loaded;
        }

        private void RecycleBinView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= RecycleBinView_Loaded;
            //绑定弹窗禁用标识
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            // Because the binding is TwoWay, a change to this control's IsEnabled is also written
            // back to KillMe.
            this.SetBinding(IsEnabledProperty, binding);
        }

        private void RecycleBinView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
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
                // The view model is created once and reused, so UpdateSource below runs against
                // the same view model on every show.
                this.DataContext = new RecycleBinViewModel();
            }

            (this.DataContext as RecycleBinViewModel)?.UpdateSource();
        }
    }
}
