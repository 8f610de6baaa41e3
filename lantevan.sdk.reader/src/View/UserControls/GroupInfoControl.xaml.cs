using System;
using System.Windows;
using System.Windows.Controls;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 群组信息: the user's sharing groups as check boxes, for sharing a resource with chosen groups.
    /// </summary>
    public partial class GroupInfoControl : UserControl
    {
        /// <summary>Raised when one group is ticked; sender is its CheckBox.</summary>
        public event EventHandler SingleCheckBoxChecked;

        /// <summary>Raised when one group is unticked; sender is its CheckBox.</summary>
        public event EventHandler SingleUnCheckBoxChecked;

        /// <summary>Raised by the "新建群组" button.</summary>
        public event EventHandler CreateGroupClick;

        private readonly GroupInfoViewModel mGroupInfoVM;

        public GroupInfoControl()
        {
            InitializeComponent();
            mGroupInfoVM = new GroupInfoViewModel();
            DataContext = mGroupInfoVM;
        }

        /// <summary>
        /// Loads the user's groups, ticking those in the comma-separated strInitGroupid. False when
        /// the groups could not be fetched.
        /// </summary>
        public bool InitGroupList(string strUserID, string strInitGroupid)
        {
            return string.IsNullOrEmpty(mGroupInfoVM.Init(strUserID, strInitGroupid));
        }

        public void SetAllGroupList(bool bCheckFlg)
        {
            mGroupInfoVM.SetAllGroupList(bCheckFlg);
            // The group rows don't notify, so the boxes are bound again.
            lstGroup.Items.Refresh();
        }

        public bool GetGroupSelected()
        {
            return mGroupInfoVM.GetGroupSelected();
        }

        /// <summary>Whether the user has any group at all.</summary>
        public bool GetGroups()
        {
            return mGroupInfoVM.GroupList != null && mGroupInfoVM.GroupList.Count > 0;
        }

        public string GetSelectedGroupIds()
        {
            return mGroupInfoVM.GetSelectedGroupIds();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SingleCheckBoxChecked?.Invoke(sender, e);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SingleUnCheckBoxChecked?.Invoke(sender, e);
        }

        private void btnCreateGroup_Click(object sender, RoutedEventArgs e)
        {
            CreateGroupClick?.Invoke(this, e);
        }
    }
}
