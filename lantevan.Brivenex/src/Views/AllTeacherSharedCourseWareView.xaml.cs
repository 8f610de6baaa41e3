/*
 * Each time the control becomes visible it creates an AllSharedCourseWareViewModel if it has no
 * DataContext yet, then refreshes group info and then the source. On its first Loaded event it
 * binds its own IsEnabled two-way to KillMe on NbParameters.Instance, so that one shared flag
 * enables or disables the whole view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using lantevan.Brivenex.ViewModels;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// AllTeacherSharedCourseWareView.xaml 的交互逻辑
    /// </summary>
    public partial class AllTeacherSharedCourseWareView : UserControl
    {
        public AllTeacherSharedCourseWareView()
        {
            InitializeComponent();
            this.IsVisibleChanged += AllTeacherCourseWareView_IsVisibleChanged;
            this.Loaded += AllTeacherCourseWareView_Loaded;
        }

        private void AllTeacherCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooking first makes the binding run only once, even though WPF raises Loaded again
            // each time the control re-enters the visual tree.
            this.Loaded -= AllTeacherCourseWareView_Loaded;
            Binding binding = new Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
        }

        private void AllTeacherCourseWareView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the view does nothing, so the view model is only refreshed when the view is
            // shown.
            if (!(bool)e.NewValue)
                return;
            SetContext();
        }

        private void SetContext()
        {
            if (DataContext==null)
            {
                DataContext = new AllSharedCourseWareViewModel();
            }
            // A DataContext inherited from a parent or set from outside is kept; if it is some
            // other type, vm is null and both refresh calls are skipped.
            var vm =DataContext as AllSharedCourseWareViewModel;
            vm?.UpdateGroupInfo();
            vm?.UpdateSource();
        }
    }
}
