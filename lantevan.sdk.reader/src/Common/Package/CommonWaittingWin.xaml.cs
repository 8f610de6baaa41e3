/*
 * Shows a modal waiting dialog while a cancellable action runs on a background task, and reports
 * how that task ended. Build, or the constructor followed by Init, stores the action, the texts
 * and a new token source. Start shows the dialog modally and Loaded launches the action. The
 * action's continuation records Result, releases the token source and closes the window. Any
 * attempt by the user to close the window becomes the cancel confirmation, so the dialog closes
 * only after the action has finished.
 */
using lantevan.sdk.utility.Package;
using SELMELIO.Logs;
using SELMELIO.Threading;
using SELMELIO.Windows;
using lantevan.sdk.reader.Lesson.Services;
using lantevan.sdk.reader.View.UserControls;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace lantevan.sdk.reader.Common.Package
{
    /// <summary>
    /// CommonWaittingWin.xaml 的交互逻辑
    /// </summary>
    public partial class CommonWaittingWin : Window
    {
        /// <summary>
        /// Created in Init and disposed in Clean; Loaded reads its token, so Init must run before
        /// the window loads.
        /// </summary>
        CancellationTokenSource mCts;
        /// <summary>
        /// Stays Cancel until the continuation in Loaded sets it from the task's final state; Start
        /// returns it after the dialog closes.
        /// </summary>
        public ActionState Result { get; set; } = ActionState.Cancel;
        Action<CancellationToken> mAction;
        public CommonWaittingWin()
        {
            InitializeComponent();
            this.Loaded += CommonWaittingWin_Loaded;
            this.Closing += CommonWaittingWin_Closing;
        }

        public static CommonWaittingWin Build(Action<CancellationToken> action, string caption, string content)
        {
            CommonWaittingWin win = new CommonWaittingWin();
            win.Init(action, caption, content);
            return win;
        }

        /// <summary>
        /// Blocks until the window closes, which happens only from the continuation started in
        /// Loaded.
        /// </summary>
        public ActionState Start(Window owner = null)
        {
            if (owner != null)
            {
                this.Owner = owner;
            }
            this.ShowDialog();
            return Result;
        }

        public void Init(Action<CancellationToken> action, string caption, string content)
        {
            this.txtCaption.Text = caption;
            this.txtContent.Text = content;
            this.mCts = new CancellationTokenSource();
            this.mAction = action;
        }

        private void CommonWaittingWin_Loaded(object sender, RoutedEventArgs e)
        {
            TaskEx.Run(() =>
            {
                mAction?.Invoke(mCts.Token);
            },mCts.Token).ContinueWith((Task preTask) =>
            {
                // Result follows the task's final state: Cancel when it ends canceled, Failure
                // with the exception logged when it faults, otherwise Completed.
                if (preTask.IsCanceled)
                {
                    Result = ActionState.Cancel;
                }
                else if (preTask.IsFaulted)
                {
                    Result = ActionState.Failure;
                    LogHelper.Instance.Error(preTask.Exception);
                }
                else
                {
                    Result = ActionState.Completed;
                }
                // Runs on a pool thread, so cleanup and Close are marshalled to the UI thread;
                // the Closing handler is detached first, or it would cancel this close and ask
                // for confirmation again.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Clean();
                    //将closing中的Cancel事件解除
                    this.Closing -= CommonWaittingWin_Closing;
                    this.Close();
                }));
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        private void CommonWaittingWin_Closing(object sender, CancelEventArgs e)
        {
            // Every close request is refused while this handler is attached and is routed to the
            // cancel confirmation; confirming only signals the token, and the window stays open
            // until the action ends.
            e.Cancel = true;
            this.btnCancel_Click(sender, null);
        }


        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // If the user declines, nothing changes and the action keeps running.
            if (!CustomMessageBox.Question("确定取消吗？", "确定", "取消", this))
            {
                return;
            }

            this.btnCancel.Visibility = System.Windows.Visibility.Collapsed;
            this.imgCancel.Visibility = System.Windows.Visibility.Visible;
            // The token source is null after Clean, so a confirmation that comes late does
            // nothing.
            this.mCts?.Cancel();
        }

        private void Clean()
        {
            this.mCts?.Dispose();
            this.mCts = null;
            this.mAction = null;
        }
    }
}
