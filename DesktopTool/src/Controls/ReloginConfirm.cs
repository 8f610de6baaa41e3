using System.Windows.Controls;

namespace DesktopTool.Controls
{
    /// <summary>
    /// The question the relogin box asks.
    /// </summary>
    public class ReloginConfirm : UserControl
    {
        public ReloginConfirm()
        {
            Content = new TextBlock { Text = "确定要退出当前账号并重新登录吗？", FontSize = 18, Margin = new System.Windows.Thickness(0, 10, 0, 10) };
        }
    }
}
