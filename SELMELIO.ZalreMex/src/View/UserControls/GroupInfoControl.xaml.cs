/*
 * Shows a user's groups with check boxes. The constructor creates its own GroupInfoViewModel and
 * binds it as DataContext, and the public methods hand loading, bulk checking and reading of the
 * selection to that view model. Each single check-box change is raised again to outside
 * subscribers through the two events.
 */
using System.Windows;
using System.Windows.Controls;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.ViewModel;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// GroupInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupInfoControl : UserControl
    {
        public event CheckBoxChecked SingleCheckBoxChecked;
        public event CheckBoxUnChecked SingleUnCheckBoxChecked;

        GroupInfoViewModel mGroupInfoVM;
        public GroupInfoControl()
        {
            InitializeComponent();

            // The field is set only here, so every public method acts on the same view model the
            // view is bound to.
            mGroupInfoVM = new GroupInfoViewModel();
            DataContext = mGroupInfoVM;
        }

        public void InitGroupList(string  strUserID,string strInitGroupid)
        {
            
            mGroupInfoVM.Init(strUserID, strInitGroupid);
        }
        public void SetAllGroupList(bool bCheckFlg)
        {
            mGroupInfoVM.SetAllGroupList(bCheckFlg);
            
        }

        public bool GetGroupSelected()
        {
            return mGroupInfoVM.GetGroupSelected();

        }
        public bool GetGroups()
        {
            // Returns false both when the list was never filled (null) and when it holds no
            // groups.
            if (mGroupInfoVM.GroupList == null||mGroupInfoVM.GroupList.Count==0)
            {
                return false;
            }
            return true;
        }
        public string GetSelectedGroupIds()
        {
            return mGroupInfoVM.GetSelectedGroupIds();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // With no subscriber the event is skipped, so the check change has no effect outside
            // this control.
            if (SingleCheckBoxChecked != null)
            {
                SingleCheckBoxChecked(sender, e);
            }
        }
            
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SingleUnCheckBoxChecked != null)
            {
                SingleUnCheckBoxChecked(sender, e);
            }

        }
    }
}
