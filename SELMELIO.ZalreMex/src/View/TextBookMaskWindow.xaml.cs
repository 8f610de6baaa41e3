/*
 * A window sized to cover every monitor, used as a shared overlay behind the application's other
 * windows. SingleInstance creates it lazily with double-checked locking. ShowTextBookMask sizes it
 * to the virtual screen, makes the main window its owner and shows it. CloseTextBookMask closes it
 * and clears the shared reference, so the next SingleInstance call builds a new window. Show does
 * nothing unless SingleInstance has created the instance first.
 */
using SELMELIO.Logs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// TextBookMaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookMaskWindow : Window
    {
        /// <summary>
        /// Null until the first SingleInstance call, and null again after CloseTextBookMask.
        /// </summary>
        private static TextBookMaskWindow mTextBookMaskWindow = null;
        private static readonly object syncLock = new object();

        public TextBookMaskWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 单例
        /// </summary>
        /// <returns></returns>
        public static TextBookMaskWindow SingleInstance()
        {
            // The outer check skips the lock on most calls; the inner check stops two threads that
            // both saw null from creating two windows.
            if (mTextBookMaskWindow == null)
            {
                lock (syncLock)
                {
                    if (mTextBookMaskWindow == null)
                    {
                        mTextBookMaskWindow = new TextBookMaskWindow();
                    }
                }
            }
            return mTextBookMaskWindow;
        }

        /// <summary>
        /// 显示幕布
        /// </summary>
        public void ShowTextBookMask()
        {
            try
            {
                if (mTextBookMaskWindow == null)
                {
                    return;
                }
                System.Windows.Window mainWindow = Application.Current.MainWindow;
                if (mainWindow == null)
                {
                    return;
                }

                // VirtualScreen is the rectangle bounding all monitors, so X can be negative; with
                // a 1920-wide monitor left of the primary, X is -1920 and Width is 3840.
                System.Drawing.Rectangle rect = System.Windows.Forms.SystemInformation.VirtualScreen;
                this.Left = rect.X;
                this.Top = rect.Y;
                this.Width = rect.Width;
                this.Height = rect.Height;
                // An owned window stays above its owner and minimizes with it.
                this.Owner = mainWindow;
                mTextBookMaskWindow.Show();
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 关闭幕布
        /// </summary>
        public void CloseTextBookMask()
        {
            if (mTextBookMaskWindow == null)
            {
                return;
            }
            mTextBookMaskWindow.Close();
            // A closed WPF window cannot be shown again, so the reference is dropped for
            // SingleInstance to recreate it.
            mTextBookMaskWindow = null;
        }
    }
}
