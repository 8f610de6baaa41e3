/*
 * Defers a window's close by one dispatcher turn so that its owner is activated before the window
 * goes away. This keeps focus from returning to the closed window after Alt+F4. When _isClosed is
 * not set, Closing is cancelled and Close is queued; that Close sets the flag, activates the owner
 * and closes for real.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// 解决窗口在这个时关闭(Alt+F4)后再切换系统窗口让被关闭的窗口获取系统的焦点问题
    /// </summary>
    public class SafeWindow : Window
    {
        private bool _isClosed = true;

        public SafeWindow()
        {
            Activated += SafeWindow_Activated;
            Closing += SafeWindow_Closing;
            Loaded += SafeWindow_Loaded;
        }

        private void SafeWindow_Loaded(object sender,RoutedEventArgs e)
        {
            //没有边框  可以调整大小
            if (WindowStyle == WindowStyle.None && ResizeMode != ResizeMode.NoResize)
            {
                return;
            }
            _isClosed = false;
        }

        private void SafeWindow_Closing(object sender,CancelEventArgs e)
        {
            if (_isClosed)
            {
                return;
            }

            e.Cancel = true;
            // Close here binds to the new Close below, not to Window.Close, so the queued call
            // sets the flag and the second Closing passes.
            Dispatcher.BeginInvoke(new Action(Close));
        }

        private void SafeWindow_Activated(object sender,EventArgs e)
        {
            _isClosed = false;
        }

        public new void Close()
        {
            _isClosed = true;
            ActiveOwnerWindow();
            base.Close();
        }

        private void ActiveOwnerWindow()
        {
            Window owner = Owner;

            if (owner == null)
            {
                return;
            }

            owner.Activate();
        }
    }
}
