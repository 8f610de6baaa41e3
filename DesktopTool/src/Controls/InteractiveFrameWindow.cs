using System.Windows;
using Rostrum.Controls;

namespace DesktopTool.Controls
{
    /// <summary>
    /// The window of the interactive teaching tools' pages.
    /// </summary>
    public class InteractiveFrameWindow : FrameWindow
    {
        public InteractiveFrameWindow(FrameworkElement content, string title, string url)
            : base(content, title)
        {
            Url = url;
        }

        /// <summary>
        /// The page it was opened on.
        /// </summary>
        public string Url { get; }
    }
}
