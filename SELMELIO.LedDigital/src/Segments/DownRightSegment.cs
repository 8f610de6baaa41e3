using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    /// <summary>
    /// Draws the lower right bar of a digit, from the middle to above the bottom bar.
    /// </summary>
    public class DownRightSegment : Segment
    {
        public DownRightSegment(DigitalParam dp)
            : base(dp)
        {
        }

        public override void GetPoints(DigitalParam dp)
        {
            var path = this.shape as Path;
            var w = dp.Width;
            var t = dp.Strokethickness;
            // Half the gap goes on each end, so each bar stops d short of its neighbour's edge.
            var d = dp.Space / 2;
            var mid = dp.Height / 2;

            // The figure's first four line segments are overwritten in place. With Height 100,
            // thickness 10 and Space 4, the bar runs from y 57 to 88, half the gap clear of the
            // middle and bottom bars.
            var figure = (path.Data as PathGeometry).Figures.First();
            var h = dp.Height;
            (figure.Segments[0] as LineSegment).Point = new Point(w - t, mid + t / 2 + d);
            (figure.Segments[1] as LineSegment).Point = new Point(w, mid + t / 2 + d);
            (figure.Segments[2] as LineSegment).Point = new Point(w, h - t - d);
            (figure.Segments[3] as LineSegment).Point = new Point(w - t, h - t - d);
        }
    }
}
