using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    /// <summary>
    /// Draws the upper left bar of a digit, from below the top bar to the middle.
    /// </summary>
    public class UpLeftSegment : Segment
    {
        public UpLeftSegment(DigitalParam dp)
            : base(dp)
        {
        }

        public override void GetPoints(DigitalParam dp)
        {
            var path = this.shape as Path;
            var t = dp.Strokethickness;
            var d = dp.Space / 2;
            var mid = dp.Height / 2;

            // The bar hugs the left edge from x 0 to t. With Height 100, thickness 10 and Space 4,
            // it spans y 12 to 43, half the gap clear of the top and middle bars.
            var figure = (path.Data as PathGeometry).Figures.First();
            (figure.Segments[0] as LineSegment).Point = new Point(0, t + d);
            (figure.Segments[1] as LineSegment).Point = new Point(t, t + d);
            (figure.Segments[2] as LineSegment).Point = new Point(t, mid - t / 2 - d);
            (figure.Segments[3] as LineSegment).Point = new Point(0, mid - t / 2 - d);
        }
    }
}
