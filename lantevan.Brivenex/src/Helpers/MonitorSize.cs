using System.Windows;

namespace lantevan.Brivenex.Helpers
{
    /// <summary>
    /// 主屏尺寸: the primary screen's size in pixels and its DPI scaling (pixels per
    /// device-independent unit).
    /// </summary>
    public class MonitorSize
    {
        public double ScreenWidth { get; private set; }

        public double ScreenHeight { get; private set; }

        public double DpiScaling { get; private set; } = 1;

        public static MonitorSize GetMonitorSize()
        {
            var width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            var height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            var scaling = SystemParameters.PrimaryScreenWidth > 0 ? width / SystemParameters.PrimaryScreenWidth : 1;
            return new MonitorSize { ScreenWidth = width, ScreenHeight = height, DpiScaling = scaling };
        }
    }
}
