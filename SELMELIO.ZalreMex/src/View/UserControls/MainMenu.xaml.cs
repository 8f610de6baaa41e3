/*
 * Hosts two menu lists whose items come from a view model that the control creates itself and uses
 * as its data context. Selection is kept to one list at a time: picking an item in either list, or
 * choosing a page by its enum value, clears the selection in the other list. Left-button clicks
 * are passed on to the owner through two separate events, and right-button presses are blocked
 * before the list handles them.
 */
#pragma warning disable 1591

namespace SELMELIO.ZalreMex.View.UserControls {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using SELMELIO.Enums;
    using SELMELIO.ZalreMex.Model;
    using System.Collections.ObjectModel;
    using System.Linq;
    using SELMELIO.ZalreMex.ViewModel;



    /// <summary>
    /// MainMenu
    /// </summary>
    public partial class MainMenu : UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        #region . LLr .

        /// <summary>
        /// Assigned in the constructor before the XAML loads, so the two collection getters below
        /// never read a null view model.
        /// </summary>
        MainMenuViewModel mMainMenuViewModel = null;
        public ObservableCollection<MenuItemModel> MyMenuLst
        {
            get { return mMainMenuViewModel.MyMenuLst; }
        }

        public ObservableCollection<MenuItemModel> CentreMenuLst
        {
            get { return mMainMenuViewModel.CentreMenuLst; }
        }

        public event MenuItemMouseLeftButtonDown MyMenuMouseLeftButtonDownEvent;

        public event MenuItemMouseLeftButtonDown CentreMenuMouseLeftButtonDownEvent;
        #endregion

        #region . Constructors .

        public MainMenu()
        {
            mMainMenuViewModel = new ViewModel.MainMenuViewModel();
            this.InitializeComponent();
            this.DataContext = mMainMenuViewModel;
            InitMenuList();
        }
        #endregion

        #region . Methods .
        void InitMenuList()
        {
            mMainMenuViewModel.InitData();
        }

        public void SetSelectedItemByIndex(MainMenuEnums menuIndex)
        {
            // My-menu items are searched first, so a page index found in both collections selects
            // only the my-menu entry.
            var item = this.MyMenuLst.FirstOrDefault(a => a.PageIndex == menuIndex);
            if (item != null)
            {
                // Clearing the other list first means at most one list shows a selection.
                this.lsbCentreMenu.SelectedItem = null;
                this.lsbMyMenu.SelectedItem = item;
                return;
            }
            else
            {
                // If neither collection has the index, both lists keep their current selection.
                item = this.CentreMenuLst.FirstOrDefault(a => a.PageIndex == menuIndex);
                if (item != null)
                {
                    this.lsbMyMenu.SelectedItem = null;
                    this.lsbCentreMenu.SelectedItem = item;
                }
            }
        }

        //获取选中的菜单数据项
        public MenuItemModel GetSelectItem()
        {
            // Returns null when neither list holds a selected MenuItemModel.
            var item = this.lsbMyMenu.SelectedItem as MenuItemModel;
            if (item != null)
            {
                return item;
            }
            item = this.lsbCentreMenu.SelectedItem as MenuItemModel;
            return item;
        }

        #endregion

        private void lsbMyMenu_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // The other list is cleared before subscribers run, so any GetSelectItem call they
            // make returns the clicked list's item.
            this.lsbCentreMenu.SelectedItem = null;
            if (MyMenuMouseLeftButtonDownEvent != null)
            {
                MyMenuMouseLeftButtonDownEvent(sender, e);
            }
        }


        private void lsbCentreMenu_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.lsbMyMenu.SelectedItem = null;
            if (CentreMenuMouseLeftButtonDownEvent != null)
            {
                CentreMenuMouseLeftButtonDownEvent(sender, e);
            }
        }

        //禁用ListBox右键选中
        private void lsbMyMenu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                // Marking the preview event handled stops the ListBox from seeing the right press,
                // so right-clicks never change the selection.
                e.Handled = true;
            }
        }
    }
}
