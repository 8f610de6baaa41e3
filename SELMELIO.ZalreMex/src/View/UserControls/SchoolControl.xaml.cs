/*
 * Code-behind for a WPF control where the user picks a school and browses its resources, driving
 * the SchoolRegionViewModel found in DataContext. Loading asks the view model for the school list.
 * Clicking one of three featured schools or a list item sets SelectedSchool, swaps the home page
 * for the second page through two visibility properties, and then, in a queued dispatcher call,
 * loads that school's resource types and the resources of the selected type. Checking a resource
 * type clears the flag on the other types and reloads the resources. Every handler leaves the view
 * model alone when DataContext is null.
 */
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 切换学校界面View
    /// </summary>
    public partial class SchoolControl : UserControl
    {
        public SchoolControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <summary>
        /// 进入学校专区: the school list is loaded each time the page is shown.
        /// </summary>
        public void InitData(bool isOnline)
        {
            // isOnline is not read, so every call reloads the list the same way.
            LoadedData();
        }

        public void LoadedData()
        {
            // A DataContext of another type makes this cast throw, while a null DataContext just
            // skips the load.
            SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
            if (vm != null)
            {
                vm.GetSchoolList();
            }
        }

        /// <summary>
        /// 第一个学校
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
            if (vm != null)
            {
                // With no featured first school the click is ignored and the home page stays
                // visible.
                if (vm.FirstSchool == null)
                    return;

                // SelectedSchool is set before the queued call because the lambda reads it when it
                // runs, not when it is queued.
                vm.SelectedSchool = vm.FirstSchool;
                vm.HomePageVisibility = Visibility.Collapsed;
                vm.SecondPageVisibility = Visibility.Visible;

                // BeginInvoke runs the loading later on the UI thread, after this handler returns,
                // so it loads whichever school is selected at that moment.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    vm.GetSchoolResType(vm.SelectedSchool);
                    if (vm.SchoolResTypeList.Count > 0)
                    {
                        // Resources are requested for the type whose SchoolResTypeSelected flag is
                        // set, taken from the list GetSchoolResType has just filled.
                        vm.GetSchoolResList(vm.SelectedSchool, vm.SchoolResTypeList.Where(t => t.SchoolResTypeSelected).FirstOrDefault().SchoolResTypeId);
                    }
                    else
                    {
                        // A school with no resource types gets an empty list, so the previous
                        // school's resources do not stay on the second page.
                        vm.SchoolResList.Clear();
                    }

                }));

            }
        }

        /// <summary>
        /// 第二个学校
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
            if (vm != null)
            {
                // Same flow as the first school, using the second featured slot.
                if (vm.SecondSchool == null)
                    return;

                vm.SelectedSchool = vm.SecondSchool;
                vm.HomePageVisibility = Visibility.Collapsed;
                vm.SecondPageVisibility = Visibility.Visible;

                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    vm.GetSchoolResType(vm.SelectedSchool);
                    if (vm.SchoolResTypeList.Count > 0)
                    {
                        vm.GetSchoolResList(vm.SelectedSchool, vm.SchoolResTypeList.Where(t => t.SchoolResTypeSelected).FirstOrDefault().SchoolResTypeId);
                    }
                    else
                    {
                        vm.SchoolResList.Clear();
                    }
                }));
            }
        }

        /// <summary>
        /// 第三个学校
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
            if (vm != null)
            {
                // Same flow as the first school, using the third featured slot.
                if (vm.ThirdSchool == null)
                    return;

                vm.SelectedSchool = vm.ThirdSchool;
                vm.HomePageVisibility = Visibility.Collapsed;
                vm.SecondPageVisibility = Visibility.Visible;

                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    vm.GetSchoolResType(vm.SelectedSchool);
                    if (vm.SchoolResTypeList.Count > 0)
                    {
                        vm.GetSchoolResList(vm.SelectedSchool, vm.SchoolResTypeList.Where(t => t.SchoolResTypeSelected).FirstOrDefault().SchoolResTypeId);
                    }
                    else
                    {
                        vm.SchoolResList.Clear();
                    }
                }));
            }
        }

        /// <summary>
        /// 返回首页
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
            if (vm != null)
            {
                // Going back only swaps the visibility, so SelectedSchool and the loaded lists
                // keep their values.
                vm.HomePageVisibility = Visibility.Visible;
                vm.SecondPageVisibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 切换学校到单个学校
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
            // The click may land on a nested text or image element, so the code walks up the
            // visual tree to the ListBoxItem that holds it.
            var myListBoxItem = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            // If the item's DataContext is not a SchoolViewModel, nothing changes, but the event
            // is still marked handled below.
            SchoolViewModel item = myListBoxItem.DataContext as SchoolViewModel;
            if (item != null)
            {
                SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
                if (vm != null)
                {
                    vm.SelectedSchool = item;
                    vm.HomePageVisibility = Visibility.Collapsed;
                    vm.SecondPageVisibility = Visibility.Visible;

                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        vm.GetSchoolResType(vm.SelectedSchool);
                        if (vm.SchoolResTypeList.Count > 0)
                        {
                            vm.GetSchoolResList(vm.SelectedSchool, vm.SchoolResTypeList.Where(t => t.SchoolResTypeSelected).FirstOrDefault().SchoolResTypeId);
                        }
                        else
                        {
                            vm.SchoolResList.Clear();
                        }
                    }));
                }

            }

            // Marking this preview event handled stops ordinary handlers of the paired bubbling
            // MouseLeftButtonDown, including the ListBox's own click handling.
            e.Handled = true;

        }

        /// <summary>
        /// 切换资源类型
        /// </summary>
        private void selecteditem_Checked(object sender, RoutedEventArgs e)
        {
            var myListBoxItem = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;

            SchoolResTypeViewModel restypelitem = myListBoxItem.DataContext as SchoolResTypeViewModel;
            if (restypelitem != null)
            {
                SchoolRegionViewModel vm = (SchoolRegionViewModel)DataContext;
                if (vm != null)
                {
                    // The types act like a radio group: the checked type keeps its flag and all
                    // others are cleared. For example, with types A, B and C and B checked, A and
                    // C are set to false.
                    foreach (var t in vm.SchoolResTypeList)
                    {
                        if (t != restypelitem)
                        {
                            t.SchoolResTypeSelected = false;
                        }
                    }
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // The lambda captures restypelitem, so the resources load for the checked
                        // type whatever the flags say when it runs, and the type list is not
                        // fetched again.
                        vm.GetSchoolResList(vm.SelectedSchool, restypelitem.SchoolResTypeId);
                    }));
                }
            }
            // The Checked event is marked handled so it goes no further up the tree after the
            // reload has been queued.
            e.Handled = true;
        }
    }
}
