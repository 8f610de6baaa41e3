/*
 * A user control that reports its checkbox state to a callback supplied by its creator: checked
 * sends true and unchecked sends false.
 */
using Rostrum.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using MyMessageHub;
using Rostrum.Util.HttpEngine;
using Rostrum.Entity;
using DesktopTool.Controls;

namespace DesktopTool
{
    /// <summary>
    /// WinTaskConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class OffClassConfirm : UserControl
    {
        /// <summary>
        /// Supplied once in the constructor and called on every check change.
        /// </summary>
        Action<bool> logoutTrigger;

        #region 构造函数
        public OffClassConfirm(Action<bool> trigger)
        {
            this.InitializeComponent();
            this.logoutTrigger=trigger;
            // The callback is stored before this line, so it is in place if the change raises
            // Checked.
            this.check_Relogin.IsChecked=true;
        }
        #endregion

        private void Check_Relogin_Checked(object sender, RoutedEventArgs e)
        {
            logoutTrigger(true);
        }

        private void Check_Relogin_Unchecked(object sender, RoutedEventArgs e)
        {
            logoutTrigger(false);
        }
    }
}
