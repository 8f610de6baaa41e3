using System.Windows;
using Rostrum.Controls;

namespace DesktopTool.Controls
{
    /// <summary>
    /// The window a teacher edits an interactive tool in.
    /// </summary>
    public class InteractiveFrameWindowForEdit : FrameWindow
    {
        public InteractiveFrameWindowForEdit(FrameworkElement content, string title, string url)
            : base(content, title)
        {
            Url = url;
            CenterTitleVisible = true;
        }

        /// <summary>
        /// The editor page it was opened on.
        /// </summary>
        public string Url { get; }
    }
}
