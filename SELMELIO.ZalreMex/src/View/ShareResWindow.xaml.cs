using System;
using System.Collections.Generic;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 共享资源: sets who a user resource is shared with (range 0 not shared, 1 groups, 2 school,
    /// 3 all), posts the resource to {AppName}/updateuserres and keeps it locally.
    /// ShareResourceEvent reports the server's reply.
    /// </summary>
    public partial class ShareResWindow : Window
    {
        public ShareResWindow()
        {
            InitializeComponent();
        }

        public event Action<string> ShareResourceEvent;

        public UserResourceModel UserRes { get; set; }

        /// <summary>
        /// 按资源当前的共享范围显示
        /// </summary>
        public void UpdateShareResData()
        {
            if (UserRes == null)
            {
                return;
            }
            txtTitle.Text = UserRes.Title;
            ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, UserRes.GroupIds);
            // An unknown or empty range shows as not shared.
            switch (UserRes.RangeType)
            {
                case "1": rdoGroup.IsChecked = true; break;
                case "2": rdoSchool.IsChecked = true; break;
                case "3": rdoAll.IsChecked = true; break;
                default: rdoNotShare.IsChecked = true; break;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (UserRes == null)
            {
                Close();
                return;
            }
            // Group sharing needs at least one group; the window stays open to choose one.
            if (rdoGroup.IsChecked == true && !ucGroupInfo.GetGroupSelected())
            {
                CustomMessageBox.Info("请选择共享的分组", "提示", "", this);
                return;
            }
            // If several are checked, All wins, then School, then Group; otherwise "0".
            UserRes.RangeType = rdoAll.IsChecked == true ? "3" : rdoSchool.IsChecked == true ? "2" : rdoGroup.IsChecked == true ? "1" : "0";
            // Group ids are kept only for group sharing and cleared for every other range.
            UserRes.GroupIds = rdoGroup.IsChecked == true ? ucGroupInfo.GetSelectedGroupIds() : string.Empty;
            UserRes.ModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            string reply = string.Empty;
            try
            {
                // The server takes a JSON list, even for one resource.
                var parameters = new Dictionary<string, string>
                {
                    { "userres", new JsonHelper().ListToJson(new List<UserResourceModel> { UserRes }) }
                };
                reply = WebRequestHelper.HttpPostRequest(CommonParamter.AppName + "/updateuserres", parameters);
                // The local copy is written only after the post returns. UserRes is already
                // changed in memory if either step throws; then no event fires and the window
                // stays open.
                new CalveNix.UserResourceDataAccess().UpdateUserRes(UserRes);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                CustomMessageBox.Info("共享失败，请检查网络连接", "提示", "", this);
                return;
            }
            // The raw reply is passed on; an empty reply is not treated as failure here.
            ShareResourceEvent?.Invoke(reply);
            Close();
        }
    }
}
