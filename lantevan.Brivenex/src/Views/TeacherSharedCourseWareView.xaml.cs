/*
 * Each time the control becomes visible it creates a TeacherSharedCourseWareViewModel if it has no
 * DataContext yet, then refreshes group info and then the source, in that order. On its first
 * Loaded event it binds its own IsEnabled two-way to KillMe on NbParameters.Instance, so that
 * shared flag enables or disables the view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using lantevan.Brivenex.ViewModels;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// TeacherSharedCourseWareView.xaml 的交互逻辑
    /// </summary>
    public partial class TeacherSharedCourseWareView : UserControl
    {
        public TeacherSharedCourseWareView()
        {
            InitializeComponent();
            this.IsVisibleChanged += TeacherSharedCourseWareView_IsVisibleChanged;
            this.Loaded += TeacherSharedCourseWareView_Loaded;
        }

        private void TeacherSharedCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching before binding means the IsEnabled binding is set up once, even though
            // Loaded fires again whenever the control is re-attached.
            this.Loaded -= TeacherSharedCourseWareView_Loaded;
            Binding binding = new Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
        }

        private void TeacherSharedCourseWareView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Going hidden returns early; only becoming visible refreshes.
            if (!(bool)e.NewValue)
                return;
            SetContext();
        }

        private void SetContext()
        {
            if (DataContext == null)
            {
                DataContext = new TeacherSharedCourseWareViewModel();
            }

            // When the DataContext came from elsewhere and is another type, vm is null and neither
            // UpdateGroupInfo nor UpdateSource runs.
            var vm = DataContext as TeacherSharedCourseWareViewModel;
            vm?.UpdateGroupInfo();
            vm?.UpdateSource();
        }
    }
}
