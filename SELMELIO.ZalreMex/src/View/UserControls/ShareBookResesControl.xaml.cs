/*
 * Code-behind for a sharing panel shown in the textbook operator window's share popup. One
 * ShareTBResesViewModel, created in the constructor, holds the share options and the group list,
 * and becomes the DataContext on Loaded. The host sets TextBookID, then calls UpdateShareTbData to
 * load the current share state. The checkbox handlers keep the group-level flag and the per-group
 * flags consistent. OK submits and closes the popup only on success, while Cancel resets the view
 * model and closes it.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// ShareBookResesContral.xaml 的交互逻辑
    /// </summary>
    public partial class ShareBookResesControl : UserControl
    {
        #region[fields]

        /// <summary>
        /// Single view model instance, reused across every open and close of the popup, so state
        /// persists until ResetData is called.
        /// </summary>
        private ShareTBResesViewModel mShareTBResesVM;
        private string _TextBookID;


        #endregion

        #region[constructor]

        public ShareBookResesControl()
        {
            mShareTBResesVM = new ShareTBResesViewModel();
            this.InitializeComponent();
        }

        #endregion

        #region[method]

        #region[property]

        public string TextBookID
        {
            get
            {
                return this._TextBookID;
            }
            set
            {
                this._TextBookID = value;
            }
        }

        #endregion

        #region[method]

        public void UpdateShareTbData()
        {
            // Loads share data for the logged-in user and the current TextBookID, so TextBookID
            // must be set before this call.
            var result = mShareTBResesVM.UpdateShareTbData(CommonParamter.Instance.LoginUserId, this.TextBookID);
            if (!result)
            {
                CustomMessageBox.Info("获取分享信息失败！", "提示", "", null);
            }
        }

        #endregion

        #endregion

        #region[event handler]

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // An unset textbook id ends the handler silently, with no message and the popup left
            // open.
            if (string.IsNullOrEmpty(this.TextBookID))
            {
                return;
            }
            // The share is accepted only if at least one of the all-station, group or school flags
            // is set.
            if (!(mShareTBResesVM.AllStationChecked || mShareTBResesVM.GroupChecked || mShareTBResesVM.SchoolChecked))
            {
                CustomMessageBox.Info("至少选择一个选项", "提示", "", null);
                return;
            }

            // The id and user id are joined with no separator.
            string shareUsers = this.TextBookID + CommonParamter.Instance.LoginUserId;

            if (mShareTBResesVM.SubmitShareTbData(shareUsers))
            {
                CustomMessageBox.Info("分享成功", "提示", "", null);
                // The popup closes only on success; on failure it stays open so the user can
                // retry.
                TextBookOperatorWin.SingleInstance().sharePopup.IsOpen = false;
            }
            else
            {
                CustomMessageBox.Info("分享失败", "提示", "", null);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            mShareTBResesVM.ResetData();
            TextBookOperatorWin.SingleInstance().sharePopup.IsOpen = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding is deferred to Loaded, so bindings see the view model only once the control
            // is in the visual tree.
            this.DataContext = mShareTBResesVM;
        }

        /// <summary>
        /// 分享群
        /// </summary>
        private void ckbItemGroup_Click(object sender, RoutedEventArgs e)
        {
            // Derives GroupChecked from the individual groups: true if any group is checked, false
            // if none are or the list is empty.
            bool isChecked = false;
            
            foreach (ShareTbGroupModel group in mShareTBResesVM.ShareTbGroupList)
            {
                if(group.IsChecked)
                {
                    isChecked = true;
                    break;
                }
            }
            mShareTBResesVM.GroupChecked = isChecked;

        }

        private void ckbSchool_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ckbGroups_Click(object sender, RoutedEventArgs e)
        {
            // Pushes the view model's current GroupChecked value down to every group, checking or
            // unchecking them all together.
            foreach (ShareTbGroupModel group in mShareTBResesVM.ShareTbGroupList)
            {
                group.IsChecked = mShareTBResesVM.GroupChecked;
            }
             
        }

        private void ckbAllStation_Click(object sender, RoutedEventArgs e)
        {
            // Choosing all-station clears every individual group selection.
            foreach (ShareTbGroupModel group in mShareTBResesVM.ShareTbGroupList)
            {
                group.IsChecked = false;
            }
        }

        #endregion
    }
}
