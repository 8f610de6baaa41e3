/*
 * Event data holding a start and an end point. The (-1, -1) initializers are replaced by the
 * constructor's arguments, which every instance has to supply.
 */
using System;
using System.Windows;

namespace SELMELIO.SpotLightLib.SpotLight.View
{
    public class FullScreenEventArgs:EventArgs
    {
        public Point StartPoint { get; set; } = new Point(-1, -1);
        public Point EndPoint { get; set; } = new Point(-1, -1);

        public FullScreenEventArgs(Point startPoint, Point endPoint)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
        }
    }
}
