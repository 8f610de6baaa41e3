/*
 * Title bar for the reader window. The host subscribes to public Action fields, and each click
 * handler invokes its matching callback only when one is assigned. Double-clicking toggles the
 * host window between maximized and normal. The dock button flips the isDockTopBar flag, the glyph
 * in tb_dock and the control's own visibility, then reports the new flag through OnClickDocked.
 * ResetText can clear that shared state from outside.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// TopTitleUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TopTitleUserControl : UserControl
    {
        /// <summary>
        /// Receives the dock flag as btnDock_Click left it. True means the control was just made
        /// visible.
        /// </summary>
        public Action<bool> OnClickDocked;

        /// <summary>
        /// These callbacks are all optional, and a handler with nothing assigned does nothing.
        /// </summary>
        public Action OnClickMinimized;
        public Action OnClickMaximized;
        public Action OnClickClosed;
        public Action OnClickSetting;
        public Action OnClickMyBook;
        public Action OnClickBookCenter;

        public TopTitleUserControl()
        {
            InitializeComponent();

            this.MouseDown += TeacherTitle_MouseDown;
        }

        private void TeacherTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (null == (e.OriginalSource as System.Windows.Shapes.Ellipse))
            {
                return;
            }
        }

        /// <summary>
        /// 标题栏双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeacherTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window, and the method
            // then does nothing.
            Window mainWindow = Window.GetWindow(this);
            if (mainWindow == null) return;
            // A maximized window is restored to Normal, and any other state, including Minimized,
            // becomes Maximized.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                mainWindow.WindowState = WindowState.Normal;
                mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        public void SetBtnsVisibleByLoginState(bool isLogin)
        {
        }

        public void SetToolBarButtonVisivible(Visibility visibility)
        {
            // The chained assignment gives both radio buttons the same visibility.
            radioMyBook.Visibility = radioBookCenter.Visibility = visibility;
        }

        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickMinimized != null)
            {
                OnClickMinimized();
            }
        }

        private void btnMaximized_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickMaximized != null)
            {
                OnClickMaximized();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickClosed != null)
            {
                OnClickClosed();
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickSetting != null)
            {
                OnClickSetting();
            }
        }

        private void radioMyBook_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickMyBook != null)
            {
                OnClickMyBook();
            }
        }

        private void radioBookCenter_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickBookCenter != null)
            {
                OnClickBookCenter();
            }
        }


        /// <summary>
        /// btnDock_Click reads this flag to choose its branch, and ResetText clears it. The tb_dock
        /// glyph is kept in step with it.
        /// </summary>
        private bool isDockTopBar = false;

        public bool IsDockTopBar
        {
            get { return isDockTopBar; }
            set { isDockTopBar = value; }
        }

        public void ResetText()
        {
            IsDockTopBar = false;
            // Dispatcher.Invoke runs the text change synchronously on the UI thread, so callers on
            // other threads can use ResetText. The flag itself is set on the calling thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // This is the same glyph as the undocked branch, so the next dock click takes the
                // branch that shows the control.
                tb_dock.Text = "\ue64a";
            }));

        }

        private void btnDock_Click(object sender, RoutedEventArgs e)
        {
            // Starting from false, the first click shows the control, switches the glyph and sets
            // the flag to true. The second click restores the glyph, sets it to false and
            // collapses the whole control.
            if (IsDockTopBar)
            {
                tb_dock.Text = "\ue64a";
                isDockTopBar = false;
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
                tb_dock.Text = "\ue60a";
                isDockTopBar = true;
            }
            
            // This runs after the flag changes, so the callback gets the new state.
            if (OnClickDocked != null)
            {
                OnClickDocked(IsDockTopBar);
            }
        }

        public void HideLoginControl()
        {
            // Collapses the logo ellipse and the user-name button together.
            elpsLogo.Visibility = btnUserName.Visibility = Visibility.Collapsed;

        }
    }
}
