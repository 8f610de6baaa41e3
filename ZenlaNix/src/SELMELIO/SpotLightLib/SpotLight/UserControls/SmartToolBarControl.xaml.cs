/*
 * A toolbar that turns button clicks into public events for its host. The light and full-screen
 * buttons are toggles whose state lives only in their label text: each click compares the label,
 * raises the matching event and swaps the label. The exit and import buttons forward their clicks
 * directly. Each event is raised only when a handler is attached, and it receives the clicked
 * button as sender together with the original routed event args.
 */
using System;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    /// <summary>
    /// SmartToolBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class SmartToolBarControl : UserControl
    {
        /// <summary>
        /// 关灯
        /// </summary>
        public event EventHandler LightOff;

        /// <summary>
        /// 开灯
        /// </summary>
        public event EventHandler LightOn;

        /// <summary>
        /// 全屏
        /// </summary>
        public event EventHandler FullScreen;

        /// <summary>
        /// 正常屏幕
        /// </summary>
        public event EventHandler NormaoScreen;

        /// <summary>
        /// 导入
        /// </summary>
        public event EventHandler ImportBoard;

        public event EventHandler Exit;

        public SmartToolBarControl()
        {
            InitializeComponent();
        }

        private void exitbtn_Click(object sender, RoutedEventArgs e)
        {
            Exit?.Invoke(sender, e);
        }

        private void LightBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Only the exact turn-off label raises LightOff. Any other text, including an
            // unexpected one, falls through to LightOn.
            if (lighttb.Text == "关灯")
            {
                LightOff?.Invoke(sender, e);
                lighttb.Text = "开灯";
            }
            else
            {

                LightOn?.Invoke(sender, e);
                lighttb.Text = "关灯";
            }

        }

        private void FullscreenBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Only the exact full-screen label raises FullScreen; any other text raises
            // NormaoScreen and resets the label.
            if (fullscreenTb.Text == "全屏")
            {
                FullScreen?.Invoke(sender, e);
                fullscreenTb.Text = "还原";
            }
            else
            {
                NormaoScreen?.Invoke(sender, e);
                fullscreenTb.Text = "全屏";
            }

        }

        private void ImportBlackBoradBase_OnClick(object sender, RoutedEventArgs e)
        {
            ImportBoard?.Invoke(sender, e);
        }
    }
}
