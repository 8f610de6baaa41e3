using System.Windows;
using Rostrum.Controls;

namespace DesktopTool
{
    /// <summary>
    /// The mind map's window.
    /// </summary>
    public class MindMapOverviewWindow : FrameWindow
    {
        public MindMapOverviewWindow(FrameworkElement content, string title)
            : base(content, title)
        {
        }
    }
}
