using DigiBook.Entity;
using Newtonsoft.Json;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DesktopTool
{
    /// <summary>
    /// WinSendBkInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WinSendBkInfo : Window
    {
        private NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private TeachInfoModel teachInfo;
        private WinSelectClass winSelectClass;
        private string ErrMsg;
        DateTime lastPageChgTime = DateTime.Now;
        private bool leftDown = false;
        public WinSendBkInfo()
        {
            InitializeComponent();
        }



        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            Console.WriteLine(string.Format("leftDown:{0},e.LeftButton: {1}",leftDown,e.LeftButton));
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public void Show(Window parentWnd, TeachInfoModel teachInfo)
        {
            this.Owner = parentWnd;
            this.teachInfo = teachInfo;
            this.Left = this.Owner.Left + this.Owner.Width - 150;
            if (this.Owner.Title == "人教阅读" || this.Owner.GetType().ToString() == "lantevan.sdk.core.View.TextBookReader.TextBookReader")
            {
                Owner.IsVisibleChanged += OnOwnerHided;
                this.Top = this.Owner.Top + this.Owner.Height - 50;
            }
            else
            {
                this.Owner.Closed += OnOwnerClosed;
                this.Top = this.Owner.Top + this.Owner.Height - 100;
            }
            this.Show();
        }

        private void OnOwnerHided(object sender, DependencyPropertyChangedEventArgs e)//被阅读器窗口隐藏则关闭
        {
            bool isVisible = (bool)e.NewValue;
            if (!isVisible)
            {
                this.Close();
                Owner.IsVisibleChanged -= OnOwnerHided;
            }
        }

        private void OnOwnerClosed(object sender, EventArgs e)//接收按钮宿主被关闭则关闭
        {
            this.Close();
            this.Owner.Closed -= OnOwnerClosed;
        }

        private void btnSend_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            lastPageChgTime = System.DateTime.Now;
            e.Handled = true;
        }

        private void btnSend_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (System.DateTime.Now.Subtract(lastPageChgTime) < new System.TimeSpan(2 * System.TimeSpan.TicksPerSecond))
            {

                if (teachInfo.SendRangeList != null)
                {
                    if (!ClassApi.SendTeachTaskInfo(JsonConvert.SerializeObject(teachInfo), out ErrMsg))
                    {
                        CommonHelper.CreateMessage("发送不成功:" + ErrMsg, null);
                        return;
                    }
                    CommonHelper.CreateMessage("发送成功",Owner);

                }
                else
                {
                    if (winSelectClass == null || !winSelectClass.IsLoaded)
                    {
                        winSelectClass = new WinSelectClass(Owner, teachInfo);
                        winSelectClass.Owner = Owner;
                        winSelectClass.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        winSelectClass.Show();
                    }
                }

            }
        }
    }
}
