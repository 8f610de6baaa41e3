using System.Windows;
using Rostrum.Controls;

namespace DesktopTool
{
    /// <summary>
    /// The roll call's window.
    /// </summary>
    public class RollCallWindow : FrameWindow
    {
        public RollCallWindow(FrameworkElement content, string title)
            : base(content, title)
        {
        }
    }
}
