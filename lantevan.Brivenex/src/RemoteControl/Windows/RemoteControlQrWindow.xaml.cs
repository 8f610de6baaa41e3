using System.Windows;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// 遥控二维码窗口 (RemoteControlQrViewModel); a phone's CMD_Live_CloseQrcode closes it.
    /// </summary>
    public partial class RemoteControlQrWindow : Window
    {
        public RemoteControlQrWindow()
        {
            InitializeComponent();
        }
    }
}
