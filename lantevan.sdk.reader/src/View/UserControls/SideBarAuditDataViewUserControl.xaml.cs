/*
 * Code-behind for a sidebar user control that builds its content from XAML and refreshes its data
 * when the control becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// SideBarAuditDataViewUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SideBarAuditDataViewUserControl : System.Windows.Controls.UserControl
    {
        public SideBarAuditDataViewUserControl()
        {
            this.InitializeComponent();
        }

        private void SideBarAuditDataViewUserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // NewValue holds the new visibility as a boxed bool, so the refresh runs when the
            // control is shown and is skipped when it is hidden.
            if ((bool)e.NewValue)
            {
                this.RefreshData();
            }
        }

        private void RefreshData()
        {
        }
    }
}
