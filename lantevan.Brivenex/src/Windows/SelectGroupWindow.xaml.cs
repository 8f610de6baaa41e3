/*
 * Lets the logged-in user pick one of their groups and, when the class-start box is checked,
 * confirms that the group has a qualifying member before closing. The window builds its
 * SelectGroupWindowViewModel in the constructor. On load it fetches the user's group list and only
 * then binds the view model as DataContext. Callers read the outcome through DialogResult and
 * through the Selected, StudentInfo, IsStartLantevanClass and IsSharedScreen properties once the
 * dialog closes. StudentInfo is filled only on the OK path where class start is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Windows;
using lantevan.Brivenex.ViewModels;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// Interaction logic for SelectGroupWindow.xaml
    /// </summary>
    public partial class SelectGroupWindow : Window
    {
        SelectGroupWindowViewModel mSelectGroupVM;

        /// <summary>
        /// Reads through to the view model's current selection, so it shows the group chosen in the
        /// bound UI, or null if none was chosen.
        /// </summary>
        public GroupInfoModel Selected { get { return this.mSelectGroupVM.SelectGroupInfo; } }

        public List<GroupUserInfoModel> StudentInfo { get; set; }

        public bool IsStartLantevanClass { get { return this.pepclassCb.IsChecked.GetValueOrDefault(false); } }

        public bool IsSharedScreen { get { return this.sharedScreenCb.IsChecked.GetValueOrDefault(false); } }

        public SelectGroupWindow()
        {
            InitializeComponent();
            this.mSelectGroupVM = new SelectGroupWindowViewModel();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var list = await mSelectGroupVM.GetGroupList(CommonParamter.Instance.LoginUserId, NbParameters.Instance.LantevanWebServerUrl);
                // A null or empty list closes the dialog with false after an info box, and
                // InitData is never reached.
                if (list == null || list.Count == 0)
                {
                    CustomMessageBox.Info("抱歉，，您暂未加入任何群组", "确定", string.Empty, this);
                    this.DialogResult = false;
                    return;
                }
                // The data is initialized before DataContext is assigned, so bindings first see a
                // populated view model.
                mSelectGroupVM.InitData(list);

                DataContext = mSelectGroupVM;

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("遥控器创建失败" + ex);
                CustomMessageBox.Info("遥控器创建失败", "确定", "", this);
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no internet the dialog closes with false; the selection and member checks
                // are skipped.
                if (!CommonParamter.Instance.GetInternetState)
                {
                    DialogResult = false;
                    return;
                }

                // With no selection or an empty GroupID, the handler returns without setting
                // DialogResult, so the dialog stays open.
                if (this.mSelectGroupVM.SelectGroupInfo==null||string.IsNullOrEmpty(this.mSelectGroupVM.SelectGroupInfo.GroupID))
                {
                    return;
                }

                //是否开班：
                if (!this.pepclassCb.IsChecked.GetValueOrDefault(false))
                {
                    // Without class start, no member lookup is done, and StudentInfo keeps
                    // whatever value it had before.
                    DialogResult = true;
                    return;
                }

                //查找群组成员，判断是否必须有学生成员，开班才成功；
                var list = LantevanService.GetUserInfo(this.mSelectGroupVM.SelectGroupInfo.GroupID);
                // A null result from the service becomes an empty list, so the Any check below
                // fails and shows the message rather than throwing.
                StudentInfo = list ?? new List<GroupUserInfoModel>();

                // Only a member whose UserPower equals the string "3" lets the dialog close with
                // true; otherwise the dialog stays open.
                if (!StudentInfo.Any(p => string.Equals(p.UserPower, "3")))
                {
                    CustomMessageBox.Info("该群组没有学生！", "确认", "", this);
                    return;
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("遥控器创建失败。" + ex);
                CustomMessageBox.Info("遥控器创建失败", "确定", "", this);
            }
        }

    }
}
