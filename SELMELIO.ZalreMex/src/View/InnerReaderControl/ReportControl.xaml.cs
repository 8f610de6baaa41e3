/*
 * A report popup that hides itself when the user clicks anywhere else in its host window, and
 * posts a report through its ReportViewModel. InitData fills the view model and then attaches the
 * mouse handlers. Collapsing the control detaches those handlers. Clicks inside dataArea are
 * marked handled, so they never bubble up to the window handler that collapses the popup. The OK
 * button validates the input, awaits the post, shows a message chosen by the returned code and
 * sends an analytics event.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SELMELIO.Logs;
using SELMELIO.Windows;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.View.CustomControl;
using SELMELIO.ZalreMex.ViewModel;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// ReportControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReportControl
    {
        public ReportControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is cleared before it is filled, so values from an earlier report do not
        /// carry over when the same control is reused.
        /// </summary>
        public void InitData(IDictionary<string, string> parameters, string strShowInfo)
        {
            lblShowInfo.Text = strShowInfo;
            var vm = this.DataContext as ReportViewModel;
            if (vm != null)
            {
                vm.ClearData();
                vm.InitData(parameters);
            }

            // Hooking is deferred to Loaded priority. If the control still has no window at that
            // point, only the dataArea handler gets attached.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, 
                new Action(AddEventHandler));
        }

        /// <summary>
        /// 添加鼠标事件
        /// </summary>
        /// <remarks>
        /// 只用来关闭顶部弹出窗口，其他事件处理控件自己进行处理
        /// </remarks>
        private void AddEventHandler()
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                // Removing before adding keeps a single subscription when InitData runs more than
                // once for the same window.
                win.MouseDown -= HostWin_MouseDown;
                win.MouseDown += HostWin_MouseDown;
            }

            dataArea.MouseDown -= DataArea_MouseDown;
            dataArea.MouseDown += DataArea_MouseDown;
        }

        /// <summary>
        /// 移除鼠标事件
        /// </summary>
        private void RemoveEventHandler()
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.MouseDown -= HostWin_MouseDown;
            }

            dataArea.MouseDown -= DataArea_MouseDown;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only a change to Collapsed unhooks the handlers. Hidden is ignored, and a later
            // InitData call hooks them again.
            if (e.Property == VisibilityProperty 
                && (Visibility)e.NewValue == Visibility.Collapsed
                && e.NewValue != e.OldValue)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, 
                    new Action(RemoveEventHandler));
            }
        }

        private async void BtnOK_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ReportViewModel;
            if (vm == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            // When validation fails, the popup stays open and nothing is posted.
            if (!vm.CheckInputData())
            {
                return;
            }

            HttpContent content = vm.GetPostParameter();
            System.Threading.Tasks.Task<ReportResultModel> task = vm.PostDataAsync(content);

            try
            {
                await task;
            }
            catch (Exception ex)
            {
                // A failed post is only logged. No message box appears and no analytics event is
                // sent.
                LogHelper.Instance.Error(ex);
                return;
            }
            
            //熔断器窗口存在
            var breakerWin = VisualUpwardSearch<InnerReaderWindow>(e.OriginalSource as DependencyObject) as InnerReaderWindow;
            //成功
            if (task.Result.Code == "9051")
            {
                // The result codes are tested with separate ifs, and only this branch collapses
                // the popup. Any other code shows no message, but it is still tracked below. The
                // owner passed here is null when no InnerReaderWindow ancestor is found.
                CustomMessageBox.Info("你的举报已经成功提交", "提示", "", breakerWin);
                Visibility = Visibility.Collapsed;
            }
            //已经超过限制
            if (task.Result.Code == "9052")
            {
                CustomMessageBox.Info("今天你给该学员提交的次数已经超过限制，请明天再进行该操作", "提示", "", breakerWin);
            }
            //未知异常
            if (task.Result.Code == "9050")
            {
                CustomMessageBox.Info("举报操作失败，请稍后重试", "提示", "", breakerWin);
            }

            //数据分析统计
            string strActionId = string.Empty;
            string strPassive = string.Empty;
            string fromPos = string.Empty;
            // A missing parameter dictionary or missing keys leave these values as empty strings.
            if (vm.DicParameters != null && vm.DicParameters.ContainsKey("id"))
            {
                strPassive = vm.DicParameters["id"];
            }
            if (vm.DicParameters != null && vm.DicParameters.ContainsKey("fromPos"))
            {
                fromPos = vm.DicParameters["fromPos"];
            }
            // Only these two exact "id" values get an action id. Any other value sends an empty
            // ActionId.
            if (strPassive == "students/share/")
            {
                strActionId = "sno_f2_a12";
            }
            else if (strPassive == "students/dynamics/")
            {
                strActionId = "sno_f2_a13";
            }
            string memo = vm.BadContentIsChecked ? "是不良内容" : "不是不良内容";
            DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity()
            {
                ActionId = strActionId,
                Passive = fromPos,
                FromPos = "ReportControl.BtnOK_OnClick",
                Params = string.Format("memo:{0},ReportReason:{1}", memo, vm.Description),
                Request = Common.ConfigHelper.WebServerUrl + "api/index.php?service=Student.ReportMessage",
                RetCode = task.Result.Code
            });
        }

        /// <summary>
        /// 向上寻找节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // The match is on the exact type, so subclasses of T are skipped. The walk returns
            // null after passing the visual root.
            while ((source != null) && (source.GetType() != typeof(T)))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 屏蔽鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataArea_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //屏蔽鼠标事件，防止关闭
            e.Handled = true;
        }

        private void HostWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This runs for any click in the window that dataArea has not already marked handled.
            Visibility = Visibility.Collapsed;
        }
    }
}
