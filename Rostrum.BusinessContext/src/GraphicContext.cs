using System;
using System.Drawing;

namespace Rostrum.BusinessContext
{
    /// <summary>
    /// Facts about the screen the client draws on.
    /// </summary>
    public class GraphicContext
    {
        /// <summary>
        /// The screen's DPI over 96: 1 at 100 % scaling, 1.25 at 125 %.
        /// </summary>
        public static float DPIRatio
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return graphics.DpiX / 96f;
                }
            }
        }

        /// <summary>
        /// The vertical toolbar's natural height over the height it was stretched to.
        /// </summary>
        public static double ToolBarResizeRatio { get; set; } = 1;
    }
}
