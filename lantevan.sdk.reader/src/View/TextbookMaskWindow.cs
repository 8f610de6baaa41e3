using System.Windows;
using System.Windows.Media;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 教材遮罩: one dimmed window laid over the reader while a modal dialog is open; the dialog
    /// is owned by the mask so it stays above it.
    /// </summary>
    public class TextbookMaskWindow : Window
    {
        private static TextbookMaskWindow mInstance;

        private TextbookMaskWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = new SolidColorBrush(Color.FromArgb(0x66, 0, 0, 0));
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            ShowActivated = false;
        }

        public static TextbookMaskWindow SingleInstance()
        {
            // A closed window cannot be shown again, so a new one is made after a close.
            if (mInstance == null || !mInstance.IsLoaded && mInstance.mClosed)
            {
                mInstance = new TextbookMaskWindow();
                mInstance.Closed += (s, e) => ((TextbookMaskWindow)s).mClosed = true;
            }
            return mInstance;
        }

        private bool mClosed;

        /// <summary>Covers the owner window and shows the mask.</summary>
        public void ShowTextBookMask(Window owner)
        {
            if (owner != null)
            {
                Owner = owner;
                WindowState = WindowState.Normal;
                if (owner.WindowState == WindowState.Maximized)
                {
                    Left = 0;
                    Top = 0;
                    Width = SystemParameters.PrimaryScreenWidth;
                    Height = SystemParameters.PrimaryScreenHeight;
                }
                else
                {
                    Left = owner.Left;
                    Top = owner.Top;
                    Width = owner.ActualWidth;
                    Height = owner.ActualHeight;
                }
            }
            Show();
        }

        /// <summary>Hides the mask; it is kept for the next dialog.</summary>
        public void CloseTextBookMask()
        {
            Hide();
            Owner?.Activate();
        }
    }
}
