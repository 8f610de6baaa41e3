using System;
using System.Windows;
using SELMELIO.Windows;

namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// On Windows 7, WPF's own stylus (tablet) input gets in the way of the touch input that the
    /// PDF control and the browser windows handle: while such a window works, WPF's tablet
    /// support is switched off, and back on afterwards. Other systems are left alone.
    /// </summary>
    public class Win7Helper
    {
        private static readonly bool mIsWin7 = Environment.OSVersion.Platform == PlatformID.Win32NT
            && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;

        /// <param name="window">The window whose touch input is concerned.</param>
        public Win7Helper(Window window)
        {
        }

        public void SetEnableWPFTabletSupportOrNo(bool enable)
        {
            if (!mIsWin7)
            {
                return;
            }
            if (enable)
            {
                TabletHelper.EnableWPFTabletSupport();
            }
            else
            {
                TabletHelper.DisableWPFTabletSupport();
            }
        }
    }
}
