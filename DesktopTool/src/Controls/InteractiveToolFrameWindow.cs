using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Rostrum.Controls;

namespace DesktopTool.Controls
{
    /// <summary>
    /// The window an interactive tool plays in.
    /// </summary>
    public class InteractiveToolFrameWindow : FrameWindow
    {
        public InteractiveToolFrameWindow(FrameworkElement content, string title)
            : base(content, title)
        {
        }

        /// <summary>
        /// Opened from the editor: closing it shows the editor again.
        /// </summary>
        public bool IsEditFrameWin { get; set; }

        /// <summary>
        /// Opened for a preview: closing it reopens no tool browser.
        /// </summary>
        public bool IsCloseFrameWin { get; set; }

        /// <summary>
        /// The address of the tool's icon, shown as the window's icon.
        /// </summary>
        public string TitleImgSource
        {
            set
            {
                Uri icon;
                if (Uri.TryCreate(value, UriKind.Absolute, out icon))
                    Icon = new BitmapImage(icon);
            }
        }
    }
}
