using System.Windows;

namespace SELMELIO.ApiClient.Settings
{
    /// <summary>
    /// The client's settings. ScreenWidth and ScreenHeight are the screen size in device-independent
    /// (96 dpi) units that saved mask data is mapped onto; they start as the primary screen's size.
    /// </summary>
    public sealed class SelmelioSettings
    {
        public static SelmelioSettings Default { get; } = new SelmelioSettings();

        public double ScreenWidth { get; set; } = SystemParameters.PrimaryScreenWidth;

        public double ScreenHeight { get; set; } = SystemParameters.PrimaryScreenHeight;
    }
}
