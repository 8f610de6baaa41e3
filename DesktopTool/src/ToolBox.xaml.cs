using MyMessageHub;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Automation;

namespace DesktopTool
{
    /// <summary>
    /// ToolBox.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBox : UserControl
    {

        private void PCenter_Click(object sender, RoutedEventArgs e)
        {
            if (Parent is System.Windows.Controls.Primitives.Popup)
            {
                (Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            VirtualWhiteboard.WBDataContext.helperMethod.Selcet_Mouse();
            MessageHub.Execute("SetHToolBarChecked", "Mouse");
        }
    }
}
