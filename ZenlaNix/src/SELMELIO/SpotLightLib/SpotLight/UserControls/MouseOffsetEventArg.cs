/*
 * Event data carrying a horizontal and vertical offset pair, set by the constructor and still
 * writable afterwards.
 */
using System;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    public class MouseOffsetEventArg:EventArgs
    {
        public MouseOffsetEventArg(double offsetX,double offsetY)
        {
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
        }

        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
    }
}
