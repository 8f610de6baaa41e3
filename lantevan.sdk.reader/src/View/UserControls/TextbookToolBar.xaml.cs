/*
 * Code-behind for a toolbar control that turns button clicks into public events. Each click
 * handler raises its matching event, with this control as sender and EventArgs.Empty as arguments,
 * so subscribers do all the real work. EnableToolBar and DisableToolBar switch the same ten named
 * buttons on or off together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using lantevan.sdk.models;
using System.Windows.Threading;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// TextbookToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class TextbookToolBar : UserControl
    {
        public TextbookToolBar()
        {
            // InitializeComponent loads the XAML and assigns the named button fields, so
            // EnableToolBar or DisableToolBar called before it would find those fields null.
            InitializeComponent();
        }

        /// <summary>
        /// These events carry no payload, so a handler has to read any state it needs from
        /// somewhere other than the event arguments.
        /// </summary>
        public event EventHandler OnShowChapterList;
        public event EventHandler OnZoomIn;
        public event EventHandler OnZoomOut;
        public event EventHandler OnCreateRes;
        public event EventHandler OnChangePageLayout;
        public event EventHandler OnShowSyncList;
        public event EventHandler OnSync;
        public event EventHandler OnShowOrHideAnnots;
        public event EventHandler OnShowOrHideHotZone;

        private void ImgBtnSwitch_OnClick(object sender, RoutedEventArgs e)
        {
            // The null-conditional Invoke skips the call when nothing is subscribed, so a click
            // before the events are wired does nothing and throws nothing.
            OnShowChapterList?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnSync_OnClick(object sender, RoutedEventArgs e)
        {
            OnSync?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnNewResource_OnClick(object sender, RoutedEventArgs e)
        {
            OnCreateRes?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnZoomin_OnClick(object sender, RoutedEventArgs e)
        {
            OnZoomIn?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnZoomout_OnClick(object sender, RoutedEventArgs e)
        {
            OnZoomOut?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnDoublePage_OnClick(object sender, RoutedEventArgs e)
        {
            OnChangePageLayout?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnShowSyncWin_OnClick(object sender, RoutedEventArgs e)
        {
            OnShowSyncList?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnBookMenu_OnClick(object sender, RoutedEventArgs e)
        {
            // This raises the same event as ImgBtnSwitch_OnClick, so both buttons reach the same
            // subscribers.
            OnShowChapterList?.Invoke(this,EventArgs.Empty);
        }

        private void ImgBtnHotSwitch_OnClick(object sender, RoutedEventArgs e)
        {
            OnShowOrHideHotZone?.Invoke(this, EventArgs.Empty);
        }

        private void ImgBtnResSwitch_OnClick(object sender, RoutedEventArgs e)
        {
            OnShowOrHideAnnots?.Invoke(this, EventArgs.Empty);
        }

        private void SwitchPopup_OnClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Enable and Disable list the same ten buttons, so a button added to the XAML must be
        /// added to both methods to follow the toolbar state.
        /// </summary>
        public void EnableToolBar()
        {
            imgBtnSwitch.IsEnabled = true;
            imgBtnSync.IsEnabled = true;
            imgBtnNewResource.IsEnabled = true;
            imgBtnShowSyncWin.IsEnabled = true;
            imgBtnBookMenu.IsEnabled = true;
            imgBtnHotSwitch.IsEnabled = true;
            imgBtnResSwitch.IsEnabled = true;
            imgBtnZoomin.IsEnabled = true;
            imgBtnZoomout.IsEnabled = true;
            imgBtnDoublePage.IsEnabled = true;
        }

        /// <summary>
        /// A disabled WPF button raises no Click, so none of these events fire from the toolbar
        /// until EnableToolBar runs again.
        /// </summary>
        public void DisableToolBar()
        {
            imgBtnSwitch.IsEnabled = false;
            imgBtnSync.IsEnabled = false;
            imgBtnNewResource.IsEnabled = false;
            imgBtnShowSyncWin.IsEnabled = false;
            imgBtnBookMenu.IsEnabled = false;
            imgBtnHotSwitch.IsEnabled = false;
            imgBtnResSwitch.IsEnabled = false;
            imgBtnZoomin.IsEnabled = false;
            imgBtnZoomout.IsEnabled = false;
            imgBtnDoublePage.IsEnabled = false;
        }
    }
}
