/*
 * Each time the control becomes visible it creates a LantevanOfficialCourseWareViewModel if it has
 * no DataContext yet, then asks it to update its source. On its first Loaded event it binds its
 * own IsEnabled two-way to KillMe on NbParameters.Instance, so that shared flag enables or
 * disables the view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using lantevan.Brivenex.ViewModels;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// LantevanOfficialCourseWareView.xaml 的交互逻辑
    /// </summary>
    public partial class LantevanOfficialCourseWareView : UserControl
    {
        public LantevanOfficialCourseWareView()
        {
            InitializeComponent();
            this.IsVisibleChanged += LantevanOfficialCourseWareView_IsVisibleChanged;
            this.Loaded += LantevanOfficialCourseWareView_Loaded;
        }

        private void LantevanOfficialCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before binding keeps later Loaded events, raised when the
            // control is re-attached, from binding again.
            this.Loaded -= LantevanOfficialCourseWareView_Loaded;
            Binding binding = new Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
        }

        private void LantevanOfficialCourseWareView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible triggers a refresh; becoming hidden returns at once.
            if (!(bool)e.NewValue)
                return;
            SetContext();
        }

        private void SetContext()
        {
            // An existing DataContext, even an inherited one, is left in place; when it is not a
            // LantevanOfficialCourseWareViewModel, the following UpdateSource call is skipped by
            // the null-conditional.
            if (this.DataContext == null)
            {
                this.DataContext = new LantevanOfficialCourseWareViewModel();
            }
            (this.DataContext as LantevanOfficialCourseWareViewModel)?.UpdateSource();
        }
    }
}
