/*
 * Carries a start and end point as event data; the constructor always replaces the (-1, -1)
 * defaults with its arguments.
 */
using System;
using System.Windows;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public class FullScreenEventArgs : EventArgs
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
