/*
 * Turns a left-click on a tagged Run in the control's text into a callback. The Run's Tag is
 * parsed as an integer state and passed, with the Run, to ClickViewResWithState, which the owner
 * assigns.
 */
using SELMELIO.Logs;
using lantevan.sdk.models;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// AuditDetailUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AuditDetailUserControl : UserControl
    {
        /// <summary>
        /// Left null unless the owner assigns it, and while null every click is ignored.
        /// </summary>
        public Action<object, int> ClickViewResWithState;

        public AuditDetailUserControl()
        {
            InitializeComponent();
        }

        private void Run_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Run))
                return;

            var r = sender as Run;
            if (r == null || r.Tag == null)
                return;

            int state = -1;
            int.TryParse(r.Tag.ToString(), out state);
            if (state < 0)
                return;

            ClickViewResWithState?.Invoke(r, state);
        }
    }
}
