/*
 * Shows a draggable window asking whether to sync user resources, holding the sync-result tuple
 * given to the constructor until the user answers. Yes hands that tuple unchanged to
 * SyncUserResCallBack and closes; No only closes. The "no remind" checkbox writes an inverted
 * "remind" flag to local configuration, and InitConfigData reads that flag back and inverts it
 * into NoRemindSyncRes. Configuration errors are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 提示消息对话框
    /// </summary>
    public partial class SyncMessageBox : Window
    {
        /// <summary>
        /// 同步事件
        /// </summary>
        public event Action SyncUserResEvent;

        /// <summary>
        /// 同步用户资源回调
        /// </summary>
        public SyncUserRes SyncUserResCallBack { get; set; }

        /// <summary>
        /// 不再提示资源同步
        /// </summary>
        public bool NoRemindSyncRes
        {
            // Unboxes the dependency property value, which defaults to false per its registered
            // metadata.
            get { return (bool)GetValue(NoRemindSyncResProperty); }
            set { SetValue(NoRemindSyncResProperty, value); }
        }

        /// <summary>
        /// Passed to the callback exactly as received, so it is null if the caller passed null.
        /// </summary>
        private Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> mSyncResult;

        /// <summary>
        /// 记住是否提示资源同步 Key
        /// </summary>
        private static readonly string mRemindSyncResKeyName = "RemindSyncRes";

        /// <summary>
        /// 配置文件Key
        /// </summary>
        private static readonly string mAppSettingsKeyName = "appSettings";

        /// <summary>
        /// 不再提示资源同步 Dependency Property
        /// </summary>
        public static readonly DependencyProperty NoRemindSyncResProperty =
            DependencyProperty.Register("NoRemindSyncRes", typeof(bool), typeof(SyncMessageBox), new PropertyMetadata(false));

        /// <summary>
        /// 提示消息对话框
        /// </summary>
        /// <param name="syncResult">用户资源</param>
        public SyncMessageBox(Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> syncResult)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Kept only for mBtnYes_Click; the window itself never reads or changes it.
            mSyncResult = syncResult;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            { 
                // DragMove throws InvalidOperationException unless the left button is down, so the
                // check keeps other buttons from failing here.
                DragMove(); 
            }
        }

        /// <summary>
        /// 不同步资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mBtnNo_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 同步资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mBtnYes_Click(object sender, RoutedEventArgs e)
        {
            // With no callback assigned, Yes behaves like No and the window just closes.
            if (SyncUserResCallBack != null)
            {
                SyncUserResCallBack(mSyncResult);
            }
            this.Close();
        }

        /// <summary>
        /// 初始化配置数据
        /// </summary>
        private void InitConfigData()
        {
            try
            {
                var remindSyncResValue = Common.ConfigHelper.GetKeyValue(Common.ConfigHelper.RemindSyncResKeyName);
                if (!string.IsNullOrEmpty(remindSyncResValue))
                {
                    // The stored value means "remind", so it is inverted: "false" in configuration
                    // sets NoRemindSyncRes to true. Text other than true/false makes
                    // Convert.ToBoolean throw, which is logged below and leaves the property
                    // unchanged.
                    NoRemindSyncRes = !Convert.ToBoolean(remindSyncResValue);
                }                
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error("获取本地配置文件(NoRemindSyncRes)出错:" + ex.Message);
            }
        }

        /// <summary>
        /// 记住提示资源同步勾选处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mRemindSyncRes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var keyValue = "true";
                // IsChecked is nullable; only an explicit true counts as checked, so false or null
                // both save "true".
                if (mNoRemindSyncRes.IsChecked == true)
                {
                    keyValue = "false";
                }
                // Written under the same key InitConfigData reads, keeping the saved flag the
                // inverse of the checkbox.
                Common.ConfigHelper.UpdateKeyValue(Common.ConfigHelper.RemindSyncResKeyName, keyValue);
            }
            catch (Exception ex)
            {
                Logs.LogHelper.Instance.Error("更新本地配置文件(NoRemindSyncRes)出错:" + ex.Message);
            }
        }
    }
}
